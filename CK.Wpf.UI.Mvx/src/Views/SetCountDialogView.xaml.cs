/*
 * Code-behind for the count entry dialog, a modal window bound to a SetCountDialogViewModel.
 */
using JALDATIX.Standard.Mvx.ViewModels;
using JALDATIX.Wpf.UI.Mvx.Windows;
using JALDATIX.WPF.ZExtensions;
using System.Windows;
using System.Windows.Controls;

namespace JALDATIX.Wpf.UI.Mvx.Views
{
    /// <summary>
    /// Logique d'interaction pour SetCountDialogView.xaml
    /// </summary>
    public partial class SetCountDialogView : CKMvxDialogWindow<SetCountDialogViewModel>
    {
        public SetCountDialogView()
        {
            // Creates the controls declared in the XAML file.
            InitializeComponent();
        }
    }
}
