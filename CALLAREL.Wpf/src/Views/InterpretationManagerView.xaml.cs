/*
 * Constructs the MvvmCross interpretation manager view from its XAML markup.
 */
using MvvmCross.Platforms.Wpf.Views;

namespace CALLAREL.Wpf.Views
{
    public partial class InterpretationManagerView : MvxWpfView
    {
        public InterpretationManagerView()
        {
            InitializeComponent();
        }
    }
}
