/*
 * Models springs joining pairs of particles, plus a particle type that ignores movement and force.
 * A static array holds every arm, and Init must run before Create or Remove because both read that
 * array's length. Create registers at most one arm per unordered pair and tells both particles
 * about it. MoveAll makes each arm pull its two ends toward each other in proportion to their
 * separation, and DrawAll draws each arm as a line. FixedParticle draws itself as a filled circle
 * that is highlighted when it is the active particle.
 */
using Yanesdk.Math;
using System.Windows.Forms;
using System.Drawing;

namespace Memoscatter
{
    class Arm
    {
        /// <summary>
        /// 各粒子間の作用力を計算します
        /// </summary>
        public static void MoveAll()
        {
            foreach (Arm a in armList)
            {
                a.OnMove();
            }
        }

        /// <summary>
        /// 各腕を描画します
        /// </summary>
        /// <param name="g">描画コンテキスト</param>
        public static void DrawAll(Graphics g, Vector2D offset)
        {
            foreach (Arm a in armList)
            {
                a.OnDraw(g, offset);
            }
        }

        private static Pen pen = new Pen(Color.Black);
        /// <summary>
        /// This is compared against SizeSquare, so it is a squared length; 490000 corresponds to a
        /// separation of 700.
        /// </summary>
        public static double maxLength = 490000;

        /// <summary>
        /// Stays null until Init runs. Create and Remove replace the whole array instead of
        /// resizing it in place.
        /// </summary>
        public static Arm[] armList;

        #region メソッド

        /// <summary>
        /// この腕の描画を行います
        /// </summary>
        public void OnDraw(Graphics g, Vector2D offset)
        {
            // Both ends go through the same offset, so the line moves with the view along with the
            // particles.
            g.DrawLine(
                pen,
                particle[0].LocalToClient(offset),
                particle[1].LocalToClient(offset)
                );
        }

        #endregion

        public Particle[] particle = new Particle[2];
        /// <summary>
        /// The constructor only caps this at 100, while the Tension setter also clamps it below at
        /// 0.
        /// </summary>
        private double tension = 0.1;

        #region Create

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="particle1">腕の両端となる粒子1</param>
        /// <param name="particle2">腕の両端となる粒子2</param>
        /// <param name="tension">二物体が引き合う力</param>
        public Arm(Particle particle1, Particle particle2, double tension)
        {
            particle[0] = particle1;
            particle[1] = particle2;
            this.tension = tension <= 100 ? tension : 100;
        }

        /// <summary>
        /// ファクトリメソッド
        /// </summary>
        /// <param name="particle1">腕の両端となる粒子1</param>
        /// <param name="particle2">腕の両端となる粒子2</param>
        /// <param name="tension">二物体が引き合う力</param>
        public static Arm Create(Particle particle1, Particle particle2, double tension)
        {
            // Callers must handle a null result when both ends are the same particle.
            if (particle1 == particle2)
            {
                return null;
            }

            // 存在しない腕ならこのリストに新規登録
            Arm[] temp = new Arm[armList.Length + 1];
            for (int i = 0; i < armList.Length; i++)
            {
                // Either orientation counts as a match, so Create(b, a) after Create(a, b) returns
                // the existing arm and discards the partly filled temp array.
                if (particle1 == armList[i].particle[0] && particle2 == armList[i].particle[1] ||
                    particle1 == armList[i].particle[1] && particle2 == armList[i].particle[0])
                {
                    return armList[i];
                }
                temp[i] = armList[i];
            }

            Arm newArm = new Arm(particle1, particle2, tension);

            // 腕の数が増えたので腕リスト更新
            temp[armList.Length] = newArm;
            armList = temp;

            // 粒子を繋げる
            particle1.AddArm(newArm);
            particle2.AddArm(newArm);
            return newArm;
        }

        #endregion

        /// <summary>
        /// この腕について、腕が伸びる力を計算します
        /// </summary>
        public void OnMove()
        {
            Vector2D distVector = Particle.DistanceVector(particle[0], particle[1]);

            // 腕の長さが maxLength より長い場合、腕の張力を増加させる
            if (distVector.SizeSquare() > maxLength && distVector.X * (particle[1].forcePrev.X - particle[0].forcePrev.X) + distVector.Y * (particle[1].forcePrev.Y - particle[0].forcePrev.Y) >= 0)
            {
                // Tension grows only while the squared length exceeds maxLength and the dot
                // product of the separation with the difference of the ends' previous forces is
                // zero or more. Each call multiplies it by 1.01, so 0.1 becomes 0.101, and the
                // setter caps it at 100.
                Tension *= 1.01;
            }
           

            // ここから2物体間の距離を近づける処理
            double fx = distVector.X * tension;
            double fy = distVector.Y * tension;

            // The ends get equal and opposite forces equal to separation times tension; a
            // separation of (10, 0) with tension 0.1 gives (1, 0) to the first end and (-1, 0) to
            // the second.
            particle[0].ApplyForce(fx, fy);
            particle[1].ApplyForce(-fx, -fy);
        }

        #region Remove

        /// <summary>
        /// 腕の除去を行います
        /// </summary>
        public void Remove()
        {
            // An empty list has nothing to remove, and returning here also avoids allocating an
            // array of length -1.
            if (armList.Length == 0)
            {
                return;
            }

            particle[0].RemoveArm(this);
            particle[1].RemoveArm(this);

            // The array is sized for exactly one occurrence of this arm. If the arm is missing,
            // the bounds check below returns with armList unchanged, after both particles have
            // already dropped the arm.
            Arm[] temp = new Arm[armList.Length - 1];
            int index = 0;
            for (int i = 0; i < armList.Length; i++)
            {
                if (armList[i] != this)
                {
                    if (index >= temp.Length)
                    {
                        return;
                    }
                    temp[index] = armList[i];
                    index++;
                }
            }
            armList = temp;
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// 二物体が引き合う力を得ます／設定します
        /// </summary>
        public double Tension
        {
            get
            {
                return tension;
            }
            set
            {
                // For example, 150 becomes 100 and -1 becomes 0.
                tension = value > 100 ? 100 : value < 0 ? 0 : value;
            }
        }

        #endregion


        #region 静的メソッド

        /// <summary>
        /// 腕リストを初期化します
        /// </summary>
        public static void Init()
        {
            armList = new Arm[0];
        }

        #endregion
    }

    /// <summary>
    /// Its movement and force overrides have empty bodies, so these calls made on a FixedParticle
    /// do nothing.
    /// </summary>
    class FixedParticle : Particle
    {
        private static Brush brush = new SolidBrush(Color.DarkRed);
        private static Brush activeBrush = new SolidBrush(Color.Red);

        #region 無効化メソッド

        /// <summary>
        /// 固定粒子は動かない
        /// </summary>
        public override void BeginMove()
        {
        }

        /// <summary>
        /// 固定粒子は動かない
        /// </summary>
        public override void EndMove(double dt)
        {
        }

        /// <summary>
        /// 固定粒子は動かない
        /// </summary>
        public override void ApplyForce(double x, double y)
        {
        }

        #endregion

        #region 表示処理

        /// <summary>
        /// 描画処理
        /// </summary>
        public override void OnDraw(Graphics g, Vector2D offset, Particle active)
        {
            PointF point = LocalToClient(offset);
            // Draws a 16-pixel circle centred on the client point by shifting it 8 pixels left and
            // up. The active particle uses the brighter brush.
            g.FillEllipse(this != active ? brush : activeBrush, new Rectangle((int)point.X - 8, (int)point.Y - 8, 16, 16));
        }

        #endregion
    }
}
