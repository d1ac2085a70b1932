using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Drawing.Imaging;
using System.Security.Cryptography;
using System.Reflection;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml;
using System.Xml.Serialization;
namespace Common
{
    public class Helper
    {

        public static class ByteSerializer
        {
            public static byte[] Serialize<T>(T data)
            {
                BinaryFormatter formatter = new BinaryFormatter();
                using (MemoryStream ms = new MemoryStream())
                {
                    // this is a managed memory area and no buffers are allocated
                    // in unmanaged memory
                    formatter.Serialize(ms, data);

                    return ms.ToArray();
                }
            }

            public static T Deserialize<T>(byte[] data)
            {
                BinaryFormatter formatter = new BinaryFormatter();

                using (MemoryStream ms = new MemoryStream(data))
                {
                    // this is a managed memory area and no buffers are allocated
                    // in unmanaged memory
                    return (T)formatter.Deserialize(ms);
                }
            }
        }

        public static class FileSerializer
        {
            public static void Serialize<T>(T Data, string FilePath) where T : class
            {
                BinaryFormatter formatter = new BinaryFormatter();

                using (Stream stream = new FileStream(FilePath, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    formatter.Serialize(stream, Data);
                }
            }

            public static T Deserialize<T>(string FilePath) where T : class
            {
                T customData = null;
                BinaryFormatter formatter = new BinaryFormatter();

                using (Stream stream = new FileStream(FilePath, FileMode.Open))
                {
                    customData = (T)formatter.Deserialize(stream);
                }
                return customData;
            }

            public static void XmlSerialize<T>(T Data, string FilePath)
            {
                XmlSerializer formatter = new XmlSerializer(typeof(T));

                using (Stream stream = new FileStream(FilePath, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    formatter.Serialize(stream, Data);
                }
            }
            public static T XmlDeserialize<T>(string FilePath)
            {
                T customData = default(T);
                XmlSerializer formatter = new XmlSerializer(typeof(T));

                using (Stream stream = new FileStream(FilePath, FileMode.Open))
                {
                    XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
                    using (XmlReader reader = XmlReader.Create(stream, settings))
                    {
                        customData = (T)formatter.Deserialize(reader);
                    }
                }
                return customData;
            }
        }

        public static string HashString(string text)
        {
            UnicodeEncoding UE = new UnicodeEncoding();
            byte[] hashValue;
            byte[] message = UE.GetBytes(text);

            SHA256Managed sha256 = new SHA256Managed();
            string hex = "";

            hashValue = sha256.ComputeHash(message);
            foreach (byte x in hashValue)
            {
                hex += String.Format("{0:x2}", x);
            }
            return hex;
        }

        public static HashSet<T> FindDuplicates<T>(IEnumerable<T> list, IEqualityComparer<T> comparer)
        {
            HashSet<T> hash = new HashSet<T>(comparer);
            HashSet<T> dupl = new HashSet<T>(comparer);
            foreach (var t in list)
            {
                if (!hash.Contains(t))
                {
                    hash.Add(t);
                }
                else
                {
                    if (!dupl.Contains(t))
                        dupl.Add(t);
                }
            }
            return dupl;
        }

        public static void DirectoryDelete(string path)
        {
            if (Directory.Exists(path))
            {
                Directory.SetCurrentDirectory(Application.StartupPath);
                Directory.Delete(path, true);
            }
        }

        public static string PathCombine(params string[] path)
        {
            if (path.Length == 2)
                return Path.Combine(path[0], path[1]);
            else
            {   
                string p = path[0];
                for (int i = 1; i < path.Length; i++)
                {
                    p = Path.Combine(p, path[i]);
                }
                return p;
            }
        }

        public static void EmptyFolder(string path)
        {
            try
            {
                Directory.SetCurrentDirectory(Application.StartupPath);
                DirectoryInfo di = new DirectoryInfo(path);
                // Delete all files in the dir
                foreach (FileInfo f in di.GetFiles())
                    f.Delete();
                // DElete all the directrays in the dir
                foreach (DirectoryInfo d in di.GetDirectories())
                    d.Delete(true);
            }
            catch
            {
            }
        }

        public static string getExceptionMessages(Exception ex, int level)
        {
            if (ex == null)
                return "";
            StringBuilder s = new StringBuilder();
            string nl = Environment.NewLine;

            s.Append(string.Format("{0}{0}------------Level {1}------------{0}{0}", nl, level));
            s.Append(string.Format("->Exception Type: {1}{0}{0}", nl, ex.GetType().FullName));

            if (!string.IsNullOrEmpty(ex.Message))
                s.Append(string.Format("->Message: {1}{0}{0}", nl, ex.Message));

            if (ex.TargetSite != null)
                s.Append(string.Format("->TargetSite: {1}{0}{0}", nl, ex.TargetSite));

            if (!string.IsNullOrEmpty(ex.Source))
                s.Append(string.Format("->Source: {1}{0}{0}", nl, ex.Source));

            if (!string.IsNullOrEmpty(ex.StackTrace))
                s.Append(string.Format("->StackTrace: {0}{1}{0}{0}", nl, ex.StackTrace));

            if (ex.Data != null && ex.Data.Count > 0)
            {
                s.Append(string.Format("->Data:{0}", nl));
                foreach (object DataKey in ex.Data.Keys)
                {
                    s.Append(string.Format("Key {1}, Value {2}{0}", nl, DataKey, ex.Data[DataKey]));
                }
            }

            if (ex.InnerException != null)
                s.Append(getExceptionMessages(ex.InnerException, level + 1));

            return s.ToString();
        }

        public static void SaveAsJpeg(Image image, string path, long quality)
        {
            EncoderParameters encoderParameters = new EncoderParameters(1);
            encoderParameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, quality);
            ImageCodecInfo info = GetCodecInfo("image/jpeg");

            if (info != null)
                image.Save(path, info, encoderParameters);
            else
                image.Save(path);
        }

        public static ImageCodecInfo GetCodecInfo(string mimeType)
        {
            ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
            for (int i = 0; i < encoders.Length; i++)
            {
                if (encoders[i].MimeType == mimeType)
                {
                    return encoders[i];
                }
            }
            return null;
        }

        public static bool IsValidPathCharacter(string s)
        {
            return (s.IndexOfAny(Path.GetInvalidFileNameChars()) == -1) && (s.IndexOfAny(Path.GetInvalidPathChars()) == -1);
        }

        public static GraphicsPath CreateRoundedRectanglePath(Rectangle rect, int cornerRadius)
        {
            GraphicsPath roundedRect = new GraphicsPath();
            roundedRect.AddArc(rect.X + rect.Width - (cornerRadius * 2), rect.Y, cornerRadius * 2, cornerRadius * 2, 270, 90);
            roundedRect.AddArc(rect.X + rect.Width - (cornerRadius * 2), rect.Y + rect.Height - (cornerRadius * 2), cornerRadius * 2, cornerRadius * 2, 0, 90);
            roundedRect.AddArc(rect.X, rect.Bottom - (cornerRadius * 2), cornerRadius * 2, cornerRadius * 2, 90, 90);
            roundedRect.AddArc(rect.X, rect.Y, cornerRadius * 2, cornerRadius * 2, 180, 90);
            roundedRect.CloseFigure();
            return roundedRect;
        }
        
        [DllImport("user32.dll")]
        private static extern int SendMessage(IntPtr hWnd, int wMsg, bool wParam, int lParam);
        private const int WM_SETREDRAW = 11;
        
        public static void SuspendDrawing(Control c)
        {
            SendMessage(c.Handle, WM_SETREDRAW, false, 0);
        }
        public static void ResumeDrawing(Control c, bool refresh)
        {
            SendMessage(c.Handle, WM_SETREDRAW, true, 0);
            if (refresh)
            {
                c.Refresh();
                c.Invalidate();
            }
        }

        public static List<Control> AllControls(Control parent)
        {
            List<Control> ctrlList = new List<Control>();
            ctrlList.Add(parent);
            if (parent.HasChildren)
            {
                foreach (Control c in parent.Controls.OfType<Control>())
                    ctrlList.AddRange(AllControls(c));
            }
            return ctrlList;
        }

        public static Point CenterFirstIntoLast(Size c1, Size c2)
        {
            return new Point((c2.Width / 2) - (c1.Width / 2), (c2.Height / 2) - (c1.Height / 2));
        }

        /// <summary>
        /// Fills the background of the control with a vertical gradient from col1 to col2.
        /// This is an alternative to set the back color
        /// where both colors are saves. The actual control can be transparent.
        /// For example the back color of the form can be used.
        /// </summary>
        /// <param name="g"></param>
        /// <param name="r"></param>
        /// <param name="c1"></param>
        /// <param name="c2"></param>
        public static void FillBackgroundWithoutBorder(Graphics g, Rectangle r, Color c1, Color c2)
        {
            // first test for zero with or height can be I think of a control that was created but the size was not set
            // then the rectangle would be invalid??
            if (r.Width == 0 || r.Height == 0) return;
            using (LinearGradientBrush gBrush = new LinearGradientBrush(r, c1, c2, LinearGradientMode.Vertical))
            {
                g.FillRectangle(gBrush, r);
            }
        }

        public static void FillBackgroundWithGradient(Rectangle r, Color ctop, Color cmid, Color cbottom, Graphics g)
        {
            using (LinearGradientBrush gBrush = new LinearGradientBrush(r, Color.White, Color.White, LinearGradientMode.Vertical))
            {
                ColorBlend cbl = new ColorBlend();
                cbl.Colors = new Color[] { ctop, cmid, cbottom };
                cbl.Positions = new float[] { 0.0F, 0.5F, 1.0F };
                gBrush.InterpolationColors = cbl;
                g.FillRectangle(gBrush, r);
            }
        }

        /// <summary>
        /// Fills the background of the control with a vertical gradient from col1 to col2.
        /// This is an alternative to set the back color
        /// where both colors are saves. The actual control can be transparent.
        /// For example the back color of the form can be used.
        /// Information for the drawing to the actual control: this version draws a border
        /// around the control.
        /// </summary>
        /// <param name="g"></param>
        /// <param name="r"></param>
        /// <param name="c1"></param>
        /// <param name="c2"></param>
        public static void FillBackgroundWithBorder(Graphics g, Rectangle r, Color c1, Color c2)
        {
            // first test for zero with or height can be I think of a control that was created but the size was not set
            // then the rectangle would be invalid??
            if (r.Width == 0 || r.Height == 0) return;
            using (LinearGradientBrush gBrush = new LinearGradientBrush(r, c1, c2, LinearGradientMode.Vertical))
            {
                using (Pen border = new Pen(Color.White, 1))
                {
                    g.FillRectangle(gBrush, r);
                    g.DrawRectangle(border, r.Location.X + 1, r.Location.Y + 1, r.Width - 3, r.Height - 3);
                }
            }
        }

        public static Color MidColor(Color c1, Color c2)
        {
            return Color.FromArgb((byte)((c1.R + c2.R) / 2), (byte)((c1.G + c2.G) / 2), (byte)((c1.B + c2.B) / 2));
        }

        public static void DrawBorder(Graphics g, Rectangle r)
        {
            // first test for zero with or height can be I think of a control that was created
            // but the size was not set then the rectangle would be invalid??
            if (r.Width == 0 || r.Height == 0) return;
            using (Pen border = new Pen(Color.White, 1))
            {
                g.DrawRectangle(border, r.Location.X + 1, r.Location.Y + 1, r.Width - 3, r.Height - 3);
            }
        }


        public static void SetDoubleBuffered(Control c)
        {
            if (SystemInformation.TerminalServerSession)
                return;
            PropertyInfo aProp =
                  typeof(Control).GetProperty(
                        "DoubleBuffered",
                        BindingFlags.NonPublic |
                        BindingFlags.Instance);
            aProp.SetValue(c, true, null);
        }

        /// <summary>
        /// Stretches "oldSize" so that it maximally fits into "forceSize" while maintaining aspect ratio. 
        /// </summary>
        /// <param name="oldSize"></param>
        /// <param name="forceSize"></param>
        /// <returns></returns>
        public static Size GetMaxSizeWithAspectRatio(Size oldSize, Size forceSize)
        {
            int width = oldSize.Width;
            int height = oldSize.Height;
            int newWidth = forceSize.Width;
            int newHeight = forceSize.Height;
            double widthRatio = (double)width / forceSize.Width;
            double heightRatio = (double)height / forceSize.Height;
            if (widthRatio > heightRatio)
            {
                newHeight = (int)Math.Round((double)height / width * forceSize.Width);
            }
            else
            {
                newWidth = (int)Math.Round((double)width / height * forceSize.Height);
            }
            return new Size(newWidth, newHeight);
        }

        public static Bitmap CreateThumbnailWithAspectRatio(Bitmap bitmap, Size forceSize)
        {
            Size newSize = GetMaxSizeWithAspectRatio(bitmap.Size, forceSize);
            return new Bitmap(bitmap, newSize);
        }

        /// <summary>
        /// Scales the discrete list of floats to the new size. The 0,0 fix point stays the same.
        /// The list is recreated.
        /// </summary>
        /// <param name="LinePoints">list of floats</param>
        /// <param name="sX">new x dimension</param>
        /// <param name="sY">new y dimension</param>
        /// <returns>resulting point list</returns>
        public static List<Point> ScaleDiscretePointList(List<PointF> LinePoints, int sX, int sY)
        {
            return LinePoints.Select(p => new Point((int)(p.X*sX), (int)(p.Y*sY))).ToList();
        }

        /// <summary>
        /// Gets the bounding box of a discrete pixel list
        /// </summary>
        /// <param name="pointList">list of points</param>
        /// <returns>rectangle from the min x,y values to the max x,y values, clipped to 0,0 and maxSize</returns>
        public static Rectangle BoundingBox(List<Point> pointList, Size maxSize)
        {
            int lx1 = int.MaxValue;
            int ly1 = int.MaxValue;
            int lx2 = int.MinValue;
            int ly2 = int.MinValue;
            for (int i = 0; i < pointList.Count; i++)
            {
                Point p = pointList[i];
                if (p.X < lx1) lx1 = p.X;
                if (p.X > lx2) lx2 = p.X;
                if (p.Y < ly1) ly1 = p.Y;
                if (p.Y > ly2) ly2 = p.Y;
            }
            if (lx1 < 0) lx1 = 0;
            if (ly1 < 0) ly1 = 0;
            if (lx2 > maxSize.Width) lx2 = maxSize.Width;
            if (ly2 > maxSize.Height) ly2 = maxSize.Height;
            return new Rectangle(lx1, ly1, lx2 - lx1, ly2 - ly1);
        }

        public static  Bitmap CreateBitmap(int width, int height, PixelFormat pixelFormat)
        {
            Bitmap bmp = new Bitmap(width, height, pixelFormat);
            if (pixelFormat == PixelFormat.Format8bppIndexed)
                Create8bppIndexedColorPalette(bmp);
            return bmp;
        }

        /// <summary>
        /// Helper method to create a grayscale image
        /// </summary>
        /// <param name="bmp"></param>
        public static void Create8bppIndexedColorPalette(Bitmap bmp)
        {
            var pal = bmp.Palette;
            for (int i=0; i<=255; i++)
                pal.Entries[i] = Color.FromArgb(255, i, i, i);
            bmp.Palette = pal;
        }
    }
}
