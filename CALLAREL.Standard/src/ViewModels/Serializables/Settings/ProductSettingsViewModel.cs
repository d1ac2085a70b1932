/*
 * Binds the product section of the application settings: product recommendation, online update
 * options and the list of used device types. Each setter compares against the stored value and
 * only on a difference writes it, raises its notification and calls OnSettingsValueChanged.
 * ReplaceSettings copies another ProductSettings through the same setters, so each differing field
 * notifies as if edited.
 */
using CALLAREL.DataModel.Serializables.Settings.Base;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Serializables.Settings;

namespace CALLAREL.Standard.ViewModels.Serializables.Settings;

public class ProductSettingsViewModel : ApplicationSettingsViewModelBase<ProductSettings>
{
    public bool UseProductRecommendation
    {
        get => Settings.UseProductRecommendation;
        set
        {
            if (value != Settings.UseProductRecommendation)
            {
                Settings.UseProductRecommendation = value;
                RaisePropertyChanged(() => UseProductRecommendation);
                OnSettingsValueChanged();
            }
        }
    }

    public bool AutomaticOnlineUpdate
    {
        get => Settings.AutomaticOnlineUpdate;
        set
        {
            if (value != Settings.AutomaticOnlineUpdate)
            {
                Settings.AutomaticOnlineUpdate = value;
                RaisePropertyChanged(() => AutomaticOnlineUpdate);
                OnSettingsValueChanged();
            }
        }
    }

    public string OnlineUpdateAccessCode
    {
        get => Settings.OnlineUpdateAccessCode;
        set
        {
            if (value != Settings.OnlineUpdateAccessCode)
            {
                Settings.OnlineUpdateAccessCode = value;
                RaisePropertyChanged(() => OnlineUpdateAccessCode);
                OnSettingsValueChanged();
            }
        }
    }

    /// <summary>
    /// The getter shows the stored time converted to local time. The setter stores the given value
    /// and compares it against the stored value, not against the converted one.
    /// </summary>
    public DateTime? LastOnlineUpdate
    {
        get => Settings.LastOnlineUpdate?.ToLocalTime();
        set
        {
            if (value != Settings.LastOnlineUpdate)
            {
                Settings.LastOnlineUpdate = value;
                RaisePropertyChanged(() => LastOnlineUpdate);
                OnSettingsValueChanged();
            }
        }
    }

    /// <summary>
    /// The inequality test on a List compares references, so a different list with the same items
    /// still counts as a change.
    /// </summary>
    public List<CALLARELDeviceType> UsedDevices
    {
        get => Settings.UsedDevices;
        set
        {
            if (value != Settings.UsedDevices)
            {
                Settings.UsedDevices = value;
                RaisePropertyChanged(() => UsedDevices);
                OnSettingsValueChanged();
            }
        }
    }

    public ProductSettingsViewModel(ProductSettings settings) : base(settings)
    {
    }

    public override void ReplaceSettings(ProductSettings other)
    {
        UseProductRecommendation = other.UseProductRecommendation;
        AutomaticOnlineUpdate = other.AutomaticOnlineUpdate;
        OnlineUpdateAccessCode = other.OnlineUpdateAccessCode;
        LastOnlineUpdate = other.LastOnlineUpdate;
        // ToList yields a new list, so the UsedDevices reference check always sees a change here
        // and always notifies.
        UsedDevices = other.UsedDevices.ToList();
    }
}
