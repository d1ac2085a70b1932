// Stand-in for Emgu.CV (OpenCV wrapper): Image<TColor,TDepth> and Bitmap.ToImage, done on managed arrays.
using System;
using System.Drawing;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;

namespace Emgu.CV
{
    // Pixels are Data[row, col, channel]; TDepth byte or short; arithmetic goes through doubles and saturates to TDepth.
    public class Image<TColor, TDepth> : IInputOutputArray, ICvArray, IDisposable
        where TColor : struct, IColor
        where TDepth : new()
    {
        private static readonly int Channels = default(TColor).Dimension;
        private static readonly DepthType Depth = Arr.DepthOf(typeof(TDepth));
        private TDepth[,,] data;

        public Image(int width, int height) { data = new TDepth[height, width, Channels]; }

        public Image(Size size) : this(size.Width, size.Height) { }

        // Every pixel set to the given Gray value (the callers pass Gray).
        public Image(int width, int height, TColor value) : this(width, height)
        {
            for (int r = 0; r < height; r++)
                for (int c = 0; c < width; c++) Arr.Set(data, r, c, 0, ((Gray)(object)value).Intensity);
        }

        // Uses the given array itself (no copy), as Emgu does.
        public Image(TDepth[,,] data) { this.data = data; }

        public Image(Bitmap bmp)
        {
            byte[,,] bgr = BitmapIO.ReadBgr(bmp);
            if (typeof(TColor) == typeof(Bgr) && bgr is TDepth[,,] same)
                data = same;
            else
            {
                data = new TDepth[bmp.Height, bmp.Width, Channels];
                Arr.WriteAll(data, Filters.ConvertColor(typeof(Bgr), typeof(TColor), Arr.ReadAll(bgr)));
            }
        }

        public TDepth[,,] Data => data;

        public Image<TColor, TDepth> Copy() => new Image<TColor, TDepth>((TDepth[,,])data.Clone());
        public int Width => data.GetLength(1);
        public int Height => data.GetLength(0);
        public int Rows => Height;
        public int Cols => Width;

        // The pixel data packed row after row with no padding (Emgu pads rows to 4 bytes).
        public byte[] Bytes
        {
            get
            {
                var res = new byte[Buffer.ByteLength(data)];
                Buffer.BlockCopy(data, 0, res, 0, res.Length);
                return res;
            }
        }

        // A Mat holding a copy of the pixels (Emgu's shares them; the callers only read it).
        public Mat Mat => new Mat((Array)data.Clone());

        Array ICvArray.Raw => data;

        void ICvArray.Allocate(int rows, int cols, int channels, DepthType depth)
        {
            if (channels != Channels) throw new ArgumentException("Channel count " + channels + " does not fit " + typeof(TColor).Name);
            if (rows != Rows || cols != Cols) data = new TDepth[rows, cols, Channels];
        }

        internal static Image<TColor, TDepth> FromPlanes(double[][] planes, int rows, int cols)
        {
            var res = new Image<TColor, TDepth>(cols, rows);
            Arr.WriteAll(res.data, planes);
            return res;
        }

        private Image<TColor, TDepth> PerChannel(Func<double[], int, double[]> f, Image<TColor, TDepth> target)
        {
            for (int c = 0; c < Channels; c++) Arr.Write(target.data, c, f(Arr.Read(data, c), c));
            return target;
        }

        private Image<TColor, TDepth> Blank() => new Image<TColor, TDepth>(Width, Height);

        // The callers turn byte Bgr and Gray images into bitmaps.
        public Bitmap ToBitmap() => BitmapIO.ToBitmap((byte[,,])(object)data);

        public Image<Gray, TDepth>[] Split()
        {
            var res = new Image<Gray, TDepth>[Channels];
            for (int c = 0; c < Channels; c++) res[c] = Image<Gray, TDepth>.FromPlanes(new[] { Arr.Read(data, c) }, Rows, Cols);
            return res;
        }

        // Colour conversion (Bgr<->Gray/Hsv/Rgb and via Bgr between the others), then a saturating depth cast.
        public Image<TOtherColor, TOtherDepth> Convert<TOtherColor, TOtherDepth>()
            where TOtherColor : struct, IColor
            where TOtherDepth : new()
        {
            double[][] planes = Filters.ConvertColor(typeof(TColor), typeof(TOtherColor), Arr.ReadAll(data));
            return Image<TOtherColor, TOtherDepth>.FromPlanes(planes, Rows, Cols);
        }

        public Image<TColor, TDepth> SmoothGaussian(int kernelSize) =>
            PerChannel((p, c) => Filters.Gaussian(p, Rows, Cols, kernelSize, kernelSize, 0, 0), Blank());

        /// <summary>
        /// The scale argument is ignored here, whereas in Emgu it chooses between the box average
        /// and the plain box sum.
        /// </summary>
        public Image<TColor, TDepth> SmoothBlur(int width, int height, bool scale = true) =>
            PerChannel((p, c) => Filters.Box(p, Rows, Cols, width, height, false), Blank());

        /// <summary>
        /// The interpolation type is ignored and every resize is bicubic, whereas Emgu uses the
        /// method passed in.
        /// </summary>
        public Image<TColor, TDepth> Resize(int width, int height, Inter interpolationType) =>
            PerChannel((p, c) => Filters.ResizeCubic(p, Rows, Cols, height, width), new Image<TColor, TDepth>(width, height));

        public Image<TColor, TDepth> AddWeighted(Image<TColor, TDepth> img2, double alpha, double beta, double gamma) =>
            PerChannel((p, c) =>
            {
                double[] q = Arr.Read(img2.data, c);
                for (int i = 0; i < p.Length; i++) p[i] = p[i] * alpha + q[i] * beta + gamma;
                return p;
            }, Blank());

        // The callers threshold grey images.
        public Image<TColor, TDepth> ThresholdAdaptive(TColor maxValue, AdaptiveThresholdType adaptiveType,
            ThresholdType thresholdType, int blockSize, TColor param1) =>
            PerChannel((p, c) => Filters.AdaptiveThreshold(p, Rows, Cols, ((Gray)(object)maxValue).Intensity,
                thresholdType, blockSize, ((Gray)(object)param1).Intensity, Depth), Blank());

        public void _Erode(int iterations) => PerChannel((p, c) => Filters.Morph(p, Rows, Cols, true, iterations), this);

        public void _Dilate(int iterations) => PerChannel((p, c) => Filters.Morph(p, Rows, Cols, false, iterations), this);

        // The luma (Y of YCrCb) of the colour image is equalised.
        public void _EqualizeHist()
        {
            double[][] bgr = Filters.ConvertColor(typeof(TColor), typeof(Bgr), Arr.ReadAll(data));
            bgr = Filters.EqualizeBgr(bgr);
            Arr.WriteAll(data, Filters.ConvertColor(typeof(Bgr), typeof(TColor), bgr));
        }

        public void _And(Image<TColor, TDepth> img2) =>
            PerChannel((p, c) =>
            {
                double[] q = Arr.Read(img2.data, c);
                for (int i = 0; i < p.Length; i++) p[i] = (long)p[i] & (long)q[i];
                return p;
            }, this);

        public Image<TColor, TDepth> Mul(double scale) =>
            PerChannel((p, c) => { for (int i = 0; i < p.Length; i++) p[i] *= scale; return p; }, Blank());

        // Bitwise not of bytes: 255 - v.
        public Image<TColor, TDepth> Not() =>
            PerChannel((p, c) => { for (int i = 0; i < p.Length; i++) p[i] = 255 - p[i]; return p; }, Blank());

        public static Image<TColor, TDepth> operator *(Image<TColor, TDepth> image, double scale) => image.Mul(scale);

        // Subtracts the value from every channel.
        public static Image<TColor, TDepth> operator -(Image<TColor, TDepth> image, double value) =>
            image.PerChannel((p, c) => { for (int i = 0; i < p.Length; i++) p[i] -= value; return p; }, image.Blank());

        /// <summary>
        /// Frees nothing, since the pixels are managed arrays; Emgu releases the native image here.
        /// </summary>
        public void Dispose() { }
    }

    public static class BitmapExtension
    {
        public static Image<TColor, TDepth> ToImage<TColor, TDepth>(this Bitmap bitmap)
            where TColor : struct, IColor
            where TDepth : new() => new Image<TColor, TDepth>(bitmap);
    }
}
