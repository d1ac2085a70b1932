/*
 * A WPF user control that takes a bound sequence of brand view models and publishes a filtered,
 * sorted copy in FilteredBrands for its XAML to display. Assigning BrandList, TextFilter or
 * CurrentSortOrder each leads to Filter, which first narrows by brand name and then orders the
 * matches by the selected SortOrder. The edit, delete, new and debug commands are only held as
 * dependency properties for the host to supply. The constructor fills the sort choices and default
 * order before InitializeComponent, while BrandList is still null.
 */
using JALDATIX.Wpf.UI.Controls;
using HandyControl.Controls;
using CALLAREL.Standard.Definitions.Enums;
using CALLAREL.Standard.ViewModels.Entities.Product;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace CALLAREL.Wpf.Controls
{
    /// <summary>
    /// Interaction logic for BrandOverViewControl.xaml
    /// </summary>
    public partial class BrandOverViewControl : NotifierUserControl
    {
        #region Dependency Properties
        /// <summary>
        /// Its callback reruns filtering only when a different collection is assigned; adding or
        /// removing items inside the same collection does not raise it.
        /// </summary>
        public static readonly DependencyProperty BrandListProperty =
            DependencyProperty.Register(nameof(BrandList),
                typeof(IEnumerable<EBrandViewModel>),
                typeof(BrandOverViewControl),
                new FrameworkPropertyMetadata
                (
                    null,
                    BrandListPropertyChangedCallback
                ));
        /// <summary>
        /// The command properties have no default, so they stay null until the host binds or sets
        /// them.
        /// </summary>
        public static readonly DependencyProperty EditBrandCommandProperty =
            DependencyProperty.Register(nameof(EditBrandCommand),
                typeof(ICommand),
                typeof(BrandOverViewControl),
                new FrameworkPropertyMetadata(null));
        public static readonly DependencyProperty DeleteBrandCommandProperty =
            DependencyProperty.Register(nameof(DeleteBrandCommand),
                typeof(ICommand),
                typeof(BrandOverViewControl),
                new FrameworkPropertyMetadata(null));
        public static readonly DependencyProperty NewBrandCommandProperty =
            DependencyProperty.Register(nameof(NewBrandCommand),
                typeof(ICommand),
                typeof(BrandOverViewControl),
                new FrameworkPropertyMetadata(null));
        public static readonly DependencyProperty DebugCommandProperty =
            DependencyProperty.Register(nameof(DebugCommand),
                typeof(ICommand),
                typeof(BrandOverViewControl),
                new FrameworkPropertyMetadata(null));
        #endregion
        #region private Fields

        /// <summary>
        /// These plain fields back notifying properties raised through SetProperty, unlike the
        /// dependency properties above.
        /// </summary>
        private string _TextFilter;
        private IEnumerable<SortOrder> _SortOrders;
        private SortOrder _CurrentSortOrder;
        private IEnumerable<EBrandViewModel> _FilteredBrands;
        #endregion

        #region Public Properties

        /// <summary>
        /// Always false.
        /// </summary>
        public bool IsDebug => false;

        public string TextFilter
        {
            get { return _TextFilter; }
            set
            {
                // SetProperty is not checked here, so assigning the same text still refilters.
                SetProperty(ref _TextFilter, value);
                HandleTextFilterChanged();
            }
        }

        public IEnumerable<SortOrder> SortOrders
        {
            get { return _SortOrders; }
            set { SetProperty(ref _SortOrders, value); }
        }

        public SortOrder CurrentSortOrder
        {
            get { return _CurrentSortOrder; }
            set
            {
                // Filtering reruns only when SetPropertyWhenChanged returns true.
                if (SetPropertyWhenChanged(ref _CurrentSortOrder, value))
                {
                    HandleCurrentSortOrderChanged();
                }
            }
        }

        public IEnumerable<EBrandViewModel> FilteredBrands
        {
            get { return _FilteredBrands; }
            set
            {
                SetProperty(ref _FilteredBrands, value);
            }
        }

        public IEnumerable<EBrandViewModel> BrandList
        {
            get { return (IEnumerable<EBrandViewModel>)GetValue(BrandListProperty); }
            set { SetValue(BrandListProperty, value); }
        }

        public ICommand EditBrandCommand
        {
            get { return (ICommand)GetValue(EditBrandCommandProperty); }
            set { SetValue(EditBrandCommandProperty, value); }
        }

        public ICommand DeleteBrandCommand
        {
            get { return (ICommand)GetValue(DeleteBrandCommandProperty); }
            set { SetValue(DeleteBrandCommandProperty, value); }
        }

        public ICommand NewBrandCommand
        {
            get { return (ICommand)GetValue(NewBrandCommandProperty); }
            set { SetValue(NewBrandCommandProperty, value); }
        }

        public ICommand DebugCommand
        {
        get { return (ICommand)GetValue(DebugCommandProperty); }
        set { SetValue(DebugCommandProperty, value); }
        }
        #endregion

        #region Lifecycle

        public BrandOverViewControl()
        {
            // Lists every SortOrder member for a sort selector.
            SortOrders = System.Enum.GetValues(typeof(SortOrder)).Cast<SortOrder>();
            // Setting this runs Filter, which returns at once because BrandList is not yet set.
            CurrentSortOrder = SortOrder.ByDateTimeDescending;
            InitializeComponent();
        }
        private static void BrandListPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is BrandOverViewControl usc)
            {
                usc.OnBrandListPropertyChanged();
            }
        }

        private void OnBrandListPropertyChanged()
        {
            // A null or empty BrandList yields an empty list.
            if (BrandList is not null && BrandList.Any())
            {
                Filter();
            }
            else
            {
                FilteredBrands = new List<EBrandViewModel>();
            }
        }

        private void HandleTextFilterChanged()
        {
            Filter();
        }

        private void HandleCurrentSortOrderChanged()
        {
            Filter();
        }

        private void Filter()
        {
            // Invoke runs the work synchronously on the control's dispatcher thread, so
            // FilteredBrands is assigned there even if a setter is called from another thread.
            base.Dispatcher.Invoke(() =>
            {
                // A null BrandList leaves FilteredBrands as it was.
                if (BrandList == null)
                {
                    return;
                }

                var filteredBrands = FilterBrands(BrandList);

                if (filteredBrands.Any())
                {
                    var sortedBrands = SortBrands(filteredBrands);
                    FilteredBrands = sortedBrands;
                }
                else
                {
                    // When nothing matches, FilteredBrands becomes null rather than an empty
                    // sequence.
                    FilteredBrands = null;
                }
            });
        }

        private IEnumerable<EBrandViewModel> FilterBrands(IEnumerable<EBrandViewModel> brands)
        {
            // A null, empty or whitespace-only filter keeps every brand, copied into a new list.
            if (String.IsNullOrWhiteSpace(TextFilter))
            {
                return brands.ToList();
            }

            // A brand matches when its Name contains the filter ignoring case, so "ac" matches
            // "Acme"; a null Name never matches. The query is lazy: Any in Filter and the later
            // sort each enumerate it and read TextFilter at that moment.
            return brands.Where(x =>
                    new string[] { x.Name }
                    .Any(a => a != null && a.Contains(TextFilter, StringComparison.OrdinalIgnoreCase)));
        }

        private IEnumerable<EBrandViewModel> SortBrands(IEnumerable<EBrandViewModel> brands)
        {
            // OrderBy and OrderByDescending are stable, so brands with equal Created or Name keep
            // their input order. Name uses the default string comparer. A value outside the four
            // arms leaves the order unchanged.
            IEnumerable<EBrandViewModel> result = CurrentSortOrder switch
            {
                SortOrder.ByDateTimeAscending => brands.OrderBy(x => x.Created),
                SortOrder.ByDateTimeDescending => brands.OrderByDescending(x => x.Created),
                SortOrder.ByAlphabetAscending => brands.OrderBy(x => x.Name),
                SortOrder.ByAlphabetDescending => brands.OrderByDescending(x => x.Name),
                _ => brands.ToList()
            };

            // The returned ordering is deferred, so FilteredBrands holds a query that is evaluated
            // again each time it is enumerated.
            return result;
        }

        #endregion
    }
}
