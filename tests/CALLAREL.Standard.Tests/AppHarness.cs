/*
 * Builds an MvvmCross IoC container for the shared view models, and this one object implements the
 * desktop-side services itself: presenter, settings, culture, notifications, message boxes and
 * system interface. Shown view models, notes and settings are kept in public collections that
 * tests read directly. The constructor points FileStructureHelper.RootFolder at a fresh temporary
 * folder and clears the MvvmCross singletons; Dispose clears them again and deletes the folder.
 * Because both of these are static, the assembly attribute turns off parallel test runs. Tests
 * call RegisterDatabases and RegisterDomain after construction when they need them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CALLAREL.DataModel.Serializables.Settings;
using CALLAREL.DataModel.Services;
using CALLAREL.Standard.Definitions.Constants;
using CALLAREL.Standard.Definitions.Enums;
using CALLAREL.Standard.Helpers;
using CALLAREL.Standard.Services;
using CALLAREL.Standard.ViewModels;
using CALLAREL.Standard.Inventories;
using CALLAREL.Standard.Managers;
using JALDATIX.ProbeFramework;
using JALDATIX.ProbeFramework.Serializables.DTO;
using JALDATIX.Standard.Services;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using MvvmCross.Base;
using MvvmCross.IoC;
using MvvmCross.Navigation;
using MvvmCross.Presenters;
using MvvmCross.ViewModels;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CALLAREL.Standard.Tests
{
    /// <summary>
    /// The program's IoC as 029's Setup fills it, with the WPF-side services (presenter, message box,
    /// culture, notifications) replaced by recorders; a test answers dialogs through <see cref="User"/>.
    /// </summary>
    internal class AppHarness : IMvxViewPresenter, ISettingsService, ICultureService, INotificationService, IMessageBoxService, ISystemInterfaceService, IDisposable
    {
        public readonly IMvxIoCProvider Ioc;
        /// <summary>
        /// Every view model passed to Show, in order, whether or not the test kept it open.
        /// </summary>
        public readonly List<IMvxViewModel> Shown = new List<IMvxViewModel>();
        /// <summary>
        /// Notifications and message boxes, as text; notifications carry a "Severity: " prefix.
        /// </summary>
        public readonly List<string> Notes = new List<string>();
        /// <summary>
        /// Backs ISettingsService; it is filled with defaults in the constructor and changed
        /// through SetSetting.
        /// </summary>
        public readonly Dictionary<Setting, object> Settings = new Dictionary<Setting, object>();
        /// <summary>
        /// Returning true keeps a shown view model open until Close is called. The default returns
        /// false, so every view counts as having appeared at once.
        /// </summary>
        public Func<IMvxViewModel, bool> User { get; set; } = vm => false;
        /// <summary>
        /// Raised by Show before User is consulted, so Showing&lt;T&gt; sees every view model,
        /// including the ones a test keeps open.
        /// </summary>
        public event Action<IMvxViewModel> ViewShown;
        /// <summary>
        /// Pending close tasks for the view models that User keeps open. The dictionary is
        /// concurrent because Close can arrive from a thread-pool thread, such as the one AnswerYes
        /// starts.
        /// </summary>
        private readonly System.Collections.Concurrent.ConcurrentDictionary<IMvxViewModel, TaskCompletionSource<bool>> open = new System.Collections.Concurrent.ConcurrentDictionary<IMvxViewModel, TaskCompletionSource<bool>>();

        public AppHarness()
        {
            // Every harness gets its own root, so the database files and images of separate tests
            // never share a folder.
            FileStructureHelper.RootFolder = Path.Combine(Path.GetTempPath(), "callarel-" + Guid.NewGuid().ToString("N"));
            // Clearing first makes Initialize build a new container instead of handing back the
            // one an earlier harness left behind.
            MvxSingleton.ClearAllSingletons();
            Ioc = MvxIoCProvider.Initialize();
            Ioc.RegisterSingleton<IMvxMainThreadAsyncDispatcher>(new MvxMainThreadAsyncDispatcher(null));
            // The harness registers itself under each service interface it implements, so the
            // navigation service presents views through Show and Close below.
            Ioc.RegisterSingleton<IMvxViewPresenter>(this);
            Ioc.RegisterSingleton<IMvxNavigationService>(new MvxNavigationService(Ioc));
            Ioc.RegisterSingleton<ILoggerFactory>(NullLoggerFactory.Instance);
            Ioc.RegisterSingleton<ISettingsService>(this);
            Ioc.RegisterSingleton<ICultureService>(this);
            Ioc.RegisterSingleton<INotificationService>(this);
            Ioc.RegisterSingleton<IMessageBoxService>(this);
            Ioc.RegisterSingleton<ISystemInterfaceService>(this);
            // These are start-up values the view models read: English UI, no first-start flow, and
            // the default product, analysis, interpretation and concern settings.
            Settings[Setting.Language] = "en-GB";
            Settings[Setting.IsFirstStart] = false;
            Settings[Setting.ProductSettings] = SettingsHelper.GetDefaultProductSettings();
            Settings[Setting.AnalysisSettings] = SettingsHelper.GetDefaultAnalysisSettings();
            Settings[Setting.InterpretationSettings] = SettingsHelper.GetDefaultInterpretationSettings();
            Settings[Setting.ConcernSettings] = SettingsHelper.GetDefaultConcernSettings();
            var devices = SettingsHelper.GetDefaultDeviceSettings();
            // Device connections go to the local machine, where the camera tests run their device
            // server.
            devices.Mds3kIPAddress = "127.0.0.1";
            Settings[Setting.DeviceSettings] = devices;
        }

        public CultureInfo UICulture { get; private set; }

        /// <summary>The two Firebird databases in the temporary root, created and migrated as 029's Setup does.</summary>
        public void RegisterDatabases()
        {
            // The main and product database paths come from FileStructureHelper after the
            // constructor has set RootFolder, so this method must run after construction.
            string main = FileStructureHelper.MainDatabaseFilePathName;
            DB.BootStrapper.EnsureDatabaseExists(main);
            // The connection string is written out here instead of taken from resources; it names
            // the Linux Firebird client library libfbclient.so.2.
            DB.Migrations.MigrationRunner.Migrate($"User=SYSDBA;Password=masterkey;Database={main};ServerType=1;Charset=UTF8;ClientLibrary=libfbclient.so.2");
            Ioc.RegisterSingleton<IMainDatabaseService>(new DB.DBContext(main));
            Ioc.RegisterSingleton<IProductDatabaseService>(new DB.Products.DBContext(FileStructureHelper.ProductDatabaseFilePathName));
        }

        /// <summary>The domain objects as 029's Setup.RegisterDomain registers them.</summary>
        public void RegisterDomain()
        {
            // Maps each probe id constant to the DTO type that MeasurementTcpClient is given for
            // that probe.
            var probeNameWithType = new Dictionary<string, Type>
            {
                { ApplicationConstants.CM_825_PROBE_ID, typeof(CM825MeasurementEventArgsDTO) },
                { ApplicationConstants.TM_300_PROBE_ID, typeof(TM300MeasurementEventArgsDTO) },
                { ApplicationConstants.ST_500_PROBE_ID, typeof(ST500MeasurementEventArgsDTO) },
                { ApplicationConstants.PH_905_PROBE_ID, typeof(PH905MeasurementEventArgsDTO) },
                { ApplicationConstants.MX_18_PROBE_ID, typeof(MX18MeasurementEventArgsDTO) },
                { ApplicationConstants.SM_815_PROBE_ID, typeof(SM815MeasurementEventArgsDTO) },
                { ApplicationConstants.CUTOMETER_DUO_PROBE_ID, typeof(CTMiniMeasurementEventArgsDTO) },
            };
            Ioc.RegisterSingleton(new ProbeFrameworkManagement());
            Ioc.RegisterSingleton(new MeasurementTcpClient(probeNameWithType));
            Ioc.RegisterSingleton(new ImagingTcpClient());
            Ioc.RegisterSingleton(new UserManager());
            // IoCConstruct fills DeviceManager's constructor parameters from the container, so
            // everything it takes must already be registered above this line.
            Ioc.RegisterSingleton(Ioc.IoCConstruct<DeviceManager>());
            Ioc.RegisterSingleton(new InterpretationsManager());
            Ioc.RegisterSingleton(new AnalysisSessionInventory());
        }

        public Task<bool> Show(MvxViewModelRequest request)
        {
            var viewModel = ((MvxViewModelInstanceRequest)request).ViewModelInstance;
            Shown.Add(viewModel);
            ViewShown?.Invoke(viewModel);
            // The entry is created and stored before User runs, so a Close started while User
            // handles the view model already finds it.
            var closed = new TaskCompletionSource<bool>();
            open[viewModel] = closed;
            // Kept open: the returned task stays pending until Close is called for this view
            // model.
            if (User(viewModel)) return closed.Task;
            // Not kept: the entry is dropped, ViewAppeared is called here as a view would call it
            // on appearing, and Show reports success at once.
            open.TryRemove(viewModel, out _);
            viewModel.ViewAppeared();
            return Task.FromResult(true);
        }

        public Task<bool> Close(IMvxViewModel viewModel)
        {
            // TrySetResult makes a second Close harmless, and a view model that was never kept
            // open is simply acknowledged.
            if (open.TryGetValue(viewModel, out var closed)) closed.TrySetResult(true);
            return Task.FromResult(true);
        }

        public Task<bool> ChangePresentation(MvxPresentationHint hint) => Task.FromResult(true);
        public void AddPresentationHintHandler<THint>(Func<THint, Task<bool>> action) where THint : MvxPresentationHint { }

        public void UpgradeSettings() { }
        public void SetSetting(Setting setting, object param) => Settings[setting] = param;
        /// <summary>
        /// A missing setting comes back as null rather than throwing.
        /// </summary>
        public object GetSetting(Setting setting) => Settings.TryGetValue(setting, out var value) ? value : null;
        /// <summary>
        /// ConvertAll keeps the order of the requested settings.
        /// </summary>
        public List<object> GetSettings(List<Setting> settings) => settings.ConvertAll(GetSetting);

        public void ChangeUICulture(CultureInfo culture) => UICulture = culture;

        /// <summary>
        /// waitTime is ignored; the text is what CameraAnalysisTests matches, for example "Warning:
        /// " followed by the message.
        /// </summary>
        public void ShowNotification(NotificationSeverity severity, string text, int waitTime = 5) => Notes.Add(severity + ": " + text);
        public void Info(string text, int waitTime = 5) => ShowNotification(NotificationSeverity.Info, text);
        public void Success(string text, int waitTime = 5) => ShowNotification(NotificationSeverity.Success, text);
        public void Warning(string text, int waitTime = 5) => ShowNotification(NotificationSeverity.Warning, text);
        public void Error(string text, int waitTime = 5) => ShowNotification(NotificationSeverity.Error, text);
        public void ClearAllNotifications() => Notes.Clear();

        /// <summary>
        /// Message boxes are noted without a severity prefix and never block.
        /// </summary>
        public void ShowMessageBox(string message) => Notes.Add(message);
        public void ShowOkMessageBox(string message) => Notes.Add(message);

        public string GetOSVersion() => Environment.OSVersion.ToString();
        /// <summary>
        /// The driver checks report both drivers as not installed.
        /// </summary>
        public bool IsCKDriverInstalled() => false;
        public string GetCKDriverVersion() => null;
        public bool IsUEyeDriverInstalled() => false;
        public string GetUEyeDriverVersion() => null;
        public void OpenUrl(string url) { }

        /// <summary>Completes when a view model of the given type is shown.</summary>
        public Task<T> Showing<T>() where T : IMvxViewModel
        {
            var shown = new TaskCompletionSource<T>();
            // The handler stays attached for the harness's lifetime, and TrySetResult lets later
            // views of the same type pass without error. Call this before the navigation that
            // shows the view, or the event is missed.
            ViewShown += vm => { if (vm is T t) shown.TrySetResult(t); };
            return shown.Task;
        }

        /// <summary>Answers every yes/no question of <see cref="DialogHelper"/> with yes.</summary>
        public static bool AnswerYes(IMvxViewModel viewModel)
        {
            // Only SelectionDialogViewModel is claimed, and returning true keeps it open in Show.
            // The yes selection runs on the thread pool, outside the Show call that is asking.
            if (!(viewModel is SelectionDialogViewModel dialog)) return false;
            Task.Run(() => dialog.Select(DialogSelection.Yes));
            return true;
        }

        public void Dispose()
        {
            MvxSingleton.ClearAllSingletons();
            // An IOException while deleting leaves the folder behind instead of failing the test.
            try { Directory.Delete(FileStructureHelper.RootFolder, true); } catch (IOException) { }
        }
    }
}

