/*
 * Defines a modal MvvmCross dialog window that takes its style from application resources. It
 * becomes owned by the main window, and copies its Scale when that owner is an MvxMetroWindow. It
 * stays centred on the main window by recomputing Left and Top on every size change. Alt+F4 is
 * swallowed, and once loaded the window either plays an optional storyboard or sets Opacity to 1.
 */
using JALDATIX.Wpf.UI.Extensions;
using JALDATIX.Wpf.UI.Helpers;
using MvvmCross.Platforms.Wpf.Presenters.Attributes;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace JALDATIX.Wpf.UI.Mvx.Windows
{
  [MvxWindowPresentation(Modal = true)]
  public class CKMvxDialogWindow : NotifierMvxMetroWindow
  {
    private bool _isCentered = true;

    public bool IsCentered { get => _isCentered; set => _isCentered = value; }

    private Func<Window, Storyboard> _loadAnimation = null;
    public Func<Window, Storyboard> LoadAnimation { get => _loadAnimation; set => _loadAnimation = value; }

    public CKMvxDialogWindow()
    {    
      KeyDown += CKMvxDialogWindow_KeyDown;
      // The constructor body runs after the field initializer, so this check always sees true;
      // setting IsCentered to false later leaves the SizeChanged handler attached but makes it
      // skip positioning.
      if (IsCentered)
      {
        WindowStartupLocation = WindowStartupLocation.Manual;
        SizeChanged += CKMvxDialogWindow_SizeChanged;
      }

      Style = Application.Current.Resources[NativeDialogResources.CKMvxWindowDefaultStyleKey] as Style;
      Loaded += CKMvxDialogWindow_Loaded;
      Language = DefineLanguage();
      if (Application.Current.MainWindow != null)
      {
        Owner = Application.Current.MainWindow;
        if (Application.Current.MainWindow is MvxMetroWindow owner)
          Scale = owner.Scale;
      }
    }

    private void CKMvxDialogWindow_KeyDown(object sender, KeyEventArgs e)
    {
      // Avoid ALT+F4 keyboard event
      if (e.Key == Key.System && e.SystemKey == Key.F4)
        e.Handled = true;
    }

    private void CKMvxDialogWindow_Loaded(object sender, RoutedEventArgs e)
    {
      // ApplicationIdle defers the storyboard until the dispatcher has no higher-priority work
      // left, so it starts after initial layout and rendering.
      if (LoadAnimation != null)
        Application.Current.Dispatcher.BeginInvoke(new Action(async () => await LoadAnimation.Invoke(this).BeginAsync(this)), DispatcherPriority.ApplicationIdle);
      else
        Opacity = 1;
    }

    ~CKMvxDialogWindow()
    {
      KeyDown -= CKMvxDialogWindow_KeyDown;
      Loaded -= CKMvxDialogWindow_Loaded;
      SizeChanged -= CKMvxDialogWindow_SizeChanged;
    }

    private void CKMvxDialogWindow_SizeChanged(object sender, SizeChangedEventArgs e)
    {
      if (IsCentered)
      {
        var mainWindow = Application.Current.MainWindow;
        if (mainWindow != null)
        {
          // A maximized WPF window keeps its restored Left and Top, so the rectangle from
          // WindowHelper supplies the origin instead.
          if(mainWindow.WindowState == WindowState.Maximized)
          {
            var rectangle = WindowHelper.GetWindowRectangle(mainWindow);
            // Main width 1200 at X 100 with a dialog width of 400 gives Left = 600 - 200 + 100 =
            // 500; Top follows the same pattern with heights.
            Left = (mainWindow.ActualWidth / 2) - (ActualWidth / 2) + rectangle.Left;
            Top = (mainWindow.ActualHeight / 2) - (ActualHeight / 2) + rectangle.Top;
          }
          else
          {
            Left = (mainWindow.ActualWidth / 2) - (ActualWidth / 2) + mainWindow.Left;
            Top = (mainWindow.ActualHeight / 2) - (ActualHeight / 2) + mainWindow.Top;
          }
        }
      }
    }

    protected override XmlLanguage DefineLanguage()
    {
      // Uses the IETF tag of the process-wide default UI culture when one has been set, else falls
      // back to the base implementation.
      if (System.Globalization.CultureInfo.DefaultThreadCurrentUICulture != null)
        return XmlLanguage.GetLanguage(System.Globalization.CultureInfo.DefaultThreadCurrentUICulture.IetfLanguageTag);
      return base.DefineLanguage();
    }
  }
}
