/*
 * Drives a fresh main form through its own input handlers and checks the board it leaves behind.
 * Enter places memos, a double click places anchors, the left button selects, drags and pans, the
 * right button links and unlinks, and Delete deletes. Each test makes its own TestForm, whose
 * constructor resets the static particle and arm lists, so no test sees another test's particles.
 */
using System.Windows.Forms;
using Xunit;
using Yanesdk.Math;

namespace Memoscatter.Tests
{
    /// <summary>
    /// The board's editing controls, driven through the form's own handlers. The world origin
    /// starts at the client point (400, 300).
    /// </summary>
    public class MainFormTests
    {
        [Fact]
        public void EnterAddsMemosDownwardFromTheLastClickAndIgnoresBlankText()
        {
            using (TestForm form = new TestForm())
            {
                // With no click yet, the memo point is the world origin, so "first" lands at (0,
                // 0) and "second" lands 20 units below at (0, 20).
                form.Type("first");
                form.Type("second");
                // Client (500, 350) minus the origin (400, 300) is world (100, 50); the board is
                // empty there, so the memo point moves to it.
                form.Down(MouseButtons.Left, 500, 350);
                form.Type("third");
                Assert.Equal("", form.Box.Text);
                // Blank text trims to nothing and adds no memo, which keeps the count at three.
                form.Type("  ");
                Assert.Equal(3, Particle.particleList.Length);
                Assert.Equal(new Vector2D(0, 0), Particle.particleList[0].position);
                Assert.Equal(new Vector2D(0, 20), Particle.particleList[1].position);
                TextParticle third = (TextParticle)Particle.particleList[2];
                Assert.Equal("third", third.text);
                Assert.Equal(new Vector2D(100, 50), third.position);
            }
        }

        [Fact]
        public void DoubleClickOnEmptyBoardPutsAnAnchorThere()
        {
            using (TestForm form = new TestForm())
            {
                // Client (450, 280) is world (50, -20); the second double click finds the new
                // anchor there and adds nothing.
                form.DoubleClickAt(450, 280);
                form.DoubleClickAt(450, 280);
                FixedParticle anchor = Assert.IsType<FixedParticle>(Assert.Single(Particle.particleList));
                Assert.Equal(new Vector2D(50, -20), anchor.position);
            }
        }

        [Fact]
        public void LeftButtonSelectsAndDragsAParticleAndEmptyBoardClearsSelection()
        {
            using (TestForm form = new TestForm())
            {
                TextParticle memo = new TextParticle("m", new Vector2D(0, 0));
                // World (3, 2) lies about 3.6 units from the memo, close enough for Find to select
                // it.
                form.Down(MouseButtons.Left, 403, 302);
                Assert.Same(memo, form.Active);
                form.Drag(450, 350);
                Assert.Equal(new Vector2D(50, 50), memo.position);
                // World (300, 200) is empty board, which clears the selection.
                form.Down(MouseButtons.Left, 700, 500);
                Assert.Null(form.Active);
            }
        }

        [Fact]
        public void DraggingFromEmptyBoardPansTheView()
        {
            using (TestForm form = new TestForm())
            {
                TextParticle memo = new TextParticle("m", new Vector2D(0, 0));
                // Empty board leaves no active particle, so the drags pan. The drag to (110, 90)
                // shifts the origin by (10, -10) to (410, 290), and the drag to (130, 80) shifts
                // it by (20, -10) to (430, 280), each measured from the last pan point.
                form.Down(MouseButtons.Left, 100, 100);
                form.Drag(110, 90);
                form.Drag(130, 80);
                Assert.Equal(new Vector2D(430, 280), form.Offset);
                Assert.Equal(new Vector2D(0, 0), memo.position);
            }
        }

        [Fact]
        public void RightClickLinksTheActiveParticleAndAgainUnlinksInEitherOrder()
        {
            using (TestForm form = new TestForm())
            {
                TextParticle a = new TextParticle("a", new Vector2D(0, 0));
                TextParticle b = new TextParticle("b", new Vector2D(100, 0));
                // Nothing is active yet, so a right click on b does nothing.
                form.Down(MouseButtons.Right, 500, 300);
                Assert.Empty(Arm.armList);
                form.Down(MouseButtons.Left, 400, 300);
                // A right click on the active particle itself links nothing.
                form.Down(MouseButtons.Right, 400, 300);
                Assert.Empty(Arm.armList);
                form.Down(MouseButtons.Right, 500, 300);
                Arm arm = Assert.Single(Arm.armList);
                Assert.Equal(new Particle[] { a, b }, arm.particle);
                Assert.Equal(0.1, arm.Tension);
                // With b active, Create(b, a) returns the existing arm and the arm count stays the
                // same, so the handler removes that arm from both ends.
                form.Down(MouseButtons.Left, 500, 300);
                form.Down(MouseButtons.Right, 400, 300);
                Assert.Empty(Arm.armList);
                Assert.Empty(a.arm);
                Assert.Empty(b.arm);
            }
        }

        [Fact]
        public void DeleteAfterABoardClickRemovesTheActiveParticleWithItsArms()
        {
            using (TestForm form = new TestForm())
            {
                TextParticle a = new TextParticle("a", new Vector2D(0, 0));
                TextParticle b = new TextParticle("b", new Vector2D(100, 0));
                Arm.Create(a, b, 0.1);
                form.Down(MouseButtons.Left, 400, 300);
                form.Press(Keys.Delete);
                Assert.Null(form.Active);
                Assert.Same(b, Assert.Single(Particle.particleList));
                Assert.Empty(Arm.armList);
                Assert.Empty(b.arm);
                // A second Delete finds no active particle and removes nothing.
                form.Press(Keys.Delete);
                Assert.Single(Particle.particleList);
            }
        }
    }
}
