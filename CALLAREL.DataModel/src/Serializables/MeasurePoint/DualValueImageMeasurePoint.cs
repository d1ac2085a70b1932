using JALDATIX.IP.Extensions;
using CALLAREL.DataModel.Definitions.Enums;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;

namespace CALLAREL.DataModel.Serializables.MeasurePoint
{
    /// <summary>
    /// Dual value measure point that also keeps the raw and result images of each measurement.
    /// </summary>
    [Serializable]
    public class DualValueImageMeasurePoint : DualValueMeasurePoint, IImageMeasurePoint
    {
        #region PROPERTIES

        /// <summary>
        /// Set of images: raw and result image.
        /// </summary>
        public List<ImageSet> ImageSets { get; internal set; }

        #endregion PROPERTIES

        #region CONSTRUCTORS

        public DualValueImageMeasurePoint(SkinAnalysisType skinAnalysisType, Serializables.MeasurementInterpretation.MeasurementInterpretationRange interpretationRange,
            Serializables.MeasurementInterpretation.MeasurementInterpretationRange secondInterpretationRange, PhysicalMeasurePoint physicalMeasurePoint,
            PhysicalMeasurePoint? visualMeasurePoint = null, Boolean isMeasurementValuesHidden = false)
            : base(skinAnalysisType, interpretationRange, secondInterpretationRange, physicalMeasurePoint, visualMeasurePoint, isMeasurementValuesHidden)
        {
            ImageSets = new List<ImageSet>();
        }

        #endregion CONSTRUCTORS

        #region PUBLIC METHODS

        /// <summary>
        /// Appends new image set to list of images.
        /// </summary>
        /// <param name="imageSet">New image set.</param>
        public void AppendImageSet(ImageSet imageSet)
        {
            ImageSets.Add(imageSet);
        }

        /// <summary>
        /// Sets image set removing all images before.
        /// </summary>
        /// <param name="imageSet">New image set.</param>
        public void SetImageSet(ImageSet imageSet)
        {
            // The previous sets are disposed before they are cleared, so their resources are
            // released rather than left to the collector.
            foreach(var set in ImageSets)
            {
                set.Dispose();
            }

            ImageSets.Clear();
            ImageSets.Add(imageSet);
        }

        /// <summary>
        /// Saves all images to given directory and appends new image set.
        /// </summary>
        /// <param name="rawImage">Raw image.</param>
        /// <param name="resultImage">Result image</param>
        /// <param name="directory">Directory where images should be saved.</param>
        public void AppendImages(Bitmap rawImage, Bitmap resultImage, string directory)
        {
            // Both images are saved before the set is created, so an error while saving the result
            // image leaves the raw file on disk and no set added.
            var rawPath = rawImage.SaveCompressed(90, directory, null, "raw");
            var resultPath = resultImage.SaveCompressed(90, directory, null, "result");

            var imageSet = new ImageSet(rawPath, resultPath);
            AppendImageSet(imageSet);
        }

        /// <summary>
        /// Saves all images to given directory and sets image set after removing all images before.
        /// </summary>
        /// <param name="rawImage">Raw image.</param>
        /// <param name="resultImage">Result image</param>
        /// <param name="directory">Directory where images should be saved.</param>
        public void SetImages(Bitmap rawImage, Bitmap resultImage, string directory)
        {
            var rawPath = rawImage.SaveCompressed(90, directory, null, "raw");
            var resultPath = resultImage.SaveCompressed(90, directory, null, "result");

            var imageSet = new ImageSet(rawPath, resultPath);
            SetImageSet(imageSet);
        }

        /// <summary>
        /// Appends new image set with given value.
        /// </summary>
        /// <param name="imageSet">New image set.</param>
        /// <param name="firstValue">New defining value.</param>
        /// <param name="secondValue">New second defining value.</param>
        public void AppendImageSetAndValue(ImageSet imageSet, Double firstValue, Double secondValue)
        {
            // The image set and the value are appended together so that images stay matched one to
            // one with the dual values.
            AppendImageSet(imageSet);
            AppendValue(firstValue, secondValue);
        }

        /// <summary>
        /// Sets image set and value removing all previous images and values
        /// </summary>
        /// <param name="imageSet">New image set.</param>
        /// <param name="firstValue">New defining value.</param>
        /// <param name="secondValue">New second defining value.</param>
        public void SetImageSetAndValue(ImageSet imageSet, double firstValue, Double secondValue)
        {
            SetImageSet(imageSet);
            SetValue(firstValue, secondValue);
        }

        /// <summary>
        /// Saves all images to given directory and appends new image set and value.
        /// </summary>
        /// <param name="rawImage">Raw image.</param>
        /// <param name="resultImage">Result image</param>
        /// <param name="directory">Directory where images should be saved.</param>
        /// <param name="firstValue">First defining value.</param>
        /// <param name="secondValue">Second defining value.</param>
        public void AppendImagesAndValue(Bitmap rawImage, Bitmap resultImage, string directory, Double firstValue, Double secondValue)
        {
            AppendImages(rawImage, resultImage, directory);
            AppendValue(firstValue, secondValue);
        }

        /// <summary>
        /// Saves all images to given directory and sets image set and value removing all previous.
        /// </summary>
        /// <param name="rawImage">Raw image.</param>
        /// <param name="resultImage">Result image</param>
        /// <param name="directory">Directory where images should be saved.</param>
        /// <param name="firstValue">First defining value.</param>
        /// <param name="secondValue">Second defining value.</param>
        public void SetImagesAndValue(Bitmap rawImage, Bitmap resultImage, string directory, Double firstValue, Double secondValue)
        {
            SetImages(rawImage, resultImage, directory);
            SetValue(firstValue, secondValue);
        }

        protected override void ValuesCleared()
        {
            // The images are disposed and cleared before the base clears the values, which then
            // raises the events with no images left.
            foreach (var image in ImageSets)
            {
                image.Dispose();
            }
            ImageSets.Clear();

            base.ValuesCleared();
        }

        public override void DeleteLastValue()
        {
            // With no sets, the index is -1 and this returns null, so only the values are removed.
            var lastImageSet = ImageSets.ElementAtOrDefault(ImageSets.Count - 1);
            if (lastImageSet != null)
            {
                ImageSets.Remove(lastImageSet);
                lastImageSet.Dispose();
            }

            base.DeleteLastValue();
        }

        #endregion PUBLIC METHODS
    }
}
