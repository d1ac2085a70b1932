/*
 * Mirrors the SkinAnalysisWrapper dependency property into SkinAnalysisWrapperInternal and
 * announces the internal value through PropertyChanged only when it matters. The
 * dependency-property callback copies each new public value across. The internal setter drops
 * replacements that keep the same SkinAnalysisType, so anything bound to the internal property
 * sees a change only on a null transition or a change of analysis type.
 */
using CALLAREL.Standard.ViewModels.Entities.Take;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace CALLAREL.Wpf.Controls
{
    /// <summary>
    /// Interaction logic for MeasurementInstructionImageControl.xaml
    /// </summary>
    public partial class MeasurementInstructionImageControl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Backing field; after a same-type replacement it keeps the older view model, so it can
        /// differ from SkinAnalysisWrapper.
        /// </summary>
        SkinAnalysisETakeViewModelBase _SkinAnalysisWrapperInternal;

        public event PropertyChangedEventHandler PropertyChanged;

        public static readonly DependencyProperty SkinAnalysisWrapperProperty = DependencyProperty.Register(nameof(SkinAnalysisWrapper),
                                                                                                             typeof(SkinAnalysisETakeViewModelBase),
                                                                                                             typeof(MeasurementInstructionImageControl),
                                                                                                             new FrameworkPropertyMetadata(null, SkinAnalysisWrapperPropertyChangedCallback));

        public SkinAnalysisETakeViewModelBase SkinAnalysisWrapperInternal
        {
            get => _SkinAnalysisWrapperInternal;
            set
            {
                // Example: null to X assigns, and X to null assigns. X to Y with the same
                // SkinAnalysisType keeps X and raises nothing, while X to Z of another type
                // assigns Z. Null to null also raises PropertyChanged.
                if ((value == null) || (this._SkinAnalysisWrapperInternal == null))
                {
                    this._SkinAnalysisWrapperInternal = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SkinAnalysisWrapperInternal)));
                }
                else if (this._SkinAnalysisWrapperInternal.SkinAnalysisType != value.SkinAnalysisType)
                {
                    this._SkinAnalysisWrapperInternal = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SkinAnalysisWrapperInternal)));
                }
            }
        }

        public SkinAnalysisETakeViewModelBase SkinAnalysisWrapper
        {
            get => (SkinAnalysisETakeViewModelBase)GetValue(SkinAnalysisWrapperProperty);
            set => SetValue(SkinAnalysisWrapperProperty, value);
        }

        public MeasurementInstructionImageControl()
        {
            InitializeComponent();
        }

        private static void SkinAnalysisWrapperPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is MeasurementInstructionImageControl measurementInstructionImageControl)
            {
                measurementInstructionImageControl.OnSkinAnalyisWrapperPropertyChanged();
            }
        }

        protected void OnSkinAnalyisWrapperPropertyChanged()
        {
            // Runs only after WPF sees a different SkinAnalysisWrapper value; the setter then
            // decides whether the internal copy changes.
            SkinAnalysisWrapperInternal = SkinAnalysisWrapper;
        }
    }
}
