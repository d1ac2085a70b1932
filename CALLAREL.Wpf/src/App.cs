using LiveChartsCore;
using LiveChartsCore.SkiaSharpView;
using MvvmCross.Core;
using Newtonsoft.Json;
using CALLAREL.Localization;
using CALLAREL.Standard;
using CALLAREL.Standard.Containers;
using CALLAREL.Standard.ViewModels.Container;
using CALLAREL.Wpf.Helpers;
using System;
using System.Globalization;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using WPFTabTipMixedHardware;
using WPFTabTipMixedHardware.Models;

namespace CALLAREL.Wpf;

public class App : MvvmCross.Platforms.Wpf.Views.MvxApplication
{
    private Mutex _mutex;
    private bool _contentLoaded;

    public App()
    {
        if (IsAlreadyRunning())
        {
            if (!CultureInfo.CurrentCulture.Equals(
                CultureInfo.GetCultureInfo(CALLAREL.Wpf.Properties.Resources.MUTEX_CULTURE)))
            {
                MessageBox.Show(StatusMessages.Text_ApplicationAlreadyExecuted +
                                CALLAREL.Wpf.Properties.Resources.MUTEX_INSTRUCTION_SETTINGS_FILES);
            }
            else
            {
                MessageBox.Show(CALLAREL.Wpf.Properties.Resources.MUTEX_ALREADY_RUNNING_MESSAGE);
            }

            Environment.Exit(0);
            return;
        }

        // Display splash screen
        var splashScreen = new SplashScreen(CALLAREL.Wpf.Properties.Resources.SPLASH_SCREEN);
        splashScreen.Show(true);

        // disable Tabbing
        Control.IsTabStopProperty.OverrideMetadata(
            typeof(Control),
            new FrameworkPropertyMetadata { DefaultValue = false });
        TabTipAutomation.AutomationTriggers =
            TabTipAutomationTrigger.OnTouch;
        TabTipAutomation.IgnoreHardwareKeyboard =
            HardwareKeyboardIgnoreOptions.DoNotIgnore;
        TabTipAutomation.BindTo<TextBox>();
    }

    protected override void OnStartup(StartupEventArgs e)
    {
        base.OnStartup(e);
        var restApiConfig = ArgumentHelper.AppArgumentsToRestApiConfig(e.Args);
        if (restApiConfig != null && restApiConfig.IsPopulated)
        {
            Wpf.Properties.Settings.Default.IsRestApiConfigured = true;
            var json = JsonConvert.SerializeObject(restApiConfig);
            Wpf.Properties.Settings.Default.RestApiConfigurationJson = json;
            Wpf.Properties.Settings.Default.Save();
        }

        // WPF CharLive
        LiveCharts.Configure(settings => settings
            .AddSkiaSharp().AddDefaultMappers()
            .AddLightTheme()
            .HasMap<ValueTimeStamp<double>>((value, index) =>
                new LiveChartsCore.Kernel.Coordinate(index, (float)value.Value))
            .HasMap<ValueTimeStamp<InterpretationRemarkContainer>>((value, index) =>
                new LiveChartsCore.Kernel.Coordinate(index, (float)value.Value.Interpretation.Value.Value)));
    }

    protected override void RegisterSetup()
    {
        this.RegisterSetupType<Setup>();
    }

    private bool IsAlreadyRunning()
    {
        try
        {
            Mutex.OpenExisting(CALLAREL.Standard.Definitions.Constants.ApplicationConstants.MUTEX_NAME);
            return (true);
        }
        catch (Exception)
        {
            _mutex = new Mutex(
                true,
                CALLAREL.Standard.Definitions.Constants.ApplicationConstants.MUTEX_NAME);
            return (false);
        }
    }

    /// <summary>
    /// InitializeComponent
    /// </summary>
    [System.Diagnostics.DebuggerNonUserCode()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "9.0.19.0")]
    public void InitializeComponent()
    {
        if (_contentLoaded)
        {
            return;
        }
        _contentLoaded = true;
        this.StartupUri = new System.Uri(CALLAREL.Wpf.Properties.Resources.STARTUP_WINDOW_URL, System.UriKind.Relative);
        System.Uri resourceLocater = new System.Uri(CALLAREL.Wpf.Properties.Resources.STARTUP_URL, System.UriKind.Relative);
        System.Windows.Application.LoadComponent(this, resourceLocater);
    }

    /// <summary>
    /// Application Entry Point.
    /// </summary>
    [System.STAThreadAttribute()]
    [System.Diagnostics.DebuggerNonUserCode()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "9.0.19.0")]
    public static void Main()
    {
        App app = new App();
        app.InitializeComponent();
        app.Run();
    }
}
