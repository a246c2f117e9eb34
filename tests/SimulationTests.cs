/*
 * Checks the simulation through the static particle and arm lists. Arms pull linked memos
 * together, while fixed and unlinked particles stay put. The tick step shrinks on overrun and
 * grows back, arm creation and removal keep both ends' arm lists in step, hit testing works by
 * distance, and each move is clamped. Tests that build no form rely on the constructor to empty
 * both lists first.
 */
using System;
using Xunit;
using Yanesdk.Math;

// The particle and arm lists are static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Memoscatter.Tests
{
    public class SimulationTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so this reset runs before every one.
        /// </summary>
        public SimulationTests()
        {
            Particle.Init();
            Arm.Init();
        }

        [Fact]
        public void TimerPullsLinkedMemosTogetherAndLeavesLoneMemo()
        {
            using (TestForm form = new TestForm())
            {
                TextParticle a = new TextParticle("a", new Vector2D(-200, 0));
                TextParticle b = new TextParticle("b", new Vector2D(200, 0));
                TextParticle lone = new TextParticle("lone", new Vector2D(0, 200));
                Arm.Create(a, b, 0.1);
                for (int i = 0; i < 10; i++)
                {
                    form.Tick();
                }
                // a and b start 400 apart, so ten ticks must bring them closer, while the lone
                // memo, with no arm, must not move at all.
                Assert.True(a.Distance(b) < 390);
                Assert.Equal(new Vector2D(0, 200), lone.position);
            }
        }

        [Fact]
        public void OverrunHalvesStepToOneSixteenthThenDoublesBack()
        {
            using (TestForm form = new TestForm())
            {
                TextParticle p = new TextParticle("p", new Vector2D(0, 0));
                Arm.Create(p, new FixedParticle(), 0.1);
                // Each tick starts from a huge velocity, so each one overruns and halves the step
                // from 1: 0.5, 0.25, 0.125, then 0.0625, where the floor holds it.
                double[] expected = { 0.5, 0.25, 0.125, 0.0625, 0.0625 };
                foreach (double step in expected)
                {
                    p.velocity = new Vector2D(1e6, 0);
                    form.Tick();
                    Assert.Equal(step, form.Step);
                }
                // With p gone, nothing overruns, so the step doubles back: 0.125 after one tick
                // and 1.0 after three more.
                p.Remove();
                form.Tick();
                Assert.Equal(0.125, form.Step);
                form.Tick();
                form.Tick();
                form.Tick();
                Assert.Equal(1.0, form.Step);
            }
        }

        [Fact]
        public void CreateRefusesSelfLinkAndReusesArmInEitherOrderUntilRemoved()
        {
            TextParticle a = new TextParticle("a", new Vector2D(0, 0));
            TextParticle b = new TextParticle("b", new Vector2D(50, 0));
            Assert.Null(Arm.Create(a, a, 0.1));
            Arm arm = Arm.Create(a, b, 0.1);
            // Reversing the ends finds the same arm rather than adding a second one.
            Assert.Same(arm, Arm.Create(b, a, 0.1));
            Assert.Single(Arm.armList);
            arm.Remove();
            Assert.Empty(Arm.armList);
            Assert.Empty(a.arm);
            // After removal the pair can be linked again, and the new arm is a different object.
            Arm fresh = Arm.Create(a, b, 0.1);
            Assert.NotSame(arm, fresh);
            Assert.Same(fresh, Assert.Single(a.arm));
        }

        [Fact]
        public void RemovingTheLastOfSeveralArmsDetachesOnlyIt()
        {
            TextParticle p = new TextParticle("p", new Vector2D(0, 0));
            TextParticle a = new TextParticle("a", new Vector2D(50, 0));
            TextParticle b = new TextParticle("b", new Vector2D(0, 50));
            Arm pa = Arm.Create(p, a, 0.1);
            Arm pb = Arm.Create(p, b, 0.1);
            // Removing pb must leave pa on p and strip pb from b.
            pb.Remove();
            Assert.Same(pa, Assert.Single(p.arm));
            Assert.Empty(b.arm);
            p.Remove();
            Assert.Empty(a.arm);
            Assert.Empty(Arm.armList);
        }

        [Fact]
        public void RemovingAParticleTakesItsArmsAndKeepsTheOthers()
        {
            TextParticle p = new TextParticle("p", new Vector2D(0, 0));
            TextParticle a = new TextParticle("a", new Vector2D(50, 0));
            TextParticle b = new TextParticle("b", new Vector2D(0, 50));
            Arm.Create(p, a, 0.1);
            Arm ab = Arm.Create(a, b, 0.1);
            Arm.Create(b, p, 0.1);
            p.Remove();
            // p was first of p, a, b, and the expected list is b, a, so removal need not keep the
            // order the particles were made in.
            Assert.Equal(new Particle[] { b, a }, Particle.particleList);
            // The two arms touching p go with it; ab, which does not touch p, stays on both of its
            // ends.
            Assert.Same(ab, Assert.Single(Arm.armList));
            Assert.Same(ab, Assert.Single(a.arm));
            Assert.Same(ab, Assert.Single(b.arm));
        }

        [Fact]
        public void FixedParticleStaysPutWhileItsPartnerIsPulledIn()
        {
            FixedParticle anchor = new FixedParticle();
            anchor.PutAt(100, 100);
            TextParticle memo = new TextParticle("m", new Vector2D(400, 100));
            Arm.Create(anchor, memo, 0.1);
            for (int i = 0; i < 10; i++)
            {
                Particle.MoveAll(1.0);
            }
            // The anchor must stay exactly where it was put, while the memo, 300 units away, must
            // move more than 10 units toward it.
            Assert.Equal(new Vector2D(100, 100), anchor.position);
            Assert.True(memo.position.X < 390);
        }

        [Fact]
        public void FindReturnsTheParticleWithinEightUnitsElseNull()
        {
            TextParticle p = new TextParticle("p", new Vector2D(10, 10));
            Assert.Same(p, Particle.Find(new Vector2D(15, 15)));
            // (15, 15) is about 7.07 from p and is found; (18, 10) is exactly 8 away and is not,
            // so the limit excludes 8.
            Assert.Null(Particle.Find(new Vector2D(18, 10)));
        }

        [Fact]
        public void MoveIsClampedToOneHundredUnitsAndSetsOverrun()
        {
            TextParticle p = new TextParticle("p", new Vector2D(0, 0));
            Arm.Create(p, new FixedParticle(), 0.1);
            Particle.overrun = false;
            p.velocity = new Vector2D(1000, -1000);
            p.EndMove(1.0);
            Assert.True(Particle.overrun);
            // Velocity (1000, -1000) over a step of 1 ends at (100, -100), so each axis is clamped
            // to 100 units; a clamp on the length would give about 70.7 per axis.
            Assert.Equal(new Vector2D(100, -100), p.position);
        }
    }
}
