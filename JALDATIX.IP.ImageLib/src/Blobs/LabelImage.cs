/*
 * Turns an 8-bit indexed binary bitmap into an int label array, then scans it row by row and
 * flood-fills each region of blob pixels with a fresh label. Each flood collects the region's
 * points, centroid and axis-aligned box. TurtleBorder then walks the region's border for chain
 * code, perimeter and area, and Blob.CalculateFeatures derives moments, orientation and the
 * oriented bounding rectangle. The two constructors differ only in how blobs are filtered: by
 * Parameter's eccentricity and circularity ranges, or by pixel count, side ratio and share of the
 * largest blob. DrawBlobs and CutBlobByBoundingBox read labelImage and Blobs afterwards, so they
 * work on bitmaps of the same size.
 */
using JALDATIX.IP.ImageLib.Drawing;
using JALDATIX.IP.ImageLib.Enums;
using JALDATIX.IP.ImageLib.InternalUtils;
using JALDATIX.IP.ImageLib.Packs;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;

namespace JALDATIX.IP.ImageLib.Blobs
{
  public class LabelImage
  {
    /// <summary>
    /// Bitmap size taken in the constructor; DetectBlobs loops over it and DrawBlobs and
    /// DrawBoundaries check or clamp against it.
    /// </summary>
    int width, height;
    /// <summary>
    /// Indexed [x, y]. Pixels start as blobLabel or backLabel; after detection every former
    /// blobLabel pixel holds the label of the flood that reached it, whether or not that blob
    /// passed the filters.
    /// </summary>
    public int[,] labelImage;
    /// <summary>
    /// Kept so DrawBoundaries can find background pixels that touch a blob.
    /// </summary>
    int backLabel;

    /// <summary>
    /// Next label to hand out; the constructors start it at Math.Max(blobLabel, backLabel) + 1, so
    /// with blobLabel 1 and backLabel 0 the first region gets 2, the next 3.
    /// </summary>
    int nextLabel;

    /// <summary>
    /// Blobs that passed the filters, in the row-major order of their first pixel; DrawBlobs passes
    /// each one's index to fillColors.
    /// </summary>
    public List<Blob> Blobs { get; set; }

    /// <summary>
    /// Generates next label in sequenz beginning with startvalue set in the constructor.
    /// </summary>
    /// <returns></returns>
    int getNextLabel()
    {
      // Post-increment returns the current value and then advances, so each call yields a label
      // not handed out before.
      return this.nextLabel++;
    }

    /// <summary>
    /// Keeps blobs whose eccentricity and circularity fall in the ranges enabled in parameter.
    /// </summary>
    public LabelImage(Bitmap bmp, byte blobColor, int blobLabel, byte backColor, int backLabel, Parameter parameter)
    {
      // Only 8-bit indexed images are read: one byte per pixel, compared with blobColor and
      // backColor.
      if (bmp.PixelFormat != PixelFormat.Format8bppIndexed)
        throw new ArgumentException(String.Format("PixelFormat is {0}. Only PixelFormat Format8bppIndexed allowed in LabelImage", bmp.PixelFormat));

      this.backLabel = backLabel;

      width = bmp.Width;
      height = bmp.Height;

      this.nextLabel = Math.Max(blobLabel, backLabel) + 1;

      // The label array must exist before DetectBlobs, which floods it in place.
      labelImage = CreateLabelImageFromBinaryMap(bmp, blobColor, blobLabel, backColor, backLabel);

      this.Blobs = new List<Blob>();
      this.DetectBlobs(blobLabel, parameter, this.Blobs);
    }

    /// <summary>
    /// Keeps blobs by pixel count, oriented side ratio and share of the largest accepted blob
    /// instead of by Parameter.
    /// </summary>
    public LabelImage(Bitmap bmp,
        byte blobColor, int blobLabel,
        byte backColor, int backLabel,
        int minBlobSize, int maxBlobSize, double maxsideToMinsideRatio, double minPercOfMaxBlobSize)
    {
      if (bmp.PixelFormat != PixelFormat.Format8bppIndexed)
        throw new ArgumentException(String.Format("PixelFormat is {0}. Only PixelFormat Format8bppIndexed allowed in LabelImage", bmp.PixelFormat));

      this.backLabel = backLabel;

      width = bmp.Width;
      height = bmp.Height;

      this.nextLabel = Math.Max(blobLabel, backLabel) + 1;

      labelImage = CreateLabelImageFromBinaryMap(bmp, blobColor, blobLabel, backColor, backLabel);

      this.Blobs = new List<Blob>();
      // DetectBlobs takes minPercOfMaxBlobSize before maxsideToMinsideRatio, the reverse of this
      // constructor's parameter order.
      this.DetectBlobs(blobLabel, minBlobSize, maxBlobSize, minPercOfMaxBlobSize, maxsideToMinsideRatio,this.Blobs);
    }

    /// <summary>
    /// Int-array holds numbers gained from binary image bmp. All pixels with color backColor
    /// 'll be labeled with backLabel and all pixels with color blobColor 'll
    /// be labeled with blobLabel.
    /// Only images of type format8bppIndexed allowed.
    /// </summary>
    /// <param name="bmp"></param>
    /// <param name="blobColor"></param>
    /// <param name="backColor"></param>
    /// <returns></returns>
    unsafe int[,] CreateLabelImageFromBinaryMap(Bitmap bmp, byte blobColor, int blobLabel, byte backColor, int backLabel)
    {
      // Locked read-only for the scan; the finally block unlocks even when a non-binary pixel
      // throws.
      BitmapData bmpData = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height), ImageLockMode.ReadOnly, bmp.PixelFormat);
      int width = bmp.Width;
      int height = bmp.Height;
      // Rows may be padded, so a row's start is y * stride rather than y * width * step.
      int stride = bmpData.Stride;
      int step = ImageScheme.PixelformatToStep(bmp.PixelFormat);
      byte* iP = (byte*)(void*)bmpData.Scan0;

      int[,] labelImage = new int[width, height]; //(!)Column-Major-Order

      try
      {
        for (int y = 0; y < height; y++)
        {
          for (int x = 0; x < width; x++)
          {
            // Byte offset of the pixel: with stride 12, step 1, x 3 and y 2 it is 2 * 12 + 3 * 1 =
            // 27.
            int ii8bpp = y * stride + x * step;
            byte pixelColor = iP[ii8bpp];
            // backColor is tested first, so if blobColor equals backColor every pixel becomes
            // background and no blob is found.
            if (pixelColor == backColor)
            {
              labelImage[x, y] = backLabel;
            }
            else if (pixelColor == blobColor)
            {
              labelImage[x, y] = blobLabel;
            }
            else
            {
              // Any third value aborts the whole conversion; no partial array is returned.
              throw new ArgumentException("Binary-Image expected in CreateLabelImageFromBinaryMap");
            }
          }
        }
      }
      finally
      {
        bmp.UnlockBits(bmpData);
      }

      return labelImage;
    }

    /// <summary>
    /// Each region is reached at its first pixel in row-major order, flooded and measured, then
    /// kept or dropped.
    /// </summary>
    void DetectBlobs(int blobLabel, Parameter parameter, List<Blob> blobList)
    {
      for (int y = 0; y < this.height; y++)
      {
        for (int x = 0; x < this.width; x++)
        {
          // Flooding overwrites the region with a new label, so later pixels of that region no
          // longer match and each region is flooded once.
          if (this.labelImage[x, y] == blobLabel)
          {
            // The label is used up even when the blob is rejected below; its pixels keep it, so
            // labels in Blobs can have gaps.
            Blob blob = CreateBlob_FloodSingleLabel(x, y, getNextLabel(), true);
            // Both ranges are inclusive: a value equal to the min or the max is kept.
            if (parameter.EccentricityCheck)
              if (parameter.EccentricityMin > blob.eccentricity || blob.eccentricity > parameter.EccentricityMax)
                continue;

            if (parameter.CircularityCheck)
              if (parameter.CircularityMin > blob.Circularity || blob.Circularity > parameter.CircularityMax)
                continue;
            blobList.Add(blob);
            // Each accepted blob's measures are written to the console.
            Console.WriteLine("\npixelCount {0}", blob.PixelCount);
            Console.WriteLine("Area {0}", blob.Area);
            Console.WriteLine("Circularity {0}", blob.Circularity);
            Console.WriteLine("Perimeter {0}", blob.Perimeter);
          }
        }
      }
    }

    /// <summary>
    /// Same scan as the Parameter overload, followed by an optional second pass measured against
    /// the largest accepted blob.
    /// </summary>
    void DetectBlobs(int blobLabel, int minBlobSize, int maxBlobSize, double minPercOfMaxBlobSize, double maxsideToMinsideRatio, List<Blob> blobList)
    {
      for (int y = 0; y < this.height; y++)
      {
        for (int x = 0; x < this.width; x++)
        {
          if (this.labelImage[x, y] == blobLabel)
          {
            Blob blob = CreateBlob_FloodSingleLabel(x, y, getNextLabel(), true);
            // Long and short side of the oriented bounding rectangle set by CalculateFeatures.
            double sideLeng1 = Math.Max(blob.BoundingRectWidth, blob.BoundingRectHeight);
            double sideLeng2 = Math.Min(blob.BoundingRectWidth, blob.BoundingRectHeight);
            // A ratio of 0 turns the check off. With sides 30 and 10 and a ratio of 2.5, 30 <= 25
            // fails and the blob is dropped.
            bool sizeRatio = maxsideToMinsideRatio == 0 || sideLeng1 <= maxsideToMinsideRatio * sideLeng2;
            // Both pixel-count bounds are inclusive.
            if ((minBlobSize <= blob.PixelCount && blob.PixelCount <= maxBlobSize) && sizeRatio)
            {
              blobList.Add(blob);
              Console.WriteLine("\npixelCount {0}", blob.PixelCount);
              Console.WriteLine("Area {0}", blob.Area);
              Console.WriteLine("Circularity {0}", blob.Circularity);
              Console.WriteLine("Perimeter {0}", blob.Perimeter);
            }
          }
        }
      }
      // Runs only once all blobs are collected, since the threshold depends on the largest. With a
      // largest blob of 999 pixels and 0.15, 0.15 * 999 = 149.85 truncates to 149, so blobs of 148
      // pixels or fewer are removed.
      if (blobList.Count > 0 && minPercOfMaxBlobSize > 0)
      {
        // an deren maximalen blob-größe messen
        int maxSize = blobList.Max(b => b.PixelCount);
        blobList.RemoveAll(b => b.PixelCount < (int)(minPercOfMaxBlobSize * maxSize));
      }
    }

    // flood-Algorithmus with stack (avoiding StackOverflow by Recursion - now in one Method
    // (faster - because of minimal allocation of memory)
    private Blob CreateBlob_FloodSingleLabel(int x, int y, int newLabel, bool include8Neighbourhood)
    {
      // Sizes come from the array itself: the first rank is x, the second is y.
      int width = labelImage.GetLength(0);   //width (size of first rank of array name)
      int height = labelImage.GetLength(1);  //height (size of second rank of array name) //!!!! (Columnt-Major-Layout)

      // The box starts at the seed pixel and grows as popped pixels fall outside it.
      int axisAlignedBoundingBoxLeft = x;
      int axisAlignedBoundingBoxRight = x;
      int axisAlignedBoundingBoxUp = y;
      int axisAlignedBoundingBoxDown = y;
      long sum_X = 0;
      long sum_Y = 0;
      // Value that marks pixels of this region not yet flooded; both callers seed on blobLabel
      // pixels.
      int startValue = labelImage[x, y];
      int pixelCount = 0;

      Point startPoint = new Point(x, y); //xy
      // Pixels are relabelled when pushed, not when popped, so each one fails the startValue test
      // afterwards and is pushed and added to pointList only once.
      labelImage[x, y] = newLabel;

      // An explicit stack replaces recursion, so a large region cannot overflow the call stack.
      Stack<Point> stack = new Stack<Point>();
      stack.Push(startPoint);

      List<Point> pointList = new List<Point>();
      pointList.Add(startPoint);

      while (stack.Count > 0)
      {
        Point p = stack.Pop();
        int xp = p.X;
        int yp = p.Y;

        // Sums and count are updated on pop; every pushed pixel is popped once, so pixelCount
        // equals pointList.Count.
        sum_X += xp;
        sum_Y += yp;
        pixelCount++;

        // else-if suffices because left <= right always holds, so one x cannot extend both sides.
        if (xp < axisAlignedBoundingBoxLeft)
          axisAlignedBoundingBoxLeft = xp;
        else if (xp > axisAlignedBoundingBoxRight)
          axisAlignedBoundingBoxRight = xp;

        if (yp < axisAlignedBoundingBoxUp)
          axisAlignedBoundingBoxUp = yp;
        else if (yp > axisAlignedBoundingBoxDown)
          axisAlignedBoundingBoxDown = yp;

        //first look for the four neighbours
        if (xp + 1 < width && labelImage[xp + 1, yp] == startValue)
        {
          labelImage[xp + 1, yp] = newLabel;
          stack.Push(new Point(xp + 1, yp));
          pointList.Add(stack.Peek());
        }

        if (xp - 1 >= 0 && labelImage[xp - 1, yp] == startValue)
        {
          labelImage[xp - 1, yp] = newLabel;
          stack.Push(new Point(xp - 1, yp));
          pointList.Add(stack.Peek());
        }

        if (yp + 1 < height && labelImage[xp, yp + 1] == startValue)
        {
          labelImage[xp, yp + 1] = newLabel;
          stack.Push(new Point(xp, yp + 1));
          pointList.Add(stack.Peek());
        }

        if (yp - 1 >= 0 && labelImage[xp, yp - 1] == startValue)
        {
          labelImage[xp, yp - 1] = newLabel;
          stack.Push(new Point(xp, yp - 1));
          pointList.Add(stack.Peek());
        }

        // Diagonal neighbours join only when include8Neighbourhood is set; both callers pass true,
        // so regions are 8-connected.
        if (include8Neighbourhood)
        {
          if (xp + 1 < width && yp + 1 < height && labelImage[xp + 1, yp + 1] == startValue)
          {
            labelImage[xp + 1, yp + 1] = newLabel;
            stack.Push(new Point(xp + 1, yp + 1));
            pointList.Add(stack.Peek());
          }

          if (xp + 1 < width && yp - 1 >= 0 && labelImage[xp + 1, yp - 1] == startValue)
          {
            labelImage[xp + 1, yp - 1] = newLabel;
            stack.Push(new Point(xp + 1, yp - 1));
            pointList.Add(stack.Peek());
          }

          if (xp - 1 >= 0 && yp - 1 >= 0 && labelImage[xp - 1, yp - 1] == startValue)
          {
            labelImage[xp - 1, yp - 1] = newLabel;
            stack.Push(new Point(xp - 1, yp - 1));
            pointList.Add(stack.Peek());
          }

          if (xp - 1 >= 0 && yp + 1 < height && labelImage[xp - 1, yp + 1] == startValue)
          {
            labelImage[xp - 1, yp + 1] = newLabel;
            stack.Push(new Point(xp - 1, yp + 1));
            pointList.Add(stack.Peek());
          }
        }
      }

      //Turtle-Border-Algorithm, traces the boundary and yields chain-code, perimeter and area
      List<int> ChainCode; double Perimeter, Area;
      // Runs after the flood, so the walk follows newLabel. The seed, the region's first pixel in
      // row-major order, is the walk's start; 9 is the perimeter sampling interval.
      TurtleBorder.DoMarch(labelImage, startPoint, newLabel, 9, out ChainCode, out Perimeter, out Area);

      //calculate Middle Point on long and Datatype and cast it to int because of round-problem
      Point MidPoint = new Point((int)(sum_X / pixelCount), (int)(sum_Y / pixelCount));

      // Box width and height are right - left and down - up, so a single-pixel blob has a 0 by 0
      // box.
      Blob newBlob = new Blob()
      {
        BlobPoints = pointList,
        AxisAlignedBoundingBox = new Rectangle(axisAlignedBoundingBoxLeft, axisAlignedBoundingBoxUp,
                                 axisAlignedBoundingBoxRight - axisAlignedBoundingBoxLeft,
                                 axisAlignedBoundingBoxDown - axisAlignedBoundingBoxUp),
        PixelCount = pixelCount,
        Label = newLabel,
        BoundaryStartPoint = startPoint,
        MidPoint = MidPoint,
        ChainCode = ChainCode,
        Area = Area,
        Perimeter = Perimeter
      };

      // CalculateFeatures reads BlobPoints, MidPoint, PixelCount, Area and Perimeter, so it must
      // run after the initializer sets them.
      newBlob.CalculateFeatures();

      return newBlob;
    }

    /// <summary>
    /// Draws onto bmp in place: fills and pixel boundaries first through locked memory, then box
    /// outlines through GDI+.
    /// </summary>
    public unsafe void DrawBlobs(Bitmap bmp, FilterWorkPlace filterWorkPlace, DrawSettings drawSet)
    {
      // labelImage is indexed by bitmap coordinates, so the sizes must match.
      if (this.width != bmp.Width || this.height != bmp.Height)
        throw new ArgumentException("Width/Height doesn't match");

      // Locked ReadWrite because pixels are written through iP; the pixel format must have at
      // least 3 bytes per pixel when the brute-force boundary is drawn.
      BitmapData bmpData = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height), ImageLockMode.ReadWrite, bmp.PixelFormat);
      int stride = bmpData.Stride;
      int step = ImageScheme.PixelformatToStep(bmp.PixelFormat);
      byte* iP = (byte*)(void*)bmpData.Scan0;

      // Pixel writes for fills and chain-code boundaries go through this helper on the locked
      // buffer.
      SimpleDrawing drawing = new SimpleDrawing(iP, stride, step);

      if (drawSet.fillBlobs)
      {
        for (int i = 0; i < Blobs.Count; i++)
        {
          Blob blob = Blobs[i];

          Color c = blob.FillColor;
          if (drawSet.fillColors != null)
          {
            // fillColors receives the blob index and total count and overrides the blob's own
            // FillColor.
            c = drawSet.fillColors(i, this.Blobs.Count);
          }

          drawing.DrawPointListInColor(blob.BlobPoints, c);
        }
      }

      // Boundary pixels are rebuilt by replaying each blob's chain code from its start point.
      if (drawSet.drawBoundaryChainCode)
        foreach (Blob blob in this.Blobs)
          drawing.DrawPointListInColor(TurtleBorder.ExtractPointListByChainCode(blob.BoundaryStartPoint, blob.ChainCode), drawSet.boundaryChainCodeColor);

      if (drawSet.drawBoundaryBruteForce)
        this.DrawBoundaries(iP, stride, step, drawSet.boundaryBruteForceColor);

      // Direct pixel access ends here, before GDI+ draws on the bitmap.
      bmp.UnlockBits(bmpData);

      Graphics g = Graphics.FromImage(bmp);

      if (drawSet.drawAxesAlignedBoundingBoxes)
        foreach (Blob blob in this.Blobs)
          g.DrawRectangle(new Pen(drawSet.aabColor, 1), blob.AxisAlignedBoundingBox);

      if (drawSet.drawMinBoundingBoxes)
        foreach (Blob blob in this.Blobs)
          g.DrawPolygon(new Pen(drawSet.minBoundingBoxesColor, 2), blob.BoundingRectangle);
    }

    /// <summary>
    /// Returns a bitmap of the blob's box, both edges included, holding only this blob's pixels;
    /// every other pixel, including other blobs inside the box, is set to 255. bmp is read at the
    /// same coordinates as labelImage.
    /// </summary>
    public unsafe Bitmap CutBlobByBoundingBox(Bitmap bmp, Blob blob)
    {
      BitmapData bmpData = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height), ImageLockMode.ReadOnly, bmp.PixelFormat);

      // Box width is right - left, so a box from x 10 to 14 has Width 4 and needs 5 columns.
      Bitmap bmpCut = new Bitmap(blob.AxisAlignedBoundingBox.Width + 1, blob.AxisAlignedBoundingBox.Height + 1, bmp.PixelFormat);
      BitmapData bmpCutData = bmpCut.LockBits(new Rectangle(0, 0, bmpCut.Width, bmpCut.Height), ImageLockMode.WriteOnly, bmpCut.PixelFormat);

      int left = blob.AxisAlignedBoundingBox.X;
      int right = blob.AxisAlignedBoundingBox.X + blob.AxisAlignedBoundingBox.Width;
      int up = blob.AxisAlignedBoundingBox.Y;
      int down = blob.AxisAlignedBoundingBox.Y + blob.AxisAlignedBoundingBox.Height;

      int stride = bmpData.Stride;
      int strideCut = bmpCutData.Stride;
      int step = ImageScheme.PixelformatToStep(bmp.PixelFormat);

      byte* iP = (byte*)(void*)bmpData.Scan0;
      byte* iPCut = (byte*)(void*)bmpCutData.Scan0;

      for (int x = left; x <= right; x++)
      {
        for (int y = up; y <= down; y++)
        {
          // With a box at left 10 and up 5, source pixel (12, 7) lands at (2, 2) in the cut.
          int index8bppCut = (y - up) * strideCut + (x - left) * step;
          int index8bpp = y * stride + x * step;

          if (this.labelImage[x, y] == blob.Label)
          {
            iPCut[index8bppCut] = iP[index8bpp];

            // Multi-byte formats copy three bytes per pixel; one-byte formats copy one.
            if (step != 1)
            {
              iPCut[index8bppCut + 1] = iP[index8bpp + 1];
              iPCut[index8bppCut + 2] = iP[index8bpp + 2];
            }
          }
          else
          {
            iPCut[index8bppCut] = 255;

            if (step != 1)
            {
              iPCut[index8bppCut + 1] = 255;
              iPCut[index8bppCut + 2] = 255;
            }
          }
        }
      }

      bmpCut.UnlockBits(bmpCutData);
      bmp.UnlockBits(bmpData);

      return bmpCut;
    }

    /// <summary>
    /// Colours each background pixel in a blob's box widened by one that has itself or an
    /// 8-neighbour carrying the blob's label, giving a one-pixel ring just outside the blob.
    /// </summary>
    unsafe void DrawBoundaries(byte* iP, int stride, int step, Color color)
    {
      foreach (Blob blob in this.Blobs)
      {
        int left = blob.AxisAlignedBoundingBox.X;
        int right = blob.AxisAlignedBoundingBox.X + blob.AxisAlignedBoundingBox.Width;
        int up = blob.AxisAlignedBoundingBox.Y;
        int down = blob.AxisAlignedBoundingBox.Y + blob.AxisAlignedBoundingBox.Height;
        int label = blob.Label;

        // Radius of the neighbourhood test and of the box widening.
        int boundaryShifting = 1;
        // Clamped so the widened box stays inside the image.
        int xFrom = Math.Max(left - boundaryShifting, 0);
        int xTo = Math.Min(right + boundaryShifting, this.width - 1);
        int yFrom = Math.Max(up - boundaryShifting, 0);
        int yTo = Math.Min(down + boundaryShifting, this.height - 1);

        for (int x = xFrom; x <= xTo; x++)
        {
          for (int y = yFrom; y <= yTo; y++)
          {
            // Only backLabel pixels are coloured, so pixels of rejected regions next to the blob
            // stay untouched.
            if (this.labelImage[x, y] == this.backLabel)
            {
              bool found = false;
              // found ends both loops at the first labelled neighbour, so each pixel is written at
              // most once per blob.
              for (int x2 = x - boundaryShifting; x2 <= x + boundaryShifting && !found; x2++)
              {
                for (int y2 = y - boundaryShifting; y2 <= y + boundaryShifting && !found; y2++)
                {
                  if (x2 >= 0 && x2 < width && y2 >= 0 && y2 < height && this.labelImage[x2, y2] == label)
                  {
                    // Writes three bytes in B, G, R order, as GDI+ stores 24- and 32-bit pixels,
                    // so step must be at least 3.
                    int index = y * stride + x * step;

                    iP[index] = color.B;
                    iP[index + 1] = color.G;
                    iP[index + 2] = color.R;

                    found = true;
                  }
                }
              }
            }
          }
        }
      }
    }
  }
}
