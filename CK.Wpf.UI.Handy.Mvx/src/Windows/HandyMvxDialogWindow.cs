using JALDATIX.Wpf.UI.Mvx.Windows;
using MvvmCross.Platforms.Wpf.Views;
using MvvmCross.ViewModels;
using Mvx.Wpf.Attributes;
using System.Reflection;

namespace JALDATIX.Wpf.UI.Handy.Mvx.Windows
{
    /// <summary>
    /// A modal dialog window (as CKMvxDialogWindow) that takes its title, size and resize settings
    /// from its DialogWindow attribute, when it has one; its XAML can still change them.
    /// </summary>
    public class HandyMvxDialogWindow : CKMvxDialogWindow
    {
        public HandyMvxDialogWindow()
        {
            var dialogWindow = GetType().GetCustomAttribute<DialogWindowAttribute>();
            if (dialogWindow == null) return;
            SizeToContent = dialogWindow.SizeToContent;
            ResizeMode = dialogWindow.ResizeMode;
            Height = dialogWindow.Height;
            Width = dialogWindow.Width;
            if (dialogWindow.Title != null)
                SetResourceReference(TitleProperty, dialogWindow.Title);
        }
    }

    public class HandyMvxDialogWindow<TViewModel> : HandyMvxDialogWindow, IMvxWpfView<TViewModel>
        where TViewModel : class, IMvxViewModel
    {
        /// <summary>
        /// The getter casts, so a view model of another type set through the base throws here.
        /// </summary>
        public new TViewModel ViewModel
        {
            get => (TViewModel)base.ViewModel;
            set => base.ViewModel = value;
        }
    }
}
