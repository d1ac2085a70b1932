/*
 * A view model that wraps a DualValueImageMeasurePoint and keeps a selected image set in step with
 * the measure point's image list. Each append and set method first passes its arguments on to the
 * measure point. It then raises change notifications for ImageSets and ImageSetCollection, and
 * moves the selection to the set just passed in or to the last set in the list. Clearing and
 * deleting values also adjust the selection before the base view model does its own updates. A
 * generic subclass exposes the same measure point under a narrower type.
 */
using JALDATIX.Standard.Commands;
using Drawing = System.Drawing;
using CALLAREL.DataModel.Serializables;
using CALLAREL.DataModel.Serializables.MeasurePoint;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Windows.Input;

namespace CALLAREL.Standard.ViewModels.Serializables.MeasurePoint;

public class DualValueImageMeasurePointViewModel : DualValueMeasurePointViewModel<DualValueImageMeasurePoint>, IImageMeasurePointViewModel
{
    private ImageSet selectedImageSet;
    /// <summary>
    /// Explicit interface implementation that hands out the same measure point, typed as
    /// IImageMeasurePoint.
    /// </summary>
    IImageMeasurePoint IMeasurePointViewModel<IImageMeasurePoint>.MeasurePoint => MeasurePoint;

    public List<ImageSet> ImageSets => MeasurePoint.ImageSets;

    /// <summary>
    /// Each read builds a fresh ObservableCollection copied from ImageSets, so later list changes
    /// never reach it on their own. That is why every mutating method raises a change notification
    /// for this property.
    /// </summary>
    public ObservableCollection<ImageSet> ImageSetCollection => new ObservableCollection<ImageSet>(ImageSets);

    public ImageSet SelectedImageSet
    {
        get => selectedImageSet;
        set => SetPropertyWhenChanged(ref selectedImageSet, value);
    }

    public DualValueImageMeasurePointViewModel(DualValueImageMeasurePoint measurePoint) : base(measurePoint)
    {
        // With a null or empty list the selection stays null.
        if (ImageSets != null && ImageSets.Count > 0)
        {
            // Default selection is the first image.
            SelectedImageSet = ImageSets.FirstOrDefault();
        }
    }

    public void AppendImageSet(ImageSet imageSet)
    {
        MeasurePoint.AppendImageSet(imageSet);

        RaisePropertyChanged(() => ImageSets);
        RaisePropertyChanged(() => ImageSetCollection);
        // The selection is the reference the caller passed in, not one looked up in the list.
        SelectedImageSet = imageSet;
    }

    public void SetImageSet(ImageSet imageSet)
    {
        MeasurePoint.SetImageSet(imageSet);

        RaisePropertyChanged(() => ImageSets);
        RaisePropertyChanged(() => ImageSetCollection);
        SelectedImageSet = imageSet;
    }

    public void AppendImages(Drawing.Bitmap rawImage, Drawing.Bitmap resultImage, string directory)
    {
        MeasurePoint.AppendImages(rawImage, resultImage, directory);

        RaisePropertyChanged(() => ImageSets);
        RaisePropertyChanged(() => ImageSetCollection);
        // The image set is created inside the measure point from the bitmaps, so no reference to
        // it is held here. The selection is taken as the last entry of the list, or null if the
        // list is empty.
        SelectedImageSet = ImageSets.LastOrDefault();
    }

    public void SetImages(Drawing.Bitmap rawImage, Drawing.Bitmap resultImage, string directory)
    {
        MeasurePoint.SetImages(rawImage, resultImage, directory);

        RaisePropertyChanged(() => ImageSets);
        RaisePropertyChanged(() => ImageSetCollection);
        SelectedImageSet = ImageSets.LastOrDefault();
    }

    public void AppendImageSetAndValue(ImageSet imageSet, double firstValue, double secondValue)
    {
        MeasurePoint.AppendImageSetAndValue(imageSet, firstValue, secondValue);

        RaisePropertyChanged(() => ImageSets);
        RaisePropertyChanged(() => ImageSetCollection);
        // As in AppendImageSet, the selection becomes the passed-in set once the value pair has
        // been recorded.
        SelectedImageSet = imageSet;
    }

    public void SetImageSetAndValue(ImageSet imageSet, double firstValue, double secondValue)
    {
        MeasurePoint.SetImageSetAndValue(imageSet, firstValue, secondValue);

        RaisePropertyChanged(() => ImageSets);
        RaisePropertyChanged(() => ImageSetCollection);
        SelectedImageSet = imageSet;
    }

    public void AppendImagesAndValue(Drawing.Bitmap rawImage, Drawing.Bitmap resultImage, string directory, double firstValue, double secondValue)
    {
        MeasurePoint.AppendImagesAndValue(rawImage, resultImage, directory, firstValue, secondValue);

        RaisePropertyChanged(() => ImageSets);
        RaisePropertyChanged(() => ImageSetCollection);
        // The selection becomes the last entry in the list, as in AppendImages.
        SelectedImageSet = ImageSets.LastOrDefault();
    }

    public void SetImagesAndValue(Drawing.Bitmap rawImage, Drawing.Bitmap resultImage, string directory, double firstValue, double secondValue)
    {
        MeasurePoint.SetImagesAndValue(rawImage, resultImage, directory, firstValue, secondValue);

        RaisePropertyChanged(() => ImageSets);
        RaisePropertyChanged(() => ImageSetCollection);
        SelectedImageSet = ImageSets.LastOrDefault();
    }

    protected override void ValuesCleared()
    {
        // The selection is cleared first, then both image-list bindings are refreshed, and the
        // base view model runs its own clear handling last.
        SelectedImageSet = null;

        RaisePropertyChanged(() => ImageSets);
        RaisePropertyChanged(() => ImageSetCollection);
        base.ValuesCleared();
    }

    public override void DeleteLastValue()
    {
        // Delete last item from both core lists.
        MeasurePoint.DeleteLastValue();

        // Trigger image sets update if one image sets have been deleted.
        RaisePropertyChanged(() => ImageSets);
        RaisePropertyChanged(() => ImageSetCollection);
        // The selection is kept while its set is still held; otherwise it moves to the last set,
        // and if no sets remain it is cleared.
        if (!ImageSets.Contains(SelectedImageSet))
        {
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

        // Trigger raw values updates.
        base.DeleteLastValue();
    }

    /// <summary>
    /// Each read of this property creates a new command object.
    /// </summary>
    public ICommand Show3DVisualizationCommand => new CKCommand(RunShow3DVisualization);

    private async void RunShow3DVisualization()
    {
    }
}

/// <summary>
/// Generic layer that exposes the measure point as TMeasurePoint. The constructor only accepts a
/// TMeasurePoint, so the as-cast in MeasurePoint matches what was stored.
/// </summary>
public class DualValueImageMeasurePointViewModel<TMeasurePoint> : DualValueImageMeasurePointViewModel
    where TMeasurePoint : DualValueImageMeasurePoint
{
    // Shadow of base.MeasurePoint property.
    public new TMeasurePoint MeasurePoint => base.MeasurePoint as TMeasurePoint;

    public DualValueImageMeasurePointViewModel(TMeasurePoint measurePoint) : base(measurePoint) { }
}
