/*
 * Lets tests read the form's step, offset and selection and call its protected handlers directly,
 * building the event arguments Windows Forms would pass, so no window needs to be shown or given
 * input.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Yanesdk.Math;

namespace Memoscatter.Tests
{
    /// <summary>
    /// Reaches the main form's protected handlers, as Windows Forms would call them; points are
    /// client points.
    /// </summary>
    class TestForm : MainForm
    {
        public double Step
        {
            get { return step; }
        }

        public Vector2D Offset
        {
            get { return offset; }
        }

        public Particle Active
        {
            get { return active; }
        }

        public TextBox Box
        {
            // The form holds only one TextBox, the memo entry box.
            get { return Controls.OfType<TextBox>().Single(); }
        }

        public void Tick()
        {
            OnTick(this, EventArgs.Empty);
        }

        public void Down(MouseButtons button, int x, int y)
        {
            OnMouseDown(new MouseEventArgs(button, 1, x, y, 0));
        }

        public void Drag(int x, int y)
        {
            // OnMouseMove ignores moves without the left button, so a drag passes it as held.
            OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, x, y, 0));
        }

        public void DoubleClickAt(int x, int y)
        {
            OnMouseDoubleClick(new MouseEventArgs(MouseButtons.Left, 2, x, y, 0));
        }

        public void Type(string text)
        {
            // The text must be set before Enter, which adds it as a memo.
            Box.Text = text;
            OnTextKeyDown(Box, new KeyEventArgs(Keys.Enter));
        }

        public void Press(Keys key)
        {
            // Calling OnKeyDown directly reaches the Delete handling without going through
            // KeyPreview.
            OnKeyDown(new KeyEventArgs(key));
        }
    }
}
