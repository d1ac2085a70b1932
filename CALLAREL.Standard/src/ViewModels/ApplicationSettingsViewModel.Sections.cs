using CALLAREL.Standard.ViewModels.Serializables.Settings;

namespace CALLAREL.Standard.ViewModels;

public partial class ApplicationSettingsViewModel
{
    /// <summary>
    /// The first section of type <typeparamref name="TSection"/>; null while nothing is loaded.
    /// </summary>
    private static TSection Get<TSection>(IEnumerable<ApplicationSettingsViewModelBase> sections) where TSection : ApplicationSettingsViewModelBase
    {
        return sections?.OfType<TSection>().FirstOrDefault();
    }
}
