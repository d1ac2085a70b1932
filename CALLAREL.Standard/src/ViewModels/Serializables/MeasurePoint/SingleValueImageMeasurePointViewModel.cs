/*
 * Wraps a single-value measure point that also holds image sets, so a view can bind to the sets,
 * the selected set and that set's remark. Each append and set method first calls the matching
 * method on MeasurePoint, then raises change notices for both ImageSets and ImageSetCollection,
 * and then moves SelectedImageSet to the affected set. The selection lives only in this view
 * model, not in the measure point. A generic subclass exposes MeasurePoint typed as a narrower
 * measure point class.
 */
using JALDATIX.Standard.Commands;
using CALLAREL.DataModel.Serializables;
using CALLAREL.DataModel.Serializables.MeasurePoint;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace CALLAREL.Standard.ViewModels.Serializables.MeasurePoint
{
    public class SingleValueImageMeasurePointViewModel : SingleValueMeasurePointViewModel<SingleValueImageMeasurePoint>, IImageMeasurePointViewModel
    {

        #region Image
        IImageMeasurePoint IMeasurePointViewModel<IImageMeasurePoint>.MeasurePoint => MeasurePoint;
        public List<ImageSet> ImageSets => MeasurePoint.ImageSets;
        /// <summary>
        /// Each read builds a new ObservableCollection that copies the current list, so edits to it
        /// never reach the measure point, and callers must be told of changes to both properties.
        /// </summary>
        public ObservableCollection<ImageSet> ImageSetCollection => new ObservableCollection<ImageSet>(ImageSets);
        ImageSet? selectedImageSetValue;
        public ImageSet? SelectedImageSet
        {
            get => selectedImageSetValue; 
            set => SetPropertyWhenChanged(ref selectedImageSetValue, value, StringResources.StringEntry816());
        }
        public string? SelectedImageSetRemark
        {
            // Yields null when nothing is selected, so a bound remark field shows empty.
            get => SelectedImageSet == null ? null : SelectedImageSet.Remark;
            set
            {
                // With no selected set the written remark is dropped and no notice is raised.
                if (SelectedImageSet != null)
                {
                    SelectedImageSet.Remark = value;
                    RaisePropertyChanged(StringResources.StringEntry817());
                }
            }
        }
        public SingleValueImageMeasurePointViewModel(SingleValueImageMeasurePoint measurePoint) : base(measurePoint) { 
            // Starts with the first stored set selected; a null or empty list leaves the selection
            // null.
            if(ImageSets!=null&&ImageSets.Count>0)
                SelectedImageSet = ImageSets.FirstOrDefault();
        }
        public void AppendImageSet(ImageSet imageSet)
        {
            MeasurePoint.AppendImageSet(imageSet);
            RaisePropertyChanged(() => ImageSets);
            RaisePropertyChanged(() => ImageSetCollection);
            SelectedImageSet = imageSet;
        }
        public void SetImageSet(ImageSet imageSet)
        {
            MeasurePoint.SetImageSet(imageSet);
            RaisePropertyChanged(() => ImageSets);
            RaisePropertyChanged(() => ImageSetCollection);
            // The given set is selected directly, so the selection is the caller's instance.
            SelectedImageSet = imageSet;
        }
        public void AppendImages(Bitmap rawImage, Bitmap?resultImage, string directory) 
        {
            // The image set is built inside the measure point and not handed back, so the
            // selection below takes whatever set is last in the list after the call.
            MeasurePoint.AppendImages(rawImage, resultImage, directory);
            RaisePropertyChanged(() => ImageSets);
            RaisePropertyChanged(() => ImageSetCollection);
            SelectedImageSet = ImageSets.LastOrDefault();
        }
        public void SetImages(Bitmap rawImage, Bitmap? resultImage, string directory)
        {
            MeasurePoint.SetImages(rawImage, resultImage, directory);
            RaisePropertyChanged(() => ImageSets);
            RaisePropertyChanged(() => ImageSetCollection);
            // Relies on the last list entry after the call being the set just written; if the list
            // is empty the selection becomes null.
            SelectedImageSet = ImageSets.LastOrDefault();
        }
        public void AppendImageSetAndValue(ImageSet imageSet, double value)
        {
            MeasurePoint.AppendImageSetAndValue(imageSet, value);
            RaisePropertyChanged(() => ImageSets);
            RaisePropertyChanged(() => ImageSetCollection);
            SelectedImageSet = imageSet;
        }
        public void SetImageSetAndValue(ImageSet imageSet, double value)
        {
            MeasurePoint.SetImageSetAndValue(imageSet, value);
            RaisePropertyChanged(() => ImageSets);
            RaisePropertyChanged(() => ImageSetCollection);
            SelectedImageSet = imageSet;
        }
        public void AppendImagesAndValue(Bitmap rawImage, Bitmap? resultImage, string directory, double value)
        {
            MeasurePoint.AppendImagesAndValue(rawImage, resultImage, directory, value);
            RaisePropertyChanged(() => ImageSets);
            RaisePropertyChanged(() => ImageSetCollection);
            SelectedImageSet = ImageSets.LastOrDefault();
        }
        public void SetImagesAndValue(Bitmap rawImage, Bitmap? resultImage, string directory, double value)
        {
            MeasurePoint.SetImagesAndValue(rawImage, resultImage, directory, value);
            RaisePropertyChanged(() => ImageSets);
            RaisePropertyChanged(() => ImageSetCollection);
            SelectedImageSet = ImageSets.LastOrDefault();
        }
        protected override void ValuesCleared()
        {
            // The selection is cleared before the notices, so no view reading the new list still
            // shows a removed set as selected.
            SelectedImageSet = null;
            RaisePropertyChanged(() => ImageSets);
            RaisePropertyChanged(() => ImageSetCollection);
        }
        public override void DeleteLastValue()
        {
            // The measure point decides which image set, if any, goes with the deleted value; this
            // method only re-reads the list afterwards.
            MeasurePoint.DeleteLastValue();
            RaisePropertyChanged(() => ImageSets);
            RaisePropertyChanged(() => ImageSetCollection);
            // The current selection is kept if it is still in the list. Otherwise it moves to the
            // last set, and with no sets left it is cleared.
            if (!ImageSets.Contains(SelectedImageSet))
            {
                // A null selection also counts as missing, so with three sets left and nothing
                // selected, the third set becomes selected.
                var lastImageSet = ImageSets.LastOrDefault();
                if (lastImageSet != null)
                {
                    SelectedImageSet = lastImageSet;
                }
                else
                {
                    SelectedImageSet = null;
                }
            }
        }

        /// <summary>
        /// Each read creates a new command object around RunShow3DVisualization.
        /// </summary>
        public ICommand Show3DVisualizationCommand => new CKCommand(RunShow3DVisualization);

        private async void RunShow3DVisualization()
        {
        }


        #endregion
    }

    public class SingleValueImageMeasurePointViewModel<TMeasurePoint> : SingleValueImageMeasurePointViewModel
        where TMeasurePoint : SingleValueImageMeasurePoint
    {
        /// <summary>
        /// Because of the as cast, this yields null instead of throwing if the stored point is not
        /// a TMeasurePoint; the constructor only accepts a TMeasurePoint.
        /// </summary>
        public new TMeasurePoint MeasurePoint => base.MeasurePoint as TMeasurePoint;
        public SingleValueImageMeasurePointViewModel(TMeasurePoint measurePoint) : base(measurePoint) { }
    }
}
