/*
 * Code-behind for a WPF control that lists products, lets the user filter, sort and select them,
 * and reports the selection back. Each EProduct in ProductList is wrapped in a
 * SelectionWrapper<EProductViewModel> and kept in _allProducts. FilteredProducts is rebuilt from
 * that list by Filter, which applies the text filter and then the current sort order. Selection
 * changes on any wrapper flow through HandleSelectedChanged into the SelectedProducts dependency
 * property, whose change callback raises SelectedProductsChanged. A new ProductList unhooks the
 * old wrappers, builds new ones, recomputes the selection, filters, and then raises
 * ProductListPopulated.
 */
using JALDATIX.Standard.Classes;
using JALDATIX.Standard.Wrapper;
using Microsoft.Win32;
using CALLAREL.DataModel;
using CALLAREL.DataModel.Entities;
using CALLAREL.Localization;
using CALLAREL.Standard.Definitions.Enums;
using CALLAREL.Standard.Extensions;
using CALLAREL.Standard.ViewModels.Entities.Product;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;

namespace CALLAREL.Wpf.Controls
{
    /// <summary>
    /// Interaction logic for ProductOverViewControl.xaml
    /// </summary>
    public partial class ProductOverViewControl
    {
        /// <summary>
        ///     Event is raised when Filter is applied and <see cref="FilteredProducts" /> list is populated.
        /// </summary>
        public event EventHandler ProductListPopulated;

        /// <summary>
        ///     Event is raised when the selection has changed.
        /// </summary>
        public event EventHandler<SelectedProductsChangedEventArgs> SelectedProductsChanged;

        /// <summary>
        ///     Controls whether all available products are shown with selected products at the top or only the selected products
        ///     are shown.
        /// </summary>
        public static readonly DependencyProperty SelectionOnlyProperty = DependencyProperty.Register("SelectionOnly", typeof(bool), typeof(ProductOverViewControl), new FrameworkPropertyMetadata(false));

        /// <summary>
        /// When true, SortProducts puts selected products ahead of unselected ones and applies the
        /// current sort order within each group.
        /// </summary>
        public static readonly DependencyProperty OrderSelectedFirstProperty = DependencyProperty.Register("OrderSelectedFirst", typeof(bool), typeof(ProductOverViewControl), new FrameworkPropertyMetadata(false));

        /// <summary>
        ///     List of <see cref="CALLAREL.DataModel.Entities.EProduct" />s to present.
        /// </summary>
        public static readonly DependencyProperty ProductListProperty =
           DependencyProperty.Register(
              "ProductList", typeof(IEnumerable<EProductBase>),
              typeof(ProductOverViewControl),
              new FrameworkPropertyMetadata(null, ProductListPropertyChangedCallback));

        /// <summary>
        ///     Determines how much of the Product information is presented. <see cref="ProductPresentation" />
        /// </summary>
        public static readonly DependencyProperty ProductPresentationProperty =
           DependencyProperty.Register(
              "ProductPresentation", typeof(ProductPresentation),
              typeof(ProductOverViewControl),
              new FrameworkPropertyMetadata(ProductPresentation.Full));

        /// <summary>
        ///     <see cref="CALLAREL.DataModel.Entities.EProduct" />(s) that are selected/marked
        /// </summary>
        public static readonly DependencyProperty SelectedProductsProperty =
           DependencyProperty.Register(
                   "SelectedProducts",
                   typeof(IEnumerable<EProductBase>),
                   typeof(ProductOverViewControl),
                   new FrameworkPropertyMetadata(null, SelectedProductsPropertyChangedCallback));

        /// <summary>
        ///     The Label of the Button. The default Label of the Button is <see cref="UIText.Label_New" />.
        /// </summary>
        public static readonly DependencyProperty NewProductButtonLabelProperty =
           DependencyProperty.Register(
              "NewProductButtonLabel",
              typeof(string),
              typeof(ProductOverViewControl),
              new FrameworkPropertyMetadata(UIText.Label_New));

        /// <summary>
        ///     Command that is called when a Product is selected/marked in the Overview
        /// </summary>
        public static readonly DependencyProperty ProductSelectedCommandProperty =
           DependencyProperty.Register(
                                "ProductSelectedCommand",
                                typeof(System.Windows.Input.ICommand),
                                typeof(ProductOverViewControl),
                                new FrameworkPropertyMetadata(null));

        /// <summary>
        ///     Command that is called when a Product is to be duplicated.
        /// </summary>
        public static readonly DependencyProperty DuplicateProductCommandProperty =
           DependencyProperty.Register(
                                   "DuplicateProductCommand",
                                   typeof(System.Windows.Input.ICommand),
                                   typeof(ProductOverViewControl),
                                   new FrameworkPropertyMetadata(null));

        /// <summary>
        ///     Command that is called the <see cref="NewProductButtonLabel" /> is clicked.
        /// </summary>
        public static readonly DependencyProperty NewProductCommandProperty =
           DependencyProperty.Register(
                                "NewProductCommand",
                                typeof(System.Windows.Input.ICommand),
                                typeof(ProductOverViewControl),
                                new FrameworkPropertyMetadata(null));

        /// <summary>
        ///     Command that is called when a Filter is applied.
        /// </summary>
        public static readonly DependencyProperty FilterCommandProperty =
           DependencyProperty.Register(
                                   "FilterCommand",
                                   typeof(System.Windows.Input.ICommand),
                                   typeof(ProductOverViewControl),
                                   new FrameworkPropertyMetadata(null));

        /// <summary>
        ///     Command that is called when Products are to be deleted via <see cref="ProductPresentation.DeletableAndSelectable" />
        /// </summary>
        public static readonly DependencyProperty DeleteSelectedProductsCommandProperty =
           DependencyProperty.Register(
                                   "DeleteSelectedProductsCommand",
                                   typeof(System.Windows.Input.ICommand),
                                   typeof(ProductOverViewControl),
                                   new FrameworkPropertyMetadata(null));

        /// <summary>
        ///     Command to be executed when Debug Mode is triggered
        /// </summary>
        public static readonly DependencyProperty DebugCommandProperty =
           DependencyProperty.Register(
                                   "DebugCommand",
                                   typeof(System.Windows.Input.ICommand),
                                   typeof(ProductOverViewControl),
                                   new FrameworkPropertyMetadata(null));

        public bool IsDebug { get => false; }

        /// <summary>
        /// Text matched case-insensitively as a substring of each product's Name by FilterProducts.
        /// </summary>
        private string _TextFilter;
        
        /// <summary>
        /// Filled by the constructor with every value of the SortOrder enum.
        /// </summary>
        private IEnumerable<SortOrder> _SortOrders;
        private SortOrder _CurrentSortOrder;
        /// <summary>
        /// Master list with one wrapper per EProduct in ProductList, each subscribed to
        /// Wrapper_SelectedChanged. It stays null until ProductList first changes, and Filter does
        /// nothing while it is null.
        /// </summary>
        private List<SelectionWrapper<EProductViewModel>> _allProducts;
        /// <summary>
        /// Derived view of _allProducts. Each Filter call assigns a new list instead of changing
        /// the old one.
        /// </summary>
        private List<SelectionWrapper<EProductViewModel>> _FilteredProducts;
        private int _NumberSelectedProducts;
        /// <summary>
        /// Filter runs triggered by TextFilter changes are scheduled through this debouncer rather
        /// than run directly.
        /// </summary>
        private readonly DebounceDispatcher _debouncer = new DebounceDispatcher(500);

        public string TextFilter
        {
            get => _TextFilter;
            set
            {
                // Filtering is scheduled on every set, even when the value is unchanged.
                SetProperty(ref _TextFilter, value, nameof(TextFilter));
                HandleTextFilterChanged();
            }
        }

        public IEnumerable<SortOrder> SortOrders
        {
            get => _SortOrders;
            set => SetProperty(ref _SortOrders, value, nameof(SortOrders));
        }

        public SortOrder CurrentSortOrder
        {
            get => _CurrentSortOrder;
            set
            {
                // Re-filters only when the setter reports an actual change, so assigning the
                // current order again does not re-sort.
                if (SetPropertyWhenChanged(ref _CurrentSortOrder, value, nameof(CurrentSortOrder)))
                {
                    HandleCurrentSortOrderChanged();
                }
            }
        }

        public List<SelectionWrapper<EProductViewModel>> FilteredProducts
        {
            get => _FilteredProducts;
            set => SetProperty(ref _FilteredProducts, value, nameof(FilteredProducts));
        }

        public int NumberSelectedProducts
        {
            get => _NumberSelectedProducts;
            set
            {
                SetProperty(ref _NumberSelectedProducts, value, nameof(NumberSelectedProducts));
                // AnyProductsSelected is computed from this value, so its change notification must
                // be raised alongside.
                RaisePropertyChanged(() => AnyProductsSelected);
            }
        }

        /// <summary>
        /// True exactly when at least one wrapper in _allProducts is selected, as counted by
        /// HandleSelectedChanged.
        /// </summary>
        public bool AnyProductsSelected => NumberSelectedProducts > 0;

        public bool SelectionOnly
        {
            get => (bool)GetValue(SelectionOnlyProperty);
            set => SetValue(SelectionOnlyProperty, value);
        }

        public bool OrderSelectedFirst
        {
            get => (bool)GetValue(OrderSelectedFirstProperty);
            set => SetValue(OrderSelectedFirstProperty, value);
        }

        /// <summary>
        /// Any assignment runs OnProductListChanged through the registered callback, which rebuilds
        /// all wrappers.
        /// </summary>
        public IEnumerable<EProductBase> ProductList
        {
            get => (IEnumerable<EProductBase>)GetValue(ProductListProperty);
            set => SetValue(ProductListProperty, value);
        }

        public ProductPresentation ProductPresentation
        {
            get => (ProductPresentation)GetValue(ProductPresentationProperty);
            set => SetValue(ProductPresentationProperty, value);
        }

        /// <summary>
        /// Written by HandleSelectedChanged from the wrappers' IsSelected flags. Each assignment
        /// fires the property's callback, which raises SelectedProductsChanged.
        /// </summary>
        public IEnumerable<EProductBase> SelectedProducts
        {
            get => (IEnumerable<EProductBase>)GetValue(SelectedProductsProperty);
            set => SetValue(SelectedProductsProperty, value);
        }

        public string NewProductButtonLabel
        {
            get => (string)GetValue(NewProductButtonLabelProperty);
            set => SetValue(NewProductButtonLabelProperty, value);
        }

        public System.Windows.Input.ICommand ProductSelectedCommand
        {
            get => (System.Windows.Input.ICommand)GetValue(ProductSelectedCommandProperty);
            set => SetValue(ProductSelectedCommandProperty, value);
        }

        public System.Windows.Input.ICommand DuplicateProductCommand
        {
            get => (System.Windows.Input.ICommand)GetValue(DuplicateProductCommandProperty);
            set => SetValue(DuplicateProductCommandProperty, value);
        }

        public System.Windows.Input.ICommand NewProductCommand
        {
            get => (System.Windows.Input.ICommand)GetValue(NewProductCommandProperty);
            set => SetValue(NewProductCommandProperty, value);
        }

        public System.Windows.Input.ICommand FilterCommand
        {
            get => (System.Windows.Input.ICommand)GetValue(FilterCommandProperty);
            set => SetValue(FilterCommandProperty, value);
        }

        public System.Windows.Input.ICommand DeleteSelectedProductsCommand
        {
            get => (System.Windows.Input.ICommand)GetValue(DeleteSelectedProductsCommandProperty);
            set => SetValue(DeleteSelectedProductsCommandProperty, value);
        }

        public System.Windows.Input.ICommand DebugCommand
        {
            get => (System.Windows.Input.ICommand)GetValue(DebugCommandProperty);
            set => SetValue(DebugCommandProperty, value);
        }

        public ProductOverViewControl()
        {
            // SortOrders and CurrentSortOrder are set before InitializeComponent. At this point
            // _allProducts is null, so the Filter triggered by the sort order setter returns
            // immediately.
            SortOrders = Enum.GetValues(typeof(SortOrder)).Cast<SortOrder>();
            CurrentSortOrder = SortOrder.ByDateTimeDescending;
            InitializeComponent();
        }

        private static void ProductListPropertyChangedCallback(
                                                       DependencyObject d,
                                                       DependencyPropertyChangedEventArgs e)
        {
            // The callback is static, so it finds the owning control through the pattern match and
            // forwards to its instance method.
            if (d is ProductOverViewControl control)
            {
                control.OnProductListChanged();
            }
        }

        private static void SelectedProductsPropertyChangedCallback(
                                                            DependencyObject d,
                                                            DependencyPropertyChangedEventArgs e)
        {
            if (d is ProductOverViewControl control)
            {
                control.OnSelectedProductsChanged();
            }
        }

        /// <summary>
        /// Rebuilds the master list whenever ProductList is replaced. A non-empty list goes through
        /// unsubscribe, wrap, subscribe, recompute selection, filter, and raise
        /// ProductListPopulated, in that order. A null or empty list clears both lists and the
        /// selection without raising the event.
        /// </summary>
        private void OnProductListChanged()
        {
            if (ProductList != null && ProductList.Any())
            {
                // Detaches the old wrappers first so that they no longer call into this control
                // after being replaced.
                if (_allProducts != null && _allProducts.Any())
                {
                    foreach (var wrapper in _allProducts)
                    {
                        wrapper.SelectedChanged -= Wrapper_SelectedChanged;
                    }
                }

                // Only items that are EProduct instances are kept. For example, four EProductBase
                // items of which three are EProduct give three wrappers. The wrappers are new, so
                // selection held by the previous wrappers is not carried over; SetSelectedProducts
                // can mark products again.
                _allProducts = ProductList.Where(x => x is EProduct).Select(x => new SelectionWrapper<EProductViewModel>(new EProductViewModel(x as EProduct))).ToList();

                foreach (var wrapper in _allProducts)
                {
                    wrapper.SelectedChanged += Wrapper_SelectedChanged;
                }
                // Recomputes SelectedProducts from the new wrappers before filtering, so the
                // selected-first ordering and the count match the new list.
                HandleSelectedChanged();
                Filter();
                OnProductListPopulatedEvent();
            }
            else
            {
                // Both lists become empty rather than null, so Filter and HandleSelectedChanged
                // keep working, and the selection recomputes to nothing.
                _allProducts = new List<SelectionWrapper<EProductViewModel>>();
                FilteredProducts = new List<SelectionWrapper<EProductViewModel>>();
                HandleSelectedChanged();
            }
        }

        private void Wrapper_SelectedChanged(object sender, EventArgs e)
        {
            HandleSelectedChanged();
        }

        private void HandleSelectedChanged()
        {
            // Assigns a deferred LINQ query over _allProducts rather than a snapshot, so each
            // enumeration reflects the wrappers' current IsSelected values. Because a new query
            // object is assigned on each call, the dependency property sees a change and raises
            // SelectedProductsChanged every time.
            SelectedProducts = _allProducts.Where(x => x.IsSelected).Select(x => x.WrappedValue.EProduct);
            // Count enumerates the query once to feed NumberSelectedProducts and
            // AnyProductsSelected.
            NumberSelectedProducts = SelectedProducts.Count();
        }

        private void OnSelectedProductsChanged()
        {
            OnSelectedProductsChangedEvent();
        }

        private void HandleTextFilterChanged()
        {
            // Text changes go through the debouncer, while sort changes and list changes call
            // Filter directly.
            _debouncer.Debounce(() => Filter());
        }

        private void HandleCurrentSortOrderChanged()
        {
            Filter();
        }

        private void Filter()
        {
            // Runs through the control's Dispatcher so that FilteredProducts is assigned on the UI
            // thread, whichever thread calls Filter.
            Dispatcher.Invoke(() =>
            {
                // No ProductList has been applied yet, so there is nothing to filter.
                if (_allProducts is null) return;
                var filteredProduct = FilterProducts(_allProducts);
                // An empty result skips sorting and publishes an empty list.
                if (filteredProduct.Any())
                {
                    FilteredProducts = SortProducts(filteredProduct).ToList();
                }
                else
                {
                    FilteredProducts = new List<SelectionWrapper<EProductViewModel>>();
                }
            });
        }

        private IEnumerable<SelectionWrapper<EProductViewModel>> FilterProducts(IEnumerable<SelectionWrapper<EProductViewModel>> products)
        {
            // A null, empty or whitespace-only filter keeps every product, returned as a copied
            // list.
            if (string.IsNullOrWhiteSpace(TextFilter))
            {
                return products.ToList();
            }
            else
            {
                // Only the Name is checked, and a null Name never matches. For example, the filter
                // "ab" matches "Cable" because the comparison ignores case. Without ToList, the
                // query is deferred and reads TextFilter when it is enumerated.
                return products.Where(x => new string[] { x.WrappedValue.Name }
                                        .Any(a => a is not null && a.Contains(TextFilter, StringComparison.OrdinalIgnoreCase)));
            }
        }

        private IEnumerable<SelectionWrapper<EProductViewModel>> SortProducts(IEnumerable<SelectionWrapper<EProductViewModel>> products)
        {
            // Ordering descending on the bool IsSelected puts true first. For example, with
            // ByDateTimeDescending, a selected product created in 2020 comes before an unselected
            // one created in 2021.
            if (OrderSelectedFirst)
            {
                return CurrentSortOrder switch
                {
                    SortOrder.ByDateTimeAscending => products.OrderByDescending(x => x.IsSelected).ThenBy(x => x.WrappedValue.Created),
                    SortOrder.ByDateTimeDescending => products.OrderByDescending(x => x.IsSelected).ThenByDescending(x => x.WrappedValue.Created),
                    SortOrder.ByAlphabetAscending => products.OrderByDescending(x => x.IsSelected).ThenBy(x => x.WrappedValue.Name),
                    SortOrder.ByAlphabetDescending => products.OrderByDescending(x => x.IsSelected).ThenByDescending(x => x.WrappedValue.Name),
                    _ => products.ToList(),
                };
            }
            else
            {
                // Plain ordering by Created or Name. Any SortOrder value not listed here falls to
                // the default arm, which returns the products unsorted in list order.
                return CurrentSortOrder switch
                {
                    SortOrder.ByDateTimeAscending => products.OrderBy(x => x.WrappedValue.Created),
                    SortOrder.ByDateTimeDescending => products.OrderByDescending(x => x.WrappedValue.Created),
                    SortOrder.ByAlphabetAscending => products.OrderBy(x => x.WrappedValue.Name),
                    SortOrder.ByAlphabetDescending => products.OrderByDescending(x => x.WrappedValue.Name),
                    _ => products.ToList(),
                };
            }
        }

        /// <summary>
        /// Clears only the selected products that are currently visible in FilteredProducts, so
        /// selected products hidden by the text filter stay selected. The handler is detached
        /// around each flip, so the selection is recomputed once at the end rather than once per
        /// product. The list is not re-sorted afterwards.
        /// </summary>
        private void DeselectAllButton_Click(object sender, RoutedEventArgs e)
        {
            var selectedProducts = FilteredProducts.Where(x => x.IsSelected).ToList();
            if (selectedProducts.Any())
            {
                foreach (var product in selectedProducts)
                {
                    product.SelectedChanged -= Wrapper_SelectedChanged;
                    product.IsSelected = false;
                    product.SelectedChanged += Wrapper_SelectedChanged;
                }
                HandleSelectedChanged();
            }
        }

        private void OnProductListPopulatedEvent()
        {
            // Raised only after a non-empty ProductList has been wrapped and filtered.
            ProductListPopulated?.Invoke(this, EventArgs.Empty);
        }

        private void OnSelectedProductsChangedEvent()
        {
            // The event args carry the current SelectedProducts query, which callers can enumerate
            // to read the selection at that time.
            SelectedProductsChanged?.Invoke(this, new SelectedProductsChangedEventArgs(SelectedProducts));
        }

        /// <summary>
        /// Marks as selected every wrapper whose EProduct is in products, using the default
        /// equality of the products. It never clears existing selections. A non-empty argument
        /// requires that ProductList has already been applied, because it iterates _allProducts. A
        /// null or empty argument only re-filters.
        /// </summary>
        public void SetSelectedProducts(IEnumerable<EProductBase> products)
        {
            if (products != null && products.Any())
            {
                foreach (var item in this._allProducts)
                {
                    if (products.Contains(item.WrappedValue.EProduct))
                    {
                        item.IsSelected = true;
                    }
                }
            }

            // Re-filters so that the selected-first ordering, when enabled, reflects the newly
            // marked products.
            this.Filter();
        }
    }
}
