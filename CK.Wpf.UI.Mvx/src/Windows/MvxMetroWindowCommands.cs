/*
 * Subclass of the MetroWindow WindowCommands control that adds no members, and its constructor is
 * empty, so it behaves exactly like its base.
 */
using JALDATIX.Wpf.UI.Controls;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Wpf.Views;
using System.Windows.Controls;
using MvvmCross.ViewModels;
using System.Windows;
using JALDATIX.Standard.Extensions;
using JALDATIX.Standard.Services;

namespace JALDATIX.Wpf.UI.Mvx.Windows
{
    public class MvxMetroWindowCommands : JALDATIX.Wpf.UI.Controls.MetroWindow.WindowCommands
    {
        public MvxMetroWindowCommands()
        {
        }
    }
}
