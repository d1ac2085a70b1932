/*
 * Bundles a source image path with the capture containers it could be copied to, for a
 * copy-selection dialog, and has a settable slot for the chosen container.
 */
using CALLAREL.Standard.ViewModels.Container;
using System.Collections.Generic;

namespace CALLAREL.Standard.ViewModels;
public class VisiofaceCaptureCopySelectionDialogVMParameters
{
    public string SourceImagePath { get; set; }
    public IEnumerable<VisiofaceCaptureContainer> Destinations { get; set; }
    /// <summary>
    /// The constructor does not set this, so it stays null until something assigns it.
    /// </summary>
    public VisiofaceCaptureContainer SelectedCaptureContainer { get; set; }

    public VisiofaceCaptureCopySelectionDialogVMParameters(string sourceImagePath, IEnumerable<VisiofaceCaptureContainer> destinations)
    {
        SourceImagePath = sourceImagePath;
        Destinations = destinations;
    }
}
