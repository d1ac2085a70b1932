/*
 * Extends the single-value measure point so that each stored measurement can also carry an
 * ImageSet built from a raw and a result image. Bitmaps are saved compressed into a directory with
 * the prefixes "raw" and "result", and the returned paths are wrapped in an ImageSet. That set is
 * then either appended or swapped in for all earlier sets, and the combined methods also append or
 * set the number on the base value list. Clearing all values or deleting the last one disposes the
 * matching image sets before the base class updates its values. Nothing here checks that the image
 * and value lists have the same length; they stay aligned only while the paired methods are used.
 */
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Serializables.MeasurementInterpretation;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using JALDATIX.IP.Extensions;

namespace CALLAREL.DataModel.Serializables.MeasurePoint
{
    [Serializable]
    public class SingleValueImageMeasurePoint : SingleValueMeasurePoint, IImageMeasurePoint
    {
        #region Imageset Properties
        /// <summary>
        /// Paths to the raw images taken for the respective value.
        /// </summary>
        public List<ImageSet> ImageSets { get; internal set; }
        #endregion

        #region Constructor
        public SingleValueImageMeasurePoint(SkinAnalysisType skinAnalysisType,
            MeasurementInterpretationRange interpretationRange,
            PhysicalMeasurePoint physicalMeasurePoint,
            PhysicalMeasurePoint? visualMeasurePoint = null,
            bool isMeasurementValuesHidden = false) :
            base(skinAnalysisType, interpretationRange, physicalMeasurePoint, visualMeasurePoint, isMeasurementValuesHidden)
        {
            this.ImageSets = new List<ImageSet>();
        }
        #endregion

        #region Methods
        public void AppendImageSet(ImageSet imageSet)
        {
            this.ImageSets.Add(imageSet);
        }

        /// <summary>
        /// Disposes every existing set before clearing the list, so replaced sets release what they
        /// hold; afterwards ImageSets holds exactly one entry.
        /// </summary>
        public void SetImageSet(ImageSet imageSet)
        {
            foreach (var imageSetToClear in this.ImageSets)
            {
                imageSetToClear.Dispose();
            }
            this.ImageSets.Clear();
            this.ImageSets.Add(imageSet);
        }

        /// <summary>
        /// Saves both bitmaps, passing 90 as the first argument, then appends an ImageSet built
        /// from the two returned paths; the bitmaps are not disposed here.
        /// </summary>
        public void AppendImages(Bitmap rawImage, Bitmap resultImage, string directory)
        {
            var rawImagePath = rawImage.SaveCompressed(90, directory, prefix: "raw");
            var resultImagePath = resultImage.SaveCompressed(90, directory, prefix: "result");
            var imageSet = new ImageSet(rawImagePath, resultImagePath);
            this.AppendImageSet(imageSet);
        }

        /// <summary>
        /// Same saving steps as AppendImages, but the new set replaces and disposes all earlier
        /// sets.
        /// </summary>
        public void SetImages(Bitmap rawImage, Bitmap resultImage, string directory)
        {
            var rawImagePath = rawImage.SaveCompressed(90, directory, prefix: "raw");
            var resultImagePath = resultImage.SaveCompressed(90, directory, prefix: "result");
            var imageSet = new ImageSet(rawImagePath, resultImagePath);
            this.SetImageSet(imageSet);
        }

        public void AppendImageSetAndValue(ImageSet imageSet, double value)
        {
            this.AppendImageSet(imageSet);
            this.AppendValue(value);
        }

        /// <summary>
        /// Replaces both lists, so afterwards ImageSets and Values each hold a single entry that
        /// belong together.
        /// </summary>
        public void SetImageSetAndValue(ImageSet imageSet, double value)
        {
            this.SetImageSet(imageSet);
            this.SetValue(value);
        }

        public void AppendImagesAndValue(Bitmap rawImage, Bitmap resultImage, string directory, double value)
        {
            this.AppendImages(rawImage, resultImage, directory);
            this.AppendValue(value);
        }

        public void SetImagesAndValue(Bitmap rawImage, Bitmap resultImage, string directory, double value)
        {
            this.SetImages(rawImage, resultImage, directory);
            this.SetValue(value);
        }

        /// <summary>
        /// Image sets are disposed and removed first, then the base clears the values and
        /// recalculates, so both lists end up empty.
        /// </summary>
        protected override void ValuesCleared()
        {
            foreach (var imageSetToClear in this.ImageSets)
            {
                imageSetToClear.Dispose();
            }
            this.ImageSets.Clear();
            base.ValuesCleared();
        }

        /// <summary>
        /// ElementAtOrDefault with index Count - 1 yields null on an empty list (index -1), so
        /// nothing is removed, yet the base still runs; with three sets, the one at index 2 is
        /// removed and disposed.
        /// </summary>
        public override void DeleteLastValue()
        {
            var lastImageSet = this.ImageSets.ElementAtOrDefault(this.ImageSets.Count - 1);
            if (lastImageSet != null)
            {
                this.ImageSets.Remove(lastImageSet);
                lastImageSet.Dispose();
            }
            base.DeleteLastValue();
        }
        #endregion
    }
}
