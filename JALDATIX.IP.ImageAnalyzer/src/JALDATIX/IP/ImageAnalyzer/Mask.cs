/*
 * Builds a mask bitmap from a brushed image and optional closed curves given in fractional
 * coordinates. Apply passes the brushed bitmap through Util.FillAreas. When curves are present,
 * DrawCurves fills each one as a white polygon on a black bitmap of the same size. That bitmap is
 * then ANDed channel by channel into the brushed result, so only pixels inside some curve survive.
 * ScalePointF maps each point onto pixel coordinates before drawing.
 */
namespace JALDATIX.IP.ImageAnalyzer
{
    using Emgu.CV;
    using Emgu.CV.Structure;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Linq;

    /// <summary>
    /// マスク画像作成クラス
    /// </summary>
    public class Mask
    {
        /// <summary>
        /// Initializes a new instance of the Mask class.
        /// </summary>
        public Mask()
        {
        }

        /// <summary>
        /// 塗りつぶし画像と曲線からマスク画像を作る
        /// </summary>
        /// <param name="bmpBrushMask">塗りつぶし画像</param>
        /// <param name="curves">曲線リスト</param>
        /// <returns>マスク画像</returns>
        public Bitmap Apply(Bitmap bmpBrushMask, List<List<PointF>> curves)
        {
            // The caller owns the returned bitmap, while the Emgu image it is converted from is
            // released by the using block.
            Bitmap bmpOutput;

            // 塗りつぶされた画像をEmguCVの型に変換する
            using (Image<Bgr, byte> imageBrushed = Util.FillAreas(bmpBrushMask, Color.White, Color.Black, Color.White))
            {
                // 曲線が指定されていたら、マスク画像を作る
                if (curves != null && curves.Count > 0)
                {
                    // A new bitmap starts with all-zero, black pixels, so everything outside the
                    // filled curves clears the brushed image under the AND.
                    using (Bitmap bmpMask = new Bitmap(bmpBrushMask.Width, bmpBrushMask.Height, System.Drawing.Imaging.PixelFormat.Format24bppRgb))
                    {
                        this.DrawCurves(bmpMask, curves);

                        // 2 値の AND 演算
                        using (Image<Bgr, byte> imageMask = bmpMask.ToImage<Bgr, byte>())
                        {
                            // With null or empty curves this step is skipped and the brushed image
                            // is returned unmasked.
                            imageBrushed._And(imageMask);
                        }
                    }
                }
                // 塗りつぶされた画像を返します。
                bmpOutput = imageBrushed.ToBitmap();
            }

            return bmpOutput;
        }

        /// <summary>
        /// 曲線で囲まれた領域を白く塗りつぶす
        /// </summary>
        /// <param name="bmpMask">マスク画像</param>
        /// <param name="curves">曲線リスト</param>
        private void DrawCurves(Bitmap bmpMask, List<List<PointF>> curves)
        {
            using (Graphics g = Graphics.FromImage(bmpMask))
            using (SolidBrush whiteBrush = new SolidBrush(Color.White))
            {
                // マスクを作る
                foreach (List<PointF> pointf in curves)
                {
                    using (GraphicsPath gpath = new GraphicsPath())
                    {
                        // Example: point (0.5, 0.25) on a 640x480 mask becomes (320, 120), because
                        // the int cast truncates toward zero.
                        var points = this.ScalePointF(pointf, bmpMask.Width, bmpMask.Height);

                        gpath.AddLines(points.ToArray());
                        // Joining the last point back to the first lets FillPath fill the enclosed
                        // area even when the curve was left open.
                        gpath.CloseFigure();
                        g.FillPath(whiteBrush, gpath);
                    }
                }
            }
        }

        /// <summary>
        /// 座標リストを正規化して、Point のリストを返す
        /// </summary>
        /// <param name="pointF">座標リスト</param>
        /// <param name="width">幅</param>
        /// <param name="height">高さ</param>
        /// <returns>画像の座標リスト</returns>
        private IEnumerable<Point> ScalePointF(List<PointF> pointF, int width, int height)
            => pointF.Select(p => new Point((int)(p.X * width), (int)(p.Y * height)));
    }
}
