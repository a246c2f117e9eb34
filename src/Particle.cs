/*
 * Simulates a set of 2D particles that push each other apart, feel friction and a weak pull toward
 * the origin, and are linked by arms. Every constructed particle is appended to the static
 * particleList, so Init must run before the first construction, and Remove takes it out again.
 * Each MoveAll step resets forces in BeginMove, adds pairwise repulsion in CalcForces, calls
 * Arm.MoveAll, and only then integrates in EndMove. All forces of a step are therefore summed
 * before any particle moves. DrawAll and Find walk the same list for drawing and hit tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using Yanesdk.Math;

namespace Memoscatter
{
    class Particle
    {
        public Vector2D position;
        public Vector2D velocity;
        public Vector2D force, forcePrev;
        public int index = 0;
        /// <summary>
        /// Shared registry of all live particles; the constructor reads its Length, so Init must
        /// have set it first.
        /// </summary>
        public static Particle[] particleList;
        public static void Init()
        {
            // Replaces any existing list, so earlier particles drop out of simulation, drawing and
            // Find.
            particleList = new Particle[0];
        }
        public static void MoveAll(double dt)
        {
            foreach (Particle p in particleList)
                p.BeginMove();
            foreach (Particle p in particleList)
                p.CalcForces();
            // Runs between force accumulation and integration, so any force added there through
            // ApplyForce counts in this same step.
            Arm.MoveAll();
            foreach (Particle p in particleList)
                p.EndMove(dt);
        }
        public static void DrawAll(Graphics g, Vector2D offset, Particle active)
        {
            foreach (Particle p in particleList)
                p.OnDraw(g, offset, active);
        }
        protected double mass = 3;
        protected double friction = 1;
        protected double repulsion = 1000;
        public Arm[] arm = new Arm[0];
        public Particle()
        {
            // Appends this instance, which stays in the list until Remove is called.
            Array.Resize(ref particleList, particleList.Length + 1);
            particleList[particleList.Length - 1] = this;
        }
        public void Remove()
        {
            // The field is emptied before the arms are removed, so the loop walks a fixed copy
            // rather than a field that the Arm.Remove calls could change.
            Arm[] copy = arm;
            arm = new Arm[0];
            foreach (Arm a in copy)
                a.Remove();
            // The last entry fills this particle's slot: removing A from [A, B, C] gives [C, B],
            // and removing the last one just drops it.
            Particle[] remaining = new Particle[particleList.Length - 1];
            for (int i = 0; i < particleList.Length - 1; i++)
                if (particleList[i] != this)
                    remaining[i] = particleList[i];
                else
                    remaining[i] = particleList[particleList.Length - 1];
            particleList = remaining;
        }
        public void PutAt(double x, double y)
        {
            // Velocity and both force histories are cleared so the particle starts at rest with no
            // force carried over from earlier steps.
            SetPosition(x, y);
            velocity.X = 0;
            velocity.Y = 0;
            force.X = 0;
            force.Y = 0;
            forcePrev.X = 0;
            forcePrev.Y = 0;
        }
        public void SetPosition(double x, double y)
        {
            position.X = x;
            position.Y = y;
        }
        public virtual void BeginMove()
        {
            // Friction against velocity plus a weak spring toward the origin: at position.X = 1000
            // with zero velocity, force.X = -1.
            force.X = -velocity.X * friction - position.X * 0.001;
            force.Y = -velocity.Y * friction - position.Y * 0.001;
        }
        public virtual void CalcForces()
        {
            double dx, dy, dd;
            foreach (Particle other in particleList)
            {
                dx = other.position.X - position.X;
                dy = other.position.Y - position.Y;
                dd = dx * dx + dy * dy;
                // Pairs closer than 1 unit are skipped, which also excludes the particle itself
                // (dd = 0). The push on the other particle falls off as 1/distance: dx = 10, dy = 0
                // gives dd = 100 and a force of 1000 * 10 / 100 = 100.
                if (dd > 1)
                {
                    dd = 1.0 / dd;
                    other.ApplyForce(repulsion * dx * dd, repulsion * dy * dd);
                }
            }
        }
        public static bool overrun = false;
        public virtual void EndMove(double dt)
        {
            // Displacement uses the current velocity plus this step's and last step's forces. With
            // dt = 1, mass = 3, zero velocity, forcePrev 0 and force 6, xd = 1 / 3 * (0 + 1) =
            // 0.333.
            double xd = dt * (velocity.X + dt / mass * (forcePrev.X / 3 + force.X / 6));
            double yd = dt * (velocity.Y + dt / mass * (forcePrev.Y / 3 + force.Y / 6));
            // Each axis is clamped to 100 units per step, and the static overrun flag records that
            // a clamp happened; nothing here resets it.
            if (xd > 100) { xd = 100; overrun = true; }
            if (yd > 100) { yd = 100; overrun = true; }
            if (xd < -100) { xd = -100; overrun = true; }
            if (yd < -100) { yd = -100; overrun = true; }
            // Particles without arms keep their position, though their velocity below still
            // changes.
            if (arm.Length > 0)
            {
                position.X += xd;
                position.Y += yd;
            }
            // Velocity changes by the mean of the previous and current force; with the numbers
            // above it rises by 1 / 3 / 2 * 6 = 1.
            velocity.X += dt / mass / 2 * (forcePrev.X + force.X);
            velocity.Y += dt / mass / 2 * (forcePrev.Y + force.Y);
            // Kept for the averaging in the next step's displacement and velocity updates.
            forcePrev = force;
        }
        public virtual void ApplyForce(double x, double y)
        {
            force.X += x;
            force.Y += y;
        }
        public void AddArm(Arm arm)
        {
            // Appends without checking for duplicates, so the same arm can be added twice.
            Array.Resize(ref this.arm, this.arm.Length + 1);
            this.arm[this.arm.Length - 1] = arm;
        }
        public void RemoveArm(Arm arm)
        {
            if (this.arm.Length == 0) return;
            Arm[] remaining = new Arm[this.arm.Length - 1];
            bool foundIt = false;
            // With a single arm the array is emptied whatever arm is passed. With more arms and no
            // match, the array stays unchanged. The loop skips the last slot, so that one is checked
            // here.
            if (remaining.Length == 0 || this.arm[remaining.Length] == arm) foundIt = true;
            for (int i = 0; i < this.arm.Length - 1; i++)
            {
                if (this.arm[i] != arm)
                    remaining[i] = this.arm[i];
                else
                {
                    remaining[i] = this.arm[this.arm.Length - 1];
                    foundIt = true;
                }
            }
            if (foundIt)
                this.arm = remaining;
        }
        public double Distance(Particle to)
        {
            return Distance(this, to);
        }
        public double DistanceSquared(Particle to)
        {
            return DistanceSquared(this, to);
        }
        public static double Distance(Particle from, Particle to)
        {
            return Math.Sqrt(DistanceSquared(from, to));
        }
        public static double DistanceSquared(Particle from, Particle to)
        {
            double dx, dy;
            dx = from.position.X - to.position.X;
            dy = from.position.Y - to.position.Y;
            return dx * dx + dy * dy;
        }
        public static Vector2D DistanceVector(Particle from, Particle to)
        {
            return new Vector2D(to.position.X - from.position.X, to.position.Y - from.position.Y);
        }
        public virtual void OnDraw(Graphics g, Vector2D offset, Particle active)
        {
        }
        public PointF LocalToClient(Vector2D offset)
        {
            return new PointF((float)(position.X + offset.X), (float)(position.Y + offset.Y));
        }
        /// <summary>
        /// Returns the first particle in list order within 8 units of pos, or null when none is
        /// that close.
        /// </summary>
        public static Particle Find(Vector2D pos)
        {
            foreach (Particle p in particleList)
                if (p.position.Distance(pos) < 8)
                    return p;
            return null;
        }
    }
}
