// Stand-in for MvvmCross.Platforms.Wpf: MvxApplication, the WPF application that runs the registered setup.
using System.Windows;
using MvvmCross.Core;
using MvvmCross.Platforms.Wpf.Core;

namespace MvvmCross.Platforms.Wpf.Views
{
    /// <summary>
    /// The constructor calls RegisterSetup (where the app names its setup type). Once the main
    /// window is initialised (ApplicationInitialized), the setup runs on the UI thread with that
    /// window as the root of content views, then the app start runs.
    /// </summary>
    public class MvxApplication : Application
    {
        public MvxApplication()
        {
            RegisterSetup();
        }

        protected virtual void RegisterSetup()
        {
        }

        public virtual void ApplicationInitialized()
        {
            if (MainWindow == null) return;
            var setup = MvxSetup.Instance<MvxWpfSetup>();
            setup.PlatformInitialize(Dispatcher, MainWindow);
            setup.EnsureInitialized();
            RunAppStart(setup);
        }

        /// <summary>An exception of the app start is rethrown on the UI thread.</summary>
        private static async void RunAppStart(MvxSetup setup) => await setup.StartAppAsync();
    }
}
