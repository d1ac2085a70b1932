/*
 * The base setup registers its services first. Then the notification service is created right
 * away, and the dialog service is built only when it is first resolved. Building the views
 * container scans every type of the view assemblies and adds each attributed window on top of the
 * base mappings.
 */
using JALDATIX.Standard.Services;
using JALDATIX.Wpf.UI.Handy.Mvx.Services;
using JALDATIX.Wpf.UI.Mvx.Setups;
using MvvmCross.IoC;
using MvvmCross.ViewModels;
using MvvmCross.Views;
using Mvx.Wpf.Attributes;
using System.Linq;
using System.Reflection;

namespace JALDATIX.Wpf.UI.Handy
{
    /// <summary>
    /// Adds the busy dialog and growl notification services to CKMvxWpfSetup, and makes each
    /// window with a DialogWindow attribute the view of that attribute's view model.
    /// </summary>
    public abstract class HandyMvxWpfSetup<TApplication> : CKMvxWpfSetup<TApplication>
        where TApplication : class, IMvxApplication, new()
    {
        protected override void InitializeFirstChance(IMvxIoCProvider iocProvider)
        {
            base.InitializeFirstChance(iocProvider);
            iocProvider.RegisterSingleton<INotificationService>(new NotificationService());
            // Built on first resolve, so its dependencies need only be registered by then.
            iocProvider.LazyConstructAndRegisterSingleton<IDialogService, DialogService>();
        }

        protected override IMvxViewsContainer CreateViewsContainer()
        {
            var viewsContainer = base.CreateViewsContainer();
            foreach (var viewType in GetViewAssemblies().SelectMany(assembly => assembly.GetTypes()))
            {
                var dialogWindow = viewType.GetCustomAttribute<DialogWindowAttribute>();
                // Types without the attribute, or whose attribute has no ViewModel, are skipped.
                if (dialogWindow?.ViewModel != null)
                    viewsContainer.Add(dialogWindow.ViewModel, viewType);
            }
            return viewsContainer;
        }
    }
}
