/*
 * Adapts a MetroWindow to MvvmCross as an IMvxWindow that holds a view model and a lazily created
 * binding context. It also exposes a Scale dependency property whose changes raise ScaleChanged.
 * Window events drive the view model's lifecycle: Loaded calls ViewAppearing then ViewAppeared,
 * and the first of Closed or Unloaded calls ViewDisappearing, ViewDisappeared and ViewDestroy.
 * When the main window initializes, an MvxApplication is told that the application is initialized.
 */
using JALDATIX.Wpf.UI.Controls.MetroWindow;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Binding.BindingContext;
using MvvmCross.IoC;
using MvvmCross.Platforms.Wpf.Views;
using MvvmCross.ViewModels;
using System;
using System.Windows;
using System.Windows.Markup;

namespace JALDATIX.Wpf.UI.Mvx.Windows
{
  public class MvxMetroWindow : MetroWindow, IMvxWindow, IDisposable
  {
    /// <summary>
    /// Default is 1.0; the static callback forwards to a virtual instance method that subclasses
    /// can override, and the base version raises ScaleChanged with null event args.
    /// </summary>
    public static readonly DependencyProperty ScaleProperty = DependencyProperty.Register(nameof(Scale), typeof(double), typeof(MvxMetroWindow), new FrameworkPropertyMetadata(1.0d, ScalePropertyChanged));

    public event EventHandler ScaleChanged;

    public double Scale
    {
      get { return (double)GetValue(ScaleProperty); }
      set { SetValue(ScaleProperty, value); }
    }

    public static readonly DependencyProperty IgnoreScaleProperty = DependencyProperty.Register(nameof(IgnoreScale), typeof(bool), typeof(MvxMetroWindow), new FrameworkPropertyMetadata(false));

    public bool IgnoreScale
    {
      get { return (bool)GetValue(IgnoreScaleProperty); }
      set { SetValue(IgnoreScaleProperty, value); }
    }

    private static void ScalePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      (d as MvxMetroWindow)?.ScalePropertyChanged();
    }

    protected virtual void ScalePropertyChanged()
    {
      OnScaleChanged();
    }

    private void OnScaleChanged()
    {
      ScaleChanged?.Invoke(this, null);
    }

    private IMvxViewModel viewModel;

    public IMvxViewModel ViewModel
    {
      get => viewModel;
      // Assigns the view model to both the WPF DataContext and the binding context's DataContext,
      // so XAML bindings and Mvx bindings see the same object.
      set
      {
        this.viewModel = value;
        DataContext = value;
        (BindingContext as IMvxBindingContext).DataContext = value;
      }
    }

    private string _identifier;
    public string Identifier { get => _identifier; set => _identifier = value; }

     
    private IMvxBindingContext _bindingContext;
    public IMvxBindingContext BindingContext
    {
      get
      {
        // Created lazily on first read, and only once the MvvmCross IoC provider singleton exists;
        // until then the getter returns null and tries again on the next read.
        if (_bindingContext == null)
        {
          if (MvxSingleton<IMvxIoCProvider>.Instance != null)
            this.CreateBindingContext();
        }
        return _bindingContext;
      }
      set
      {
        _bindingContext = value;
      }
    }

    public MvxMetroWindow():base()
    {
      Closed += MvxMetroWindow_Closed;
      Unloaded += MvxMetroWindow_Unloaded;
      Loaded += MvxMetroWindow_Loaded;
      Initialized += MvxMetroWindow_Initialized;
    }

    private void MvxMetroWindow_Initialized(object sender, EventArgs e)
    {
      // Only the application's main window signals MvxApplication, and it does so from Initialized
      // rather than from Loaded.
      if (this == Application.Current.MainWindow)
        if (Application.Current is MvvmCross.Platforms.Wpf.Views.MvxApplication app)
            app.ApplicationInitialized();
    }

    private void MvxMetroWindow_Closed(object sender, EventArgs e)
    {
      OnViewDestroyed();
    }

    private void MvxMetroWindow_Unloaded(object sender, RoutedEventArgs e)
    {
      OnViewDestroyed();
    }
    private void MvxMetroWindow_Loaded(object sender, RoutedEventArgs e)
    {
      ViewModel?.ViewAppearing();
      ViewModel?.ViewAppeared();
    }

    private bool _destroyCalled = false;
    private void OnViewDestroyed()
    {
      // Closed and Unloaded can both reach this method for one window, so the flag lets the
      // teardown sequence run only the first time.
      if (!_destroyCalled)
      {
        ViewModel?.ViewDisappearing();
        ViewModel?.ViewDisappeared();
        ViewModel?.ViewDestroy(true);
        _destroyCalled = true;
      }
    }


    protected virtual void Dispose(bool disposing)
    {
      // Only an explicit Dispose detaches handlers; from the finalizer disposing is false and
      // nothing is touched. The Initialized handler stays attached either way.
      if (disposing)
      {
        Unloaded -= MvxMetroWindow_Unloaded;
        Loaded -= MvxMetroWindow_Loaded;
        Closed -= MvxMetroWindow_Closed;
      }
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    ~MvxMetroWindow()
    {
      Dispose(false);
    }

    /// <summary>
    /// Explicit IMvxDataConsumer member mapped onto the window's own DataContext.
    /// </summary>
    object IMvxDataConsumer.DataContext { get => DataContext; set => DataContext = value; }

    /// <summary>
    /// Subclasses supply a language here; CKMvxDialogWindow's constructor assigns the result to
    /// Language.
    /// </summary>
    protected virtual XmlLanguage DefineLanguage()
    {
      return XmlLanguage.Empty;
    }
  }
}
