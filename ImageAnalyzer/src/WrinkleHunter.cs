/*
 * Grows dark regions from seed points and outlines them on the image. The constructor prepares a
 * blurred single-channel working image and a shade-corrected gray copy. Do floods outward from
 * each seed over a shared marking grid, draws the grid's outer contours on a copy of the source
 * and measures each contour as a Blob. Each call's accepted seeds go into history, so Undo can
 * clear the grid, drop the last entry and replay the rest.
 */
using System;
using System.Linq;
using Emgu.CV;
using Emgu.CV.Structure;
using Emgu.CV.CvEnum;
using System.Drawing;
using Emgu.CV.Util;
using System.Collections.Generic;
using Common;

namespace ImageAnalyzer
{
    public class WrinkleHunter : IDisposable
    {
        private Image<Bgr, byte> src = null;
        private Image<Gray, byte> work = null;
        /// <summary>
        /// Marking grid the size of the image. It starts as notVisited everywhere and keeps its
        /// marks between calls, so regions accumulate until Undo rebuilds it.
        /// </summary>
        private Image<Gray, byte> grid = null;
        private Image<Gray, byte> shadeCorrected = null;

        private int width;
        private int height;
        /// <summary>
        /// Radius in pixels that a region must stay strictly inside, measured from its seed.
        /// </summary>
        private const int distance = 100;

        private byte notVisited = 0;
        private byte visited_NoBlob = 1; // is marked as not belonging to the object after the algorithm visited this (x,y)
        private byte visited_YesBlob = 255; // is marked as belonging to the object in the current run after the algorithm visited this (x,y)

        private MCvScalar mcvScalar;
        private int LineSize;

        private List<List<Point>> history = new List<List<Point>>();

        public WrinkleHunter(Bitmap bmpInput, int LineSize, Color Linecolor)
        {
            this.width = bmpInput.Width;
            this.height = bmpInput.Height;
            this.LineSize = LineSize;
            this.mcvScalar = new MCvScalar(Linecolor.B, Linecolor.G, Linecolor.R);
            this.grid = new Image<Gray, byte>(width, height);
            // src must exist before PrepareWorkingImage runs, because that method shade-corrects
            // src.
            this.src = new Image<Bgr, byte>(bmpInput);
            this.PrepareWorkingImage(bmpInput);
        }

        private void PrepareWorkingImage(Bitmap bmpInput)
        {
            Image<Bgr, byte> srcOri = new Image<Bgr, byte>(bmpInput);
            Image<Bgr, byte> blurImage = srcOri.SmoothGaussian(11);

            srcOri.Dispose();
            UVImage uVImage = new UVImage(ColorChannel.V, 40, 25);
            uVImage.Calculate(blurImage, out work);

            blurImage.Dispose();
            this.shadeCorrected = Util.ShadeCorrection(src, ColorChannel.V, 100, 128, 2);
        }

        public void Do(Point coord, out Bitmap resBmp, out List<Blob> blobList)
        {
            Do(new List<Point>() { coord }, out resBmp, out blobList);
        }

        public void Do(List<Point> coords, out Bitmap resBmp, out List<Blob> blobList)
        {
            Do(coords, true, out resBmp, out blobList);
        }

        public void Do(List<Point> coords, bool saveHistory, out Bitmap resBmp, out List<Blob> blobList)
        {
            coords = coords.Where(coord => 0 <= coord.X && coord.X < width && 0 <= coord.Y && coord.Y < height).ToList();

            byte[,,] gridData = this.grid.Data;
            byte[,,] srcData = this.src.Data;
            byte[,,] workData = this.work.Data;

            List<Point> coordList = new List<Point>();

            // The list is stored before it is filled; seeds accepted below still appear in the
            // stored entry because it is the same list object.
            if (saveHistory)
                history.Add(coordList);

            byte grayScale;
            Stack<Point> stack;

            foreach (Point coord in coords)
            {
                grayScale = workData[coord.Y, coord.X, 0];

                // Only dark seeds, with a work value of 80 or less, start a region; brighter ones
                // are also left out of history.
                if (grayScale <= 80)
                {
                    coordList.Add(coord);
                    stack = new Stack<Point>();
                    stack.Push(coord);

                    // An explicit stack avoids deep recursion on large regions. A pixel already
                    // marked, by this seed or an earlier one or call, is skipped when popped, so
                    // each pixel is judged once per grid state.
                    while (stack.Any())
                    {
                        Point p = stack.Pop();

                        if (gridData[p.Y, p.X, 0] == this.notVisited)
                        {
                            int diff = Math.Abs(grayScale - workData[p.Y, p.X, 0]);

                            double deltaEsquared = Util.DeltaEsquared(
                                srcData[p.Y, p.X, 0],
                                srcData[p.Y, p.X, 1],
                                srcData[p.Y, p.X, 2],
                                srcData[coord.Y, coord.X, 0],
                                srcData[coord.Y, coord.X, 1],
                                srcData[coord.Y, coord.X, 2]
                                );

                            // A pixel joins when its work value is within 29 of the seed's, its
                            // squared offset is under 10000 and its squared delta E to the seed
                            // color is under 225. For a seed at 50, a pixel at 75 passes and one
                            // at 80 fails; an offset of (60, 80) gives exactly 10000 and is
                            // rejected.
                            if (
                                diff < 30
                                && (p.X - coord.X) * (p.X - coord.X) + (p.Y - coord.Y) * (p.Y - coord.Y) < distance * distance
                                && deltaEsquared < 15 * 15
                                )
                            {
                                gridData[p.Y, p.X, 0] = this.visited_YesBlob;

                                if (p.X + 1 < width)
                                    stack.Push(new Point(p.X + 1, p.Y));

                                if (p.X - 1 >= 0)
                                    stack.Push(new Point(p.X - 1, p.Y));

                                if (p.Y + 1 < height)
                                    stack.Push(new Point(p.X, p.Y + 1));

                                if (p.Y - 1 >= 0)
                                    stack.Push(new Point(p.X, p.Y - 1));
                            }
                            else
                            {
                                // Rejected pixels are marked too, so later seeds never retest them
                                // until Undo clears the grid.
                                gridData[p.Y, p.X, 0] = this.visited_NoBlob;
                            }
                        }
                    }
                }
            }

            Image<Bgr, byte> mat = this.src.Copy();

            VectorOfVectorOfPoint contours = new VectorOfVectorOfPoint();
            // Contours come from the whole grid, so every region found so far is drawn and
            // measured, not only this call's regions.
            CvInvoke.FindContours(grid, contours, null, RetrType.External, ChainApproxMethod.ChainApproxSimple);
            // Index -1 draws all contours, in the BGR color built in the constructor, with
            // LineSize thickness.
            CvInvoke.DrawContours(mat, contours, -1, mcvScalar, LineSize);

            resBmp = mat.ToBitmap();

            mat.Dispose();

            blobList = new List<Blob>();

            for (int i = 0; i < contours.Size; i++)
            {
                BlobCreator bc = new BlobCreator(contours[i]);
                bc.Area_Perimeter_Circularity();
                bc.ColorMeanDev_DeltaE_Depth_Volume_PixelArea(this.src, this.shadeCorrected);
                blobList.Add(bc.blob);
            }

            contours.Dispose();
        }

        public void Undo(out Bitmap resBmp, out List<Blob> blobList)
        {
            if (history.Any())
            {
                byte[,,] gridData = this.grid.Data;

                for (int y = 0; y < height; y++)
                    for (int x = 0; x < width; x++)
                        gridData[y, x, 0] = this.notVisited;

                history.RemoveAt(history.Count - 1);

                // The replay passes saveHistory false so it adds no new entry; history [[a], [b,
                // c]] becomes [[a]] and only a is regrown.
                Do(history.SelectMany(p => p).ToList(), false, out resBmp, out blobList);
            }
            else
            {
                // With nothing to undo, both outputs are null.
                resBmp = null;
                blobList = null;
            }
        }

        public void Dispose()
        {
            if (src != null) src.Dispose();
            if (work != null) work.Dispose();
            if (grid != null) grid.Dispose();
            if (shadeCorrected != null) shadeCorrected.Dispose();
            src = null;
            work = null;
            grid = null;
            shadeCorrected = null;
        }
    }
}
