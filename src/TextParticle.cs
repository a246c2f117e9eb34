/*
 * Draws a particle as a 16-unit dot with a text label. The constructor registers it through the
 * base constructor, then places it at rest at the given position. The dot is lime for the particle
 * passed as active and dark green otherwise.
 */
using System.Drawing;
using Yanesdk.Math;

namespace Memoscatter
{
    class TextParticle : Particle
    {
        public string text;
        static Font font = new Font("Arial", 16);
        static Brush textBrush = new SolidBrush(Color.Black);
        static Brush dotBrush = new SolidBrush(Color.DarkGreen);
        static Brush activeBrush = new SolidBrush(Color.Lime);
        public TextParticle(string text, Vector2D position)
        {
            this.text = text;
            PutAt(position.X, position.Y);
        }
        public override void OnDraw(Graphics g, Vector2D offset, Particle active)
        {
            PointF p = LocalToClient(offset);
            // The dot is centered on the position, so its 8-unit radius matches the hit radius
            // used by Find.
            g.FillEllipse(this != active ? dotBrush : activeBrush, new Rectangle((int)p.X - 8, (int)p.Y - 8, 16, 16));
            // The text's top-left corner sits at the dot's center.
            g.DrawString(text, font, textBrush, p);
        }
    }
}
