/*
 * Computes a redness view of a picture and the mean red value over a region. Calculate builds a
 * per-pixel converted image through Util.RGB2HSV and takes its red channel as a gray selection
 * image. When a mask bitmap was given, MaskExec zeroes the selection outside the mask and counts
 * the pixels inside and outside it. Every pixel left nonzero in the selection adds its input red
 * value to the average. It is also turned gray in the output copy by copying its red value into
 * all three channels.
 */
namespace JALDATIX.IP.ImageAnalyzer
{
    using Emgu.CV;
    using Emgu.CV.Structure;
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;

    /// <summary>
    /// 赤み画像クラス
    /// </summary>
    public class RednessImage
    {
        /// <summary>
        /// 入力画像
        /// </summary>
        private Bitmap bmpInput;

        /// <summary>
        /// マスク画像
        /// </summary>
        private Bitmap bmpMask;

        /// <summary>
        /// マスク内の画素数
        /// </summary>
        private int cntMaskPixel;

        /// <summary>
        /// マスク外の画素数
        /// </summary>
        private int cntNonMaskPixel;

        /// <summary>
        /// 赤みの平均値
        /// </summary>
        private int avgRedness;

        /// <summary>
        /// Gets or sets the countMaskPixel.
        /// </summary>
        public int countMaskPixel
        {
            get { return this.cntMaskPixel; }
            private set { this.cntMaskPixel = value; }
        }

        /// <summary>
        /// Gets or sets the countNonMaskPixel.
        /// </summary>
        public int countNonMaskPixel
        {
            get { return this.cntNonMaskPixel; }
            private set { this.cntNonMaskPixel = value; }
        }

        /// <summary>
        /// Gets or sets the averageRedness.
        /// </summary>
        public int averageRedness
        {
            // Unlike the two counters, the average has a public setter, and it keeps its previous
            // value when Calculate finds no selected pixel.
            get { return this.avgRedness; }
            set { this.avgRedness = value; }
        }

        /// <summary>
        /// Initializes a new instance of the RednessImage class.
        /// </summary>
        /// <param name="bmpInput">入力画像</param>
        /// <param name="bmpMask">マスク画像</param>
        public RednessImage(Bitmap bmpInput, Bitmap bmpMask)
        {
            this.bmpInput = bmpInput;
            this.bmpMask = bmpMask;

            // 引数2つのサイズが異なっていたら例外を返す
            if (bmpMask != null && bmpInput.Size != bmpMask.Size)
            {
                // A null mask skips the size check. With a mask, width and height must match the
                // input exactly, because both are indexed with the same row and column.
                throw new ArgumentException(Messages.Strings.GetFirstString());
            }
        }

        /// <summary>
        /// 赤み画像を作り、赤みの平均値を求める
        /// </summary>
        /// <param name="bmpOut">出力画像</param>
        public void Calculate(out Bitmap bmpOut)
        {
            // 解析結果を返す。
            Emgu.CV.Image<Bgr, byte> imageInput = this.bmpInput.ToImage<Bgr, byte>();
            // This second conversion of the input becomes the output image, so pixels that are not
            // selected keep their original colour.
            Emgu.CV.Image<Bgr, byte> maskBgr = this.bmpInput.ToImage<Bgr, byte>();
            Emgu.CV.Image<Bgr, byte> mask = this.MakeRedImg(imageInput);
            // Only this gray image decides which pixels count below: a pixel that is zero here is
            // never selected, with or without a mask.
            Emgu.CV.Image<Gray, byte> maskGray = Util.ContertToGray<byte>(mask, Common.ColorChannel.Red);

            // マスク画像が指定されていたら、マスク外を除く
            if (this.bmpMask != null)
            {
                // バックマスクを作り、
                using (Image<Gray, byte> userMask = this.bmpMask.ToImage<Gray, byte>())
                {
                    // MaskExec writes zeros into maskGray in place, so the user mask can only
                    // narrow the selection, never widen it.
                    this.MaskExec(maskGray, userMask);
                }
            }

            // データをFastメソッドで読み取る
            byte[,,] inputData = imageInput.Data;

            // 背景色のマスキングに使用する
            byte[,,] anotherMask = maskGray.Data;

            // 背景色のマスキングとマスク値の適応に使用する
            byte[,,] resultMasked = maskBgr.Data;
            int rows = imageInput.Rows;
            int cols = imageInput.Cols;
            int redness = 0;
            int cnt = 0;

            imageInput.Convert<Gray, byte>();

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    // Example: a selected pixel with input B,G,R = 40,60,200 adds 200 to redness
                    // and becomes 200,200,200 in the output.
                    if (anotherMask[i, j, 0] != 0)
                    {
                        // 赤み値を置換える
                        redness += inputData[i, j, 2];
                        cnt++;

                        resultMasked[i, j, 0] = resultMasked[i, j, 1] = resultMasked[i, j, 2] = resultMasked[i, j, 2];
                    }
                }
            }

            // マスク後の画像を返す
            bmpOut = maskBgr.ToBitmap();

            // 割り算のために０でないことを確認する
            if (cnt != 0)
            {
                // 赤み値を平均値に置換える
                this.averageRedness = redness / cnt;
            }

            // リソースの解放
            imageInput?.Dispose();
            maskBgr?.Dispose();
            mask?.Dispose();
        }

        /// <summary>
        /// マスク外の画素を除き、マスク内外の画素数を数える
        /// </summary>
        /// <param name="outputGrayMask">グレー画像</param>
        /// <param name="maskImage">マスク画像</param>
        private void MaskExec(Image<Gray, byte> outputGrayMask, Image<Gray, byte> maskImage)
        {
            int rows = outputGrayMask.Rows;
            int cols = outputGrayMask.Cols;

            byte[,,] anotherMask = maskImage.Data;
            byte[,,] outputMask = outputGrayMask.Data;

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    // The counters are only incremented, never reset, so they hold totals from
                    // every Calculate call on this instance.
                    if (anotherMask[i, j, 0] != 0)
                    {
                        // マスクがマスク値なら
                        this.countMaskPixel++;
                    }
                    else
                    {
                        // 背景色ならマスキングする
                        outputMask[i, j, 0] = 0;
                        // Zeroing here deselects the pixel for the averaging loop in Calculate.
                        this.countNonMaskPixel++;
                    }
                }
            }
        }

        /// <summary>
        /// 赤み画像を作る
        /// </summary>
        /// <param name="imageInput">入力画像</param>
        /// <returns>赤み画像</returns>
        private Image<Bgr, byte> MakeRedImg(Image<Bgr, byte> imageInput)
        {
            int width = imageInput.Width;
            int height = imageInput.Height;
            Byte[,,] org = imageInput.Data;
            Emgu.CV.Image<Bgr, byte> dst = new Image<Bgr, byte>(new Size(width, height));
            byte[,,] dstData = dst.Data;

            // 画素ごとに処理
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    // The BGR data is reordered into Color's R,G,B arguments for the call. The
                    // returned components are written back to channels 0 to 2 in B,G,R order, so
                    // the image keeps Emgu's BGR layout.
                    Color hsvColor = Util.RGB2HSV(128, Color.FromArgb(org[y, x, 2], org[y, x, 1], org[y, x, 0]));
                    dstData[y, x, 0] = hsvColor.B;
                    dstData[y, x, 1] = hsvColor.G;
                    dstData[y, x, 2] = hsvColor.R;
                }
            }

            return dst;
        }
    }
}
