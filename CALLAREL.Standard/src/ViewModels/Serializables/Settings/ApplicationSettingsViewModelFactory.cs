using CALLAREL.DataModel.Serializables.Settings;
using CALLAREL.DataModel.Serializables.Settings.Base;

namespace CALLAREL.Standard.ViewModels.Serializables.Settings;

/// <summary>
/// Wraps each settings section in the view model that edits it.
/// </summary>
public static class ApplicationSettingsViewModelFactory
{
    /// <summary>
    /// The view model of the section; null for a section of another type.
    /// </summary>
    public static ApplicationSettingsViewModelBase GetViewModel(ApplicationSettingsBase settings)
    {
        return settings switch
        {
            GeneralSettings general => new GeneralSettingsViewModel(general),
            ConcernSettings concern => new ConcernSettingsViewModel(concern),
            LayoutSettings layout => new LayoutSettingsViewModel(layout),
            DeviceSettings device => new DeviceSettingsViewModel(device),
            AnalysisSettings analysis => new AnalysisSettingsViewModel(analysis),
            InterpretationSettings interpretation => new InterpretationSettingsViewModel(interpretation),
            ProductSettings product => new ProductSettingsViewModel(product),
            _ => null
        };
    }

    /// <summary>
    /// One view model per section, in the order given; sections of other types are left out.
    /// </summary>
    public static List<ApplicationSettingsViewModelBase> GetViewModels(IEnumerable<ApplicationSettingsBase> settings)
    {
        return settings.Select(GetViewModel).Where(viewModel => viewModel != null).ToList();
    }
}
