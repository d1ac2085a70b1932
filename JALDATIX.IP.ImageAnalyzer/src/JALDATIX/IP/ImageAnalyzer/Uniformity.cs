namespace JALDATIX.IP.ImageAnalyzer
{
    using Emgu.CV;
    using Emgu.CV.Structure;
    using System;
    using System.Drawing;

    /// <summary>
    /// 均一性クラス
    /// </summary>
    public class Uniformity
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
        /// 解析パラメータ
        /// </summary>
        private AnalysisParams parameter;

        private int height;
        private int width;

        /// <summary>
        /// マスク内の画素数
        /// </summary>
        private int cntMaskPixel;

        /// <summary>
        /// マスク外の画素数
        /// </summary>
        private int cntNonMaskPixel;

        /// <summary>
        /// マスク内の色の標準偏差
        /// </summary>
        private Color stdDeviationMaskColor;

        /// <summary>
        /// マスク内の色の平均
        /// </summary>
        private Color meanMaskColor;

        /// <summary>
        /// ヒストグラムの標準偏差
        /// </summary>
        private double histogramSD;

        /// <summary>
        /// ヒストグラムの平均
        /// </summary>
        private double histogramAverage;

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
        /// Gets or sets the stdDeviationMaskColor.
        /// </summary>
        public Color StdDeviationMaskColor
        {
            get { return this.stdDeviationMaskColor; }
            private set { this.stdDeviationMaskColor = value; }
        }

        /// <summary>
        /// Gets or sets the meanMaskColor.
        /// </summary>
        public Color MeanMaskColor
        {
            get { return this.meanMaskColor; }
            private set { this.meanMaskColor = value; }
        }

        /// <summary>
        /// Gets or sets the histogramSD.
        /// </summary>
        public double HistogramSD
        {
            get { return this.histogramSD; }
            private set { this.histogramSD = value; }
        }

        /// <summary>
        /// Gets or sets the histogramAverage.
        /// </summary>
        public double HistogramAverage
        {
            get { return this.histogramAverage; }
            private set { this.histogramAverage = value; }
        }

        /// <summary>
        /// Initializes a new instance of the Uniformity class.
        /// 均一性の類
        /// </summary>
        /// <param name="bmpInput">入力画像</param>
        /// <param name="bmpMask">マスク画像</param>
        /// <param name="parameter">解析パラメータ</param>
        public Uniformity(Bitmap bmpInput, Bitmap bmpMask, AnalysisParams parameter = null)
        {
            this.bmpInput = bmpInput;
            this.bmpMask = bmpMask;
            this.parameter = parameter;

            // 引数2つのサイズが異なっていたら例外を返す
            if (bmpMask != null && bmpInput.Size != bmpMask.Size)
            {
                throw new ArgumentException(Messages.Strings.GetFirstString());
            }
        }

        /// <summary>
        /// Calculate
        /// </summary>
        public void Calculate()
        {
            // 入力画像をイメージ型へ変換
            Emgu.CV.Image<Bgr, byte> imageInput = bmpInput.ToImage<Bgr, byte>();

            // マスク画像をイメージ型へ変換
            Emgu.CV.Image<Bgr, byte> imageMask = bmpMask?.ToImage<Bgr, byte>();
            this.width = imageInput.Width;
            this.height = imageInput.Height;

            // 読み取り専用
            var inputData = imageInput.Data;
            var maskData = imageMask?.Data;

            // R,G,Bそれぞれの色のヒストグラム(0～255の256個のdouble)を作る
            var data = new double[256, 3];

            // 測定回数を数える
            for (var y = 0; y < this.height; y++)
            {
                for (var x = 0; x < this.width; x++)
                {
                    // Only the mask's blue channel is tested, so any nonzero value in it counts as
                    // inside the mask.
                    if (maskData != null && maskData[y, x, 0] == 0)
                    {
                        // The counts are only added to, so repeated calls on one instance
                        // accumulate them.
                        this.countNonMaskPixel++;
                        continue;
                    }

                    this.countMaskPixel++;
                    // The histograms are indexed by BGR channel order: column 0 is blue and column
                    // 2 is red.
                    data[inputData[y, x, 0], 0] += 1.0D;
                    data[inputData[y, x, 1], 1] += 1.0D;
                    data[inputData[y, x, 2], 2] += 1.0D;
                }
            }

            // 制御変数０より大きいかどうか
            if (countMaskPixel > 0)
            {
                // データの標準偏差を求める
                Util.ExpectationDeviation(data, out double[] ave, out double[] sd);

                // 戻り値、マスク内測定結果の色の平均値を代入
                this.histogramAverage = Util.ColorToDoubleGray(ave[2], ave[1], ave[0]);
                this.meanMaskColor = Color.FromArgb((int)ave[2], (int)ave[1], (int)ave[0]);

                // 戻り値、マスク内測定結果の色の標準偏差値を代入
                this.histogramSD = Util.ColorToDoubleGray(sd[2], sd[1], sd[0]);

                // 戻り値、マスク内測定結果の色の標準偏差色を代入
                this.stdDeviationMaskColor = Color.FromArgb((int)sd[2], (int)sd[1], (int)sd[0]);
            }
        }
    }
}
