using System;
using System.Drawing;
using System.Windows.Forms;
using Yanesdk.Math;

namespace Memoscatter
{
    /// <summary>
    /// The main window: a timer steps the simulation and the board is drawn on the client area.
    /// </summary>
    class MainForm : Form
    {
        /// <summary>
        /// The client point of the world origin; a client point minus it is a world point.
        /// </summary>
        protected Vector2D offset;
        /// <summary>
        /// The selected particle, drawn highlighted, or null.
        /// </summary>
        protected Particle active;
        /// <summary>
        /// The time step of the next tick: halved after an overrun, down to 1/16, and doubled back
        /// up to 1 after a tick without one.
        /// </summary>
        protected double step = 1.0;
        private Timer timer = new Timer();

        public MainForm()
        {
            Text = "Memoscatter";
            ClientSize = new Size(800, 600);
            DoubleBuffered = true;
            Particle.Init();
            Arm.Init();
            offset = new Vector2D(ClientSize.Width / 2, ClientSize.Height / 2);
            timer.Interval = 30;
            timer.Tick += OnTick;
            timer.Start();
        }

        /// <summary>
        /// Steps the world once and repaints.
        /// </summary>
        protected void OnTick(object sender, EventArgs e)
        {
            Particle.overrun = false;
            Particle.MoveAll(step);
            step = Particle.overrun ? Math.Max(step / 2, 1.0 / 16) : Math.Min(step * 2, 1.0);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Arm.DrawAll(e.Graphics, offset);
            Particle.DrawAll(e.Graphics, offset, active);
        }
    }
}
