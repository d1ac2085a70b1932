/*
 * Constructs the age group range dialog, a Handy MVX dialog window, from its XAML markup.
 */
using JALDATIX.Wpf.UI.Handy.Mvx.Windows;

namespace CALLAREL.Wpf.Views.Dialogs
{
    public partial class AgeGroupRangeDialogView : HandyMvxDialogWindow
    {
        public AgeGroupRangeDialogView()
        {
            InitializeComponent();
        }
    }
}
