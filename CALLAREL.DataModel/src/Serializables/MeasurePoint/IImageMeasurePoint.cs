/*
 * Measure point that carries image sets. Each can be given either as a prepared ImageSet object or
 * as raw and result bitmaps with a directory string.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace CALLAREL.DataModel.Serializables.MeasurePoint
{
    public interface IImageMeasurePoint : IMeasurePoint
    {
        List<ImageSet> ImageSets { get; }

        void AppendImageSet(ImageSet imageSet);
        void SetImageSet(ImageSet imageSet);

        void AppendImages(Bitmap rawImage, Bitmap resultImage, String directory);

        void SetImages(Bitmap rawImage, Bitmap resultImage, String directory);
    }
}
