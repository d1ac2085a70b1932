/*
 * Produces a contrast-stressed skin picture in fixed stages. AddContourEnhancedImg sharpens the
 * input by subtracting a scaled Laplacian of its blurred copy. Calculate then equalises the
 * histogram, shifts values down by 50 and doubles them, and ChangeSaturation lowers every pixel's
 * HSV saturation by 70. Byte arithmetic saturates at 0 and 255: for example, 100 ends at (100 -
 * 50) * 2 = 100, 200 ends at 255 and 30 ends at 0. The caller owns the returned bitmap.
 */
namespace JALDATIX.IP.ImageAnalyzer
{
    using Emgu.CV;
    using Emgu.CV.Structure;
    using System;
    using System.Drawing;

    /// <summary>
    /// 肌のコントラスト画像クラス
    /// </summary>
    public class SkinContrastImage
    {
        /// <summary>
        /// Initializes a new instance of the SkinContrastImage class.
        /// </summary>
        public SkinContrastImage()
        {
        }

        /// <summary>
        /// コントラストを強調した画像を作る
        /// </summary>
        /// <param name="bmpIn">入力画像</param>
        /// <param name="bmpOut">出力画像</param>
        public void Calculate(Bitmap bmpIn, out Bitmap bmpOut)
        {
            // 画像をEmguCVの型に変換する
            Image<Bgr, byte> imgBgr = bmpIn.ToImage<Bgr, byte>();

            // 撮影画像に輪郭を強調した画像を加える
            Image<Bgr, byte> resultImg = this.AddContourEnhancedImg(imgBgr, 9, 15);

            // コントラストの画像処理を行う
            resultImg._EqualizeHist();

            // 画像の値を変更
            resultImg -= 50.0;

            // 画像の値を2つかけて、値を大きくする
            resultImg = resultImg.Mul(2);

            // 彩度を下げる
            resultImg = this.ChangeSaturation(resultImg, -70);

            // 画像をGDIの型に変換する
            imgBgr.Dispose();
            bmpOut = resultImg.ToBitmap();

            // リソースの解放
            resultImg?.Dispose();
        }

        /// <summary>
        /// 撮影画像に輪郭を強調した画像を加えた画像を作って、返す
        /// </summary>
        /// <param name="orgImage">撮影画像</param>
        /// <param name="blurSize">ぼかし範囲</param>
        /// <param name="sharpRatio">輪郭強調比</param>
        /// <returns>輪郭の画像</returns>
        private Image<Bgr, byte> AddContourEnhancedImg(Image<Bgr, byte> orgImage, int blurSize, double sharpRatio)
        {
            Mat orgMat = orgImage.Mat;

            // ガウシアンブラー
            Mat gaussMat = new Mat();
            // Blurring with a 9x9 Gaussian first keeps the Laplacian from amplifying pixel noise;
            // sigma 0 lets OpenCV derive the sigma from the kernel size.
            CvInvoke.GaussianBlur(orgMat, gaussMat, new Size(blurSize, blurSize), 0, 0, Emgu.CV.CvEnum.BorderType.Reflect101);

            // ラプラシアン
            Mat laplacianMat = new Mat();
            // A 64-bit float result keeps negative responses that a byte image would clip to zero.
            CvInvoke.Laplacian(gaussMat, laplacianMat, Emgu.CV.CvEnum.DepthType.Cv64F, 1, 1, 0, Emgu.CV.CvEnum.BorderType.Reflect101);

            // 係数をかける
            Mat ratioMat = sharpRatio * laplacianMat;

            // 差の計算
            Mat subtractMat = new Mat();
            // The result is saturated back to 8 bits. For example, an original 120 with Laplacian
            // -2 and ratio 15 gives 120 - (-30) = 150, while results below 0 or above 255 clip to
            // the range ends.
            CvInvoke.Subtract(orgMat, ratioMat, subtractMat, null, Emgu.CV.CvEnum.DepthType.Cv8U);

            // 後処理
            orgMat?.Dispose();
            gaussMat?.Dispose();
            laplacianMat?.Dispose();
            return subtractMat.ToImage<Bgr, byte>();
        }

        /// <summary>
        /// 彩度を変更する
        /// </summary>
        /// <param name="orgImage">オリジナルの画像</param>
        /// <param name="satValue">彩度</param>
        /// <returns>彩度変更後の画像</returns>
        private Emgu.CV.Image<Bgr, byte> ChangeSaturation(Emgu.CV.Image<Bgr, byte> orgImage, int satValue)
        {
            Image<Hsv, Byte> imgHsv = orgImage.Convert<Hsv, Byte>();
            for (int x = 0; x < imgHsv.Width; x++)
            {
                for (int y = 0; y < imgHsv.Height; y++)
                {
                    // Example with satValue -70: saturation 50 gives -20 and is clamped to 0,
                    // while 200 becomes 130. The int temporary is what lets the clamps see values
                    // outside the byte range.
                    int saturation = imgHsv.Data[y, x, 1] + satValue;
                    if (saturation < 0)
                    {
                        saturation = 0;
                    }

                    if (saturation > 255)
                    {
                        saturation = 255;
                    }

                    imgHsv.Data[y, x, 1] = (Byte)saturation;
                }
            }

            // The caller receives a new BGR image in place of the one passed in.
            return imgHsv.Convert<Bgr, byte>();
        }
    }
}
