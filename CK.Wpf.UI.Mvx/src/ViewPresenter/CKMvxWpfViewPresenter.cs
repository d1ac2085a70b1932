/*
 * Extends the MvvmCross WPF presenter to report the view on top of the first host's stack, and
 * that view's view model, returning null when nothing is shown.
 */
using MvvmCross.Platforms.Wpf.Presenters;
using MvvmCross.ViewModels;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace JALDATIX.Wpf.UI.Mvx.ViewPresenter
{
    public class CKMvxWpfViewPresenter : MvxWpfViewPresenter
    {

        public CKMvxWpfViewPresenter( ContentControl contentControl )
            : base( contentControl )
        {
        }

        public FrameworkElement GetCurrentView()
        {
            // An empty dictionary yields a default pair with a null Value, hence the check below;
            // stacks of later hosts are ignored.
            var stack = this.FrameworkElementsDictionary.FirstOrDefault().Value;
            if( stack != null && stack.Any() )
            {
                return stack.Peek();
            }
            return null;
        }

        public MvxViewModel GetCurrentViewModel()
        {
            var currentView = GetCurrentView();
            if( currentView != null )
            {
                // Yields null if the DataContext is not an MvxViewModel.
                return currentView.DataContext as MvxViewModel;
            }
            return null;
        }

    }
}
