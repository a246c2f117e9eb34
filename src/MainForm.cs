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
        private TextBox textBox = new TextBox();
        /// <summary>
        /// Where the next memo goes: the world point of the last left click on empty board, moved
        /// 20 units down after each memo.
        /// </summary>
        private Vector2D memoPoint;
        /// <summary>
        /// The client point that a pan last moved the view to.
        /// </summary>
        private Point panFrom;
        /// <summary>
        /// True after a click on the board and until one on the text box: the Delete key then
        /// edits the board, not the text.
        /// </summary>
        private bool boardFocused;

        public MainForm()
        {
            Text = "Memoscatter";
            ClientSize = new Size(800, 600);
            DoubleBuffered = true;
            Particle.Init();
            Arm.Init();
            offset = new Vector2D(ClientSize.Width / 2, ClientSize.Height / 2);
            textBox.Dock = DockStyle.Top;
            textBox.KeyDown += OnTextKeyDown;
            textBox.MouseDown += delegate { boardFocused = false; };
            KeyPreview = true;
            Controls.Add(textBox);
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

        /// <summary>
        /// Enter adds the text box's text as a memo at the memo point and empties the box.
        /// </summary>
        protected void OnTextKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter)
            {
                return;
            }
            e.SuppressKeyPress = true;
            if (textBox.Text.Trim().Length > 0)
            {
                new TextParticle(textBox.Text, memoPoint);
                memoPoint.Y += 20;
                textBox.Clear();
            }
        }

        /// <summary>
        /// The left button selects the particle under it, or clears the selection and sets the
        /// memo point on empty board; the right button links the active particle to the one under
        /// it, or unlinks them when they already have an arm.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            boardFocused = true;
            Vector2D point = ToWorld(e.Location);
            Particle found = Particle.Find(point);
            if (e.Button == MouseButtons.Left)
            {
                active = found;
                panFrom = e.Location;
                if (found == null)
                {
                    memoPoint = point;
                }
            }
            else if (e.Button == MouseButtons.Right && found != null && active != null && found != active)
            {
                int count = Arm.armList.Length;
                Arm arm = Arm.Create(active, found, 0.1);
                if (Arm.armList.Length == count)
                {
                    arm.Remove();
                }
            }
            Invalidate();
        }

        /// <summary>
        /// With the left button held, drags the active particle, or pans the view when none is.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (e.Button != MouseButtons.Left)
            {
                return;
            }
            if (active != null)
            {
                Vector2D point = ToWorld(e.Location);
                active.PutAt(point.X, point.Y);
            }
            else
            {
                offset.X += e.X - panFrom.X;
                offset.Y += e.Y - panFrom.Y;
                panFrom = e.Location;
            }
            Invalidate();
        }

        /// <summary>
        /// A double click on empty board puts an anchor there.
        /// </summary>
        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            Vector2D point = ToWorld(e.Location);
            if (e.Button == MouseButtons.Left && Particle.Find(point) == null)
            {
                new FixedParticle().PutAt(point.X, point.Y);
            }
        }

        /// <summary>
        /// After a click on the board, Delete removes the active particle with its arms.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode != Keys.Delete || !boardFocused)
            {
                return;
            }
            e.SuppressKeyPress = true;
            if (active != null)
            {
                active.Remove();
                active = null;
                Invalidate();
            }
        }

        private Vector2D ToWorld(Point client)
        {
            return new Vector2D(client.X - offset.X, client.Y - offset.Y);
        }
    }
}
