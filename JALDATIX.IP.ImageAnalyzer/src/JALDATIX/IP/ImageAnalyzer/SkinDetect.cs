/*
 * Separates skin from background by colour. Calculate blurs the input and converts the blurred
 * copy per pixel through Util.RGB2HSV. It then draws random samples from the sampling rectangle
 * and narrows them to a reference colour. Every pixel whose converted components differ from that
 * reference by more than the per-component ratio thresholds is painted with the fill colour in the
 * unblurred copy, which is returned as a new bitmap. The sampling generator is static and seeded
 * from the tick count, so results can differ between runs on the same picture.
 */
namespace JALDATIX.IP.ImageAnalyzer
{
    using Emgu.CV;
    using Emgu.CV.Structure;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;

    /// <summary>
    /// 肌色検出クラス
    /// </summary>
    public class SkinDetect
    {
        /// <summary>
        /// ぼかしのカーネルサイズ
        /// </summary>
        private int kernelSize;

        /// <summary>
        /// サンプリングする色の数
        /// </summary>
        private int samplingCount;

        /// <summary>
        /// 基準色の算出に使う色の数
        /// </summary>
        private int takeCount;

        private int offsetDistance;

        /// <summary>
        /// These public thresholds set the relative difference allowed in each component; raising
        /// one keeps more pixels.
        /// </summary>
        public double _distR = 0.6;

        public double _distG = 0.7;

        public double _distB = 0.5;

        /// <summary>
        /// サンプリング矩形
        /// </summary>
        private Rectangle sampRect;

        /// <summary>
        /// サンプリング位置の乱数
        /// </summary>
        private static Random rnd = new Random(Environment.TickCount);

        /// <summary>
        /// 肌色以外を塗りつぶす色
        /// </summary>
        private Color pixelColor;

        /// <summary>
        /// Initializes a new instance of the SkinDetect class
        /// 肌色検出クラスのコンストラクタ
        /// </summary>
        /// <param name="sampleRect">サンプリング矩形</param>
        public SkinDetect(Rectangle sampleRect)
        {
            this.sampRect = sampleRect;

            // In Calculate the blur kernel becomes 15 * 2 + 1 = 31 pixels square, which keeps it
            // odd.
            this.kernelSize = 15;
            this.samplingCount = 100;
            // With 100 samples and 10 taken, Calculate keeps samples 46 to 55 of the
            // distance-sorted list.
            this.takeCount = 10;
            this.offsetDistance = 50;
            this.pixelColor = Color.White;
        }

        /// <summary>
        /// 指定された画像を最大最小の光度を求めてHSV表色系に変換する
        /// </summary>
        /// <param name="Image">画像</param>
        /// <returns>HSV画像</returns>
        private Image<Bgr, byte> ConvertToHSV(Image<Bgr, byte> Image)
        {
            int width = Image.Width;
            int height = Image.Height;
            Byte[,,] org = Image.Data;
            Image<Bgr, byte> dst = new Image<Bgr, byte>(new Size(width, height));
            Byte[,,] dstData = dst.Data;

            // 画素ごとに処理
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    // This is the same per-pixel conversion as in RednessImage: the channel order
                    // is swapped to R,G,B for the call and back to B,G,R for storage.
                    Color hsvColor = Util.RGB2HSV(128, Color.FromArgb(org[y, x, 2], org[y, x, 1], org[y, x, 0]));
                    dstData[y, x, 0] = hsvColor.B;
                    dstData[y, x, 1] = hsvColor.G;
                    dstData[y, x, 2] = hsvColor.R;
                }
            }

            return dst;
        }

        /// <summary>
        /// 肌色の抽出を行い、肌色以外を塗りつぶす
        /// </summary>
        /// <param name="bmpInput">入力画像</param>
        /// <returns>出力画像</returns>
        public Bitmap Calculate(Bitmap bmpInput)
        {
            // 24bppRGB以外の画像は処理しない
            if (bmpInput.PixelFormat != System.Drawing.Imaging.PixelFormat.Format24bppRgb)
            {
                throw new ArgumentException();
            }

            int width = bmpInput.Width;
            int height = bmpInput.Height;

            // エリアからはみ出すようなサイズは処理しない
            if (width < this.sampRect.Right || height < this.sampRect.Bottom)
            {
                // The sampling rectangle must lie within the picture. Right and Bottom may equal
                // width and height, because Random.Next excludes its upper bound.
                throw new ArgumentException();
            }

            // 入力画像をEmguCVの型に変換する
            Image<Bgr, byte> imageBgr = bmpInput.ToImage<Bgr, byte>();

            // 画像をぼかして細かいノイズを取ってから、画像全体をHSV表色系に変換する
            Image<Bgr, byte> imageGauss = imageBgr.SmoothBlur((kernelSize * 2) + 1, (kernelSize * 2) + 1);
            // The blurred copy is used only for the colour conversion; painting happens on the
            // unblurred imageBgr.
            Image<Bgr, byte> hsvImage = this.ConvertToHSV(imageGauss);
            imageGauss.Dispose();

            byte[,,] org = imageBgr.Data;
            byte[,,] hsv = hsvImage.Data;
            List<Color> colorList = new List<Color>();

            // 指定された座標範囲に対し色を指定された数だけ取得する
            for (int i = 0; i < this.samplingCount; i++)
            {
                int xx = rnd.Next(this.sampRect.Left, this.sampRect.Right);
                int yy = rnd.Next(this.sampRect.Top, this.sampRect.Bottom);
                // Samples are read from the converted image, with data channels 2,1,0 stored as
                // R,G,B. The same position may be drawn more than once.
                colorList.Add(Color.FromArgb(hsv[yy, xx, 2], hsv[yy, xx, 1], hsv[yy, xx, 0]));
            }

            ColorDistance colorDistance = new ColorDistance();
            // This first reference is the plain per-component mean of all samples, truncated to
            // byte, and it serves only to rank them.
            colorDistance.ReferenceColor = Color.FromArgb(
                (byte)colorList.Average(color => color.R),
                (byte)colorList.Average(color => color.G),
                (byte)colorList.Average(color => color.B));

            // 色をソートしてから、指定番目から指定された数だけ取る
            colorList = colorList.OrderBy(color => colorDistance.DistanceFromReference(color)).ToList();

            // 条件ソート中の値 - ( 条件ソート中の値 - 取得したい個数 ) / 2
            colorList = colorList.Skip((this.samplingCount - this.takeCount) / 2).Take(this.takeCount).ToList();
            // Skipping (100 - 10) / 2 = 45 and taking 10 keeps the samples of middle distance,
            // dropping both the closest samples and the outliers. The final reference is the mean
            // of those ten.
            colorDistance.ReferenceColor = Color.FromArgb(
                (byte)colorList.Average(color => color.R),
                (byte)colorList.Average(color => color.G),
                (byte)colorList.Average(color => color.B));

            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    // 肌色指定色と同系統の色に対して、肌色指定された色の割合の差を求める
                    double ratioB = Math.Abs((1.0 * (hsv[y, x, 0] - colorDistance.ReferenceColor.B)) / colorDistance.ReferenceColor.B);
                    // A reference component of zero makes this division yield infinity or NaN.
                    // Either one fails the threshold test below, so the pixel is painted.
                    double ratioG = Math.Abs((1.0 * (hsv[y, x, 1] - colorDistance.ReferenceColor.G)) / colorDistance.ReferenceColor.G);
                    // Example: with a reference R of 100, a channel-2 value of 150 gives 0.5,
                    // which is within _distR 0.6.
                    double ratioR = Math.Abs((1.0 * (hsv[y, x, 2] - colorDistance.ReferenceColor.R)) / colorDistance.ReferenceColor.R);

                    // Each ratio is named after the reference colour component it compares: R is
                    // data channel 2 and B is data channel 0.
                    if ((ratioR <= this._distR) && (ratioG <= this._distG) && (ratioB <= this._distB))
                    {
                        // 肌色指定された色の割合の差が閾値以内なら、そのまま残す
                        continue;
                    }

                    // それ以外はすべて塗りつぶす
                    org[y, x, 0] = this.pixelColor.B;
                    // Painted pixels take the fill colour, white as set in the constructor; kept
                    // pixels retain their original unblurred colour.
                    org[y, x, 1] = this.pixelColor.G;
                    org[y, x, 2] = this.pixelColor.R;
                }
            }

            // リソースの解放
            hsvImage?.Dispose();

            // 画像データを返します。
            Bitmap bmpOutput = imageBgr.ToBitmap();
            imageBgr.Dispose();

            return bmpOutput;
        }

        /// <summary>
        /// 基準色からの距離を求めるクラス
        /// </summary>
        private sealed class ColorDistance
        {
            /// <summary>
            /// 基準色
            /// </summary>
            public Color ReferenceColor;

            /// <summary>
            /// 基準色からの距離を求める
            /// </summary>
            /// <param name="color">色</param>
            /// <returns>距離</returns>
            internal double DistanceFromReference(Color color)
            {
                // This is plain Euclidean distance over the three components. Example: (10,20,30)
                // against (13,24,30) gives sqrt(9 + 16) = 5.
                return Math.Sqrt(
                    ((color.R - this.ReferenceColor.R) * (color.R - this.ReferenceColor.R))
                    + ((color.G - this.ReferenceColor.G) * (color.G - this.ReferenceColor.G))
                    + ((color.B - this.ReferenceColor.B) * (color.B - this.ReferenceColor.B)));
            }
        }
    }
}
