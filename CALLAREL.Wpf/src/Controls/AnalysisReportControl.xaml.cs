/*
 * Hosts an analysis report that shows one of three panels (summary, details, product
 * recommendations) and feeds the takes of one interpretation container to its children. Bound
 * inputs arrive as dependency properties, and their change callbacks recompute four plain
 * notifying Visibility properties that the markup can bind to. CurrentSelection picks the panel.
 * CurrentSelection, IsReadOnly and RecommendedProductGroups together decide whether the
 * recommendation actions show. Assigning InterpretationsList selects its first container, and that
 * container's Takes become CurrentTakes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using JALDATIX.Wpf.UI.Controls;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Serializables.Product;
using CALLAREL.Standard.Definitions.Enums;
using CALLAREL.Standard.ViewModels.Container;
using CALLAREL.Standard.ViewModels.Entities.Take;
using CALLAREL.Standard.ViewModels.Entities.Session;
using System.Windows.Input;

namespace CALLAREL.Wpf.Controls
{
    public partial class AnalysisReportControl : NotifierUserControl
    {
        #region Dependency properties
        /// <summary>
        /// Defaults to Summary and binds two-way by default, so a selection changed inside the
        /// control flows back to the bound source. Every change reruns the full visibility
        /// calculation.
        /// </summary>
        public static readonly DependencyProperty CurrentSelectionProperty =
            DependencyProperty.Register("CurrentSelection", typeof(AnalysisReportSelection), typeof(AnalysisReportControl),
            new FrameworkPropertyMetadata(AnalysisReportSelection.Summary, CurrentSelectionPropertyChangedCallback) { BindsTwoWayByDefault = true });

        /// <summary>
        /// Changing this recomputes only the recommendation actions visibility, because the visible
        /// panel depends on CurrentSelection alone.
        /// </summary>
        public static readonly DependencyProperty IsReadOnlyProperty =
            DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(AnalysisReportControl),
            new FrameworkPropertyMetadata(false, IsReadOnlyPropertyChangedCallback));

        /// <summary>
        /// There is no change callback, so changing this value does not recompute any of the
        /// visibilities below.
        /// </summary>
        public static readonly DependencyProperty UseProductRecommendationProperty =
            DependencyProperty.Register("UseProductRecommendation", typeof(bool), typeof(AnalysisReportControl),
            new FrameworkPropertyMetadata(false));

        /// <summary>
        /// Its change callback makes the first container of the new sequence the current one.
        /// </summary>
        public static readonly DependencyProperty InterpretationsListProperty =
            DependencyProperty.Register("InterpretationsList", typeof(IEnumerable<InterpretationsContainer>), typeof(AnalysisReportControl),
            new FrameworkPropertyMetadata(null, InterpretationsListPropertyChangedCallback));

        public static readonly DependencyProperty SkinConcernsProperty =
            DependencyProperty.Register("SkinConcerns", typeof(IEnumerable<SkinConcern>), typeof(AnalysisReportControl),
            new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty SessionProperty =
            DependencyProperty.Register("Session", typeof(ESessionViewModel), typeof(AnalysisReportControl),
            new FrameworkPropertyMetadata(null));

        /// <summary>
        /// The callback fires only when the property is given a new value. Adding items to the same
        /// collection does not recompute the actions visibility.
        /// </summary>
        public static readonly DependencyProperty RecommendedProductGroupsProperty =
            DependencyProperty.Register("RecommendedProductGroups", typeof(IEnumerable<ProductReportGroup>), typeof(AnalysisReportControl),
            new FrameworkPropertyMetadata(null, RecommendedProductGroupsPropertyChangedCallback));

        /// <summary>
        /// This and the other command properties pass through unchanged, with no callback, and stay
        /// null until bound.
        /// </summary>
        public static readonly DependencyProperty SaveReportCommandProperty =
            DependencyProperty.Register("SaveReportCommand", typeof(ICommand), typeof(AnalysisReportControl),
            new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty PrintReportCommandProperty =
            DependencyProperty.Register("PrintReportCommand", typeof(ICommand), typeof(AnalysisReportControl),
            new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty EmailReportCommandProperty =
            DependencyProperty.Register("EmailReportCommand", typeof(ICommand), typeof(AnalysisReportControl),
            new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty EditProductRecommendationCommandProperty =
            DependencyProperty.Register("EditProductRecommendationCommand", typeof(ICommand), typeof(AnalysisReportControl),
            new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty DeleteProductRecommendationCommandProperty =
            DependencyProperty.Register("DeleteProductRecommendationCommand", typeof(ICommand), typeof(AnalysisReportControl),
            new FrameworkPropertyMetadata(null));
        #endregion

        #region Private members
        /// <summary>
        /// These hold default(Visibility), which is Visible, until the constructor runs the
        /// visibility calculation.
        /// </summary>
        private Visibility _SummaryVisibility;
        private Visibility _DetailsVisibility;
        private Visibility _ProductRecommendationVisibility;
        private Visibility _ProductRecommendationActionsVisibility;

        /// <summary>
        /// The container currently shown, and the takes taken from it. CurrentTakes holds the
        /// container's own Takes list reference.
        /// </summary>
        private InterpretationsContainer _CurrentInterpretations;
        private List<ETakeViewModelBase> _CurrentTakes;
        #endregion

        #region Public properties
        public Visibility SummaryVisibility
        {
            get => _SummaryVisibility;
            set => SetPropertyWhenChanged(ref _SummaryVisibility, value);
        }

        public Visibility DetailsVisibility
        {
            get => _DetailsVisibility;
            set => SetPropertyWhenChanged(ref _DetailsVisibility, value);
        }

        public Visibility ProductRecommendationVisibility
        {
            get => _ProductRecommendationVisibility;
            set => SetPropertyWhenChanged(ref _ProductRecommendationVisibility, value);
        }

        public Visibility ProductRecommendationActionsVisibility
        {
            get => _ProductRecommendationActionsVisibility;
            set => SetPropertyWhenChanged(ref _ProductRecommendationActionsVisibility, value);
        }

        /// <summary>
        /// True only when the recommendation panel is selected, the control is editable, and at
        /// least one group exists. For example, ProductRecommendation with IsReadOnly false and two
        /// groups gives true; switching IsReadOnly to true gives false. It raises no change
        /// notification itself, so ProductRecommendationActionsVisibility is the value callers
        /// should bind to.
        /// </summary>
        public bool IsProductRecommendationEditable =>
            CurrentSelection == AnalysisReportSelection.ProductRecommendation && !IsReadOnly &&
            RecommendedProductGroups != null && RecommendedProductGroups.Any();

        public InterpretationsContainer CurrentInterpretations
        {
            get => _CurrentInterpretations;
            set
            {
                // HandleCurrentInterpretationsChanged runs after every assignment, even of the
                // same container, so CurrentTakes is refreshed each time the setter is called.
                SetProperty(ref _CurrentInterpretations, value);
                HandleCurrentInterpretationsChanged();
            }
        }

        /// <summary>
        /// Normally set through CurrentInterpretations rather than directly, which keeps it matched
        /// to the current container.
        /// </summary>
        public List<ETakeViewModelBase> CurrentTakes
        {
            get => _CurrentTakes;
            set => SetProperty(ref _CurrentTakes, value);
        }
        #endregion

        #region Dependency property wrappers
        public AnalysisReportSelection CurrentSelection
        {
            get => (AnalysisReportSelection)GetValue(CurrentSelectionProperty);
            set => SetValue(CurrentSelectionProperty, value);
        }

        public bool IsReadOnly
        {
            get => (bool)GetValue(IsReadOnlyProperty);
            set => SetValue(IsReadOnlyProperty, value);
        }

        public bool UseProductRecommendation
        {
            get => (bool)GetValue(UseProductRecommendationProperty);
            set => SetValue(UseProductRecommendationProperty, value);
        }

        public IEnumerable<InterpretationsContainer> InterpretationsList
        {
            get => (IEnumerable<InterpretationsContainer>)GetValue(InterpretationsListProperty);
            set => SetValue(InterpretationsListProperty, value);
        }

        public IEnumerable<SkinConcern> SkinConcerns
        {
            get => (IEnumerable<SkinConcern>)GetValue(SkinConcernsProperty);
            set => SetValue(SkinConcernsProperty, value);
        }

        public ESessionViewModel Session
        {
            get => (ESessionViewModel)GetValue(SessionProperty);
            set => SetValue(SessionProperty, value);
        }

        public IEnumerable<ProductReportGroup> RecommendedProductGroups
        {
            get => (IEnumerable<ProductReportGroup>)GetValue(RecommendedProductGroupsProperty);
            set => SetValue(RecommendedProductGroupsProperty, value);
        }

        public ICommand SaveReportCommand
        {
            get => (ICommand)GetValue(SaveReportCommandProperty);
            set => SetValue(SaveReportCommandProperty, value);
        }

        public ICommand PrintReportCommand
        {
            get => (ICommand)GetValue(PrintReportCommandProperty);
            set => SetValue(PrintReportCommandProperty, value);
        }

        public ICommand EmailReportCommand
        {
            get => (ICommand)GetValue(EmailReportCommandProperty);
            set => SetValue(EmailReportCommandProperty, value);
        }

        public ICommand EditProductRecommendationCommand
        {
            get => (ICommand)GetValue(EditProductRecommendationCommandProperty);
            set => SetValue(EditProductRecommendationCommandProperty, value);
        }

        public ICommand DeleteProductRecommendationCommand
        {
            get => (ICommand)GetValue(DeleteProductRecommendationCommandProperty);
            set => SetValue(DeleteProductRecommendationCommandProperty, value);
        }
        #endregion

        public AnalysisReportControl()
        {
            // This runs before InitializeComponent so the markup first sees the default state:
            // Summary Visible, the other panels and the actions Collapsed. Without it, all four
            // fields would still be Visible when bindings first read them.
            SetCurrentSelectionVisibilities();
            InitializeComponent();
        }

        /// <summary>
        /// At most one of the three panels ends up Visible. A selection matching none of the three
        /// collapses them all. The actions visibility is recalculated here too, because it also
        /// depends on the selection.
        /// </summary>
        private void SetCurrentSelectionVisibilities()
        {
            // Determine which child control is to be shown and update visibility accordingly...
            SummaryVisibility = CurrentSelection == AnalysisReportSelection.Summary ? Visibility.Visible : Visibility.Collapsed;
            DetailsVisibility = CurrentSelection == AnalysisReportSelection.Details ? Visibility.Visible : Visibility.Collapsed;
            ProductRecommendationVisibility = CurrentSelection == AnalysisReportSelection.ProductRecommendation ? Visibility.Visible : Visibility.Collapsed;
            ProductRecommendationActionsVisibility = IsProductRecommendationEditable ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// WPF property callbacks are static, so each one checks the sender type and forwards to an
        /// instance method on that control.
        /// </summary>
        private static void CurrentSelectionPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is AnalysisReportControl reportControl)
            {
                reportControl.OnCurrentSelectionChanged();
            }
        }

        /// <summary>
        /// Selection changes need every visibility refreshed, not only the actions one.
        /// </summary>
        private void OnCurrentSelectionChanged()
        {
            SetCurrentSelectionVisibilities();
        }

        private static void IsReadOnlyPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is AnalysisReportControl reportControl)
            {
                reportControl.OnIsReadOnlyChanged();
            }
        }

        private void OnIsReadOnlyChanged()
        {
            ProductRecommendationActionsVisibility = IsProductRecommendationEditable ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Dispatches group changes to the instance so the actions visibility can react to the
        /// group list becoming empty or non-empty.
        /// </summary>
        private static void RecommendedProductGroupsPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is AnalysisReportControl reportControl)
            {
                reportControl.OnRecommendedProductGroupsChanged();
            }
        }

        /// <summary>
        /// An empty or null group list collapses the actions, even on the recommendation panel when
        /// it is editable.
        /// </summary>
        private void OnRecommendedProductGroupsChanged()
        {
            ProductRecommendationActionsVisibility = IsProductRecommendationEditable ? Visibility.Visible : Visibility.Collapsed;
        }

        private static void InterpretationsListPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is AnalysisReportControl reportControl)
            {
                reportControl.OnInterpretationListChanged();
            }
        }

        /// <summary>
        /// Only a non-empty list changes the current container: with three containers the first
        /// becomes current. A null or empty list leaves CurrentInterpretations and CurrentTakes as
        /// they were.
        /// </summary>
        private void OnInterpretationListChanged()
        {
            var interpretationList = InterpretationsList;
            if (interpretationList != null && interpretationList.Any())
            {
                CurrentInterpretations = interpretationList.First();
            }
        }

        /// <summary>
        /// A null container clears CurrentTakes. Otherwise CurrentTakes takes the container's
        /// Takes, so children bound to it switch to that container's takes.
        /// </summary>
        private void HandleCurrentInterpretationsChanged()
        {
            if (CurrentInterpretations != null)
            {
                CurrentTakes = CurrentInterpretations.Takes;
            }
            else
            {
                CurrentTakes = null;
            }
        }
    }
}
