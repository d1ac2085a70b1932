/*
 * Wraps the layout settings view model passed to a layout preview dialog and exposes it through a
 * settable property after construction.
 */
using CALLAREL.Standard.ViewModels.Serializables.Settings;
using System.Collections.Concurrent;

namespace CALLAREL.Standard.ViewModels
{
    public class LayoutPreviewDialogVMParameters
    {
        public LayoutSettingsViewModel LayoutSettings { get; set; }

        public LayoutPreviewDialogVMParameters(LayoutSettingsViewModel layoutSettings)
        {
            LayoutSettings = layoutSettings;
        }
    }
}
