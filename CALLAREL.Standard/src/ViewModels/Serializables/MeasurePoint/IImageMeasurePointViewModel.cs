/*
 * Measure point view model for image analyses. It holds its image sets as a list, as an observable
 * collection for binding, and as the selected set. Its Append and Set methods each take either a
 * prepared ImageSet or a raw bitmap, a result bitmap and a directory. It also offers a command for
 * a 3D visualization.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Input;

using CALLAREL.DataModel.Serializables;
using CALLAREL.DataModel.Serializables.MeasurePoint;

namespace CALLAREL.Standard.ViewModels.Serializables.MeasurePoint
{
    public interface IImageMeasurePointViewModel : IMeasurePointViewModel<IImageMeasurePoint>
    {
        List<ImageSet> ImageSets { get; }
        ObservableCollection<ImageSet> ImageSetCollection { get; }
        ImageSet SelectedImageSet { get; set; }

        void AppendImageSet(ImageSet imageSet);
        void SetImageSet(ImageSet imageSet);

        void AppendImages(Bitmap rawImage, Bitmap resultImage, string directory);
        void SetImages(Bitmap rawImage, Bitmap resultImage, string directory);

        ICommand Show3DVisualizationCommand { get; }
    }
}
