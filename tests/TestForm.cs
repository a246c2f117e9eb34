using System;

namespace Memoscatter.Tests
{
    /// <summary>
    /// Reaches the main form's protected handlers, as Windows Forms would call them.
    /// </summary>
    class TestForm : MainForm
    {
        public double Step
        {
            get { return step; }
        }

        public void Tick()
        {
            OnTick(this, EventArgs.Empty);
        }
    }
}
