/*
 * Binds the layout section of the application settings: accent colour, logo, title, institute text
 * and the eyecatcher video or image set. Each setter writes through to the wrapped LayoutSettings,
 * raises its own notification plus any derived file-name properties, and calls
 * OnSettingsValueChanged. Most setters skip unchanged values. LogoPath and EyecatcherImagePaths
 * have no equality check, so they notify on every assignment. ReplaceSettings copies another
 * instance through these setters, so a bulk replace produces the same notifications as editing
 * each field.
 */
using CALLAREL.DataModel.Serializables.Settings.Base;
using System.Collections.ObjectModel;
using CALLAREL.DataModel.Serializables.Settings;

namespace CALLAREL.Standard.ViewModels.Serializables.Settings;

public class LayoutSettingsViewModel : ApplicationSettingsViewModelBase<LayoutSettings>
{
    public string AccentColorCode
    {
        get => Settings.AccentColorCode;
        set
        {
            if (value != Settings.AccentColorCode)
            {
                Settings.AccentColorCode = value;
                RaisePropertyChanged(() => AccentColorCode);
                OnSettingsValueChanged();
            }
        }
    }

    /// <summary>
    /// No equality check: assigning the current path still raises both notifications and
    /// OnSettingsValueChanged.
    /// </summary>
    public string LogoPath
    {
        get => Settings.LogoPath;
        set
        {
            Settings.LogoPath = value;
            RaisePropertyChanged(() => LogoPath);
            RaisePropertyChanged(() => LogoFileName);
            OnSettingsValueChanged();
        }
    }

    /// <summary>
    /// Derived from the stored path, for example "media/logo.png" gives "logo.png"; a null path
    /// gives null.
    /// </summary>
    public string LogoFileName => Settings.LogoPath is not null ? Path.GetFileName(Settings.LogoPath) : null;

    public string ApplicationTitle
    {
        get => Settings.ApplicationTitle;
        set
        {
            if (value != Settings.ApplicationTitle)
            {
                Settings.ApplicationTitle = value;
                RaisePropertyChanged(() => ApplicationTitle);
                OnSettingsValueChanged();
            }
        }
    }

    public string InstituteInfo
    {
        get => Settings.InstituteInfo;
        set
        {
            if (value != Settings.InstituteInfo)
            {
                Settings.InstituteInfo = value;
                RaisePropertyChanged(() => InstituteInfo);
                OnSettingsValueChanged();
            }
        }
    }

    public string EyecatcherVideoPath
    {
        get => Settings.EyecatcherVideoPath;
        set
        {
            if (value != Settings.EyecatcherVideoPath)
            {
                Settings.EyecatcherVideoPath = value;
                RaisePropertyChanged(() => EyecatcherVideoPath);
                RaisePropertyChanged(() => EyecatcherVideoFileName);
                OnSettingsValueChanged();
            }
        }
    }

    public string EyecatcherVideoFileName => Settings.EyecatcherVideoPath is not null
        ? Path.GetFileName(Settings.EyecatcherVideoPath)
        : null;

    /// <summary>
    /// Replacing the list re-announces the raw list, the observable copy and the file names.
    /// Changing items inside the existing list raises nothing.
    /// </summary>
    public List<string> EyecatcherImagePaths
    {
        get => Settings.EyecatcherImagePaths;
        set
        {
            Settings.EyecatcherImagePaths = value;
            RaisePropertyChanged(() => EyecatcherImagePaths);
            RaisePropertyChanged(() => EyecatcherImagePathsCollection);
            RaisePropertyChanged(() => EyecatcherImageFileNames);
            OnSettingsValueChanged();
        }
    }

    /// <summary>
    /// A new collection is built from the current list on each read; null when no list is set.
    /// </summary>
    public ObservableCollection<string> EyecatcherImagePathsCollection => EyecatcherImagePaths is not null
        ? new ObservableCollection<string>(EyecatcherImagePaths)
        : null;

    /// <summary>
    /// Returns null both for a missing list and for an empty one. Otherwise it returns file names
    /// in list order, such as ["a/one.jpg", "b/two.jpg"] giving ["one.jpg", "two.jpg"].
    /// </summary>
    public List<string> EyecatcherImageFileNames
    {
        get
        {
            if (Settings.EyecatcherImagePaths is not null && EyecatcherImagePaths.Count > 0)
            {
                var fileNames = new List<string>();
                foreach (var imagePath in EyecatcherImagePaths) { fileNames.Add(Path.GetFileName(imagePath)); }
                return fileNames;
            }

            return null;
        }
    }

    public bool UseEyecatcherVideo
    {
        get => Settings.UseEyecatcherVideo;
        set
        {
            if (value != Settings.UseEyecatcherVideo)
            {
                Settings.UseEyecatcherVideo = value;
                RaisePropertyChanged(() => UseEyecatcherVideo);
                OnSettingsValueChanged();
            }
        }
    }

    public LayoutSettingsViewModel(LayoutSettings settings) : base(settings)
    { }

    /// <summary>
    /// Goes through the property setters rather than the Settings object directly, so every changed
    /// field raises its notifications and OnSettingsValueChanged.
    /// </summary>
    public override void ReplaceSettings(LayoutSettings other)
    {
        AccentColorCode = other.AccentColorCode;
        LogoPath = other.LogoPath;
        ApplicationTitle = other.ApplicationTitle;
        InstituteInfo = other.InstituteInfo;
        EyecatcherVideoPath = other.EyecatcherVideoPath;
        EyecatcherImagePaths = other.EyecatcherImagePaths;
        UseEyecatcherVideo = other.UseEyecatcherVideo;
    }
}
