/*
 * Holds one product category's products for a brand, with a SelectionList that tracks which of
 * them are selected, a separate list of additional products, a points value and active and
 * deletable flags. The counts and Has flags are derived from these lists, so each mutating method
 * raises change notifications for the derived names as well as the changed property. Products and
 * SelectionProducts are both filled from the same input and kept in step by AddProduct and
 * AddProducts. Selection changes inside the SelectionList surface as notifications for the
 * selected count and flag and as the SelectedChanged event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using JALDATIX.Standard.Wrapper;
using CALLAREL.DataModel;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Entities;
using JALDATIX.Standard.Classes;
using CALLAREL.DataModel.Extensions;

namespace CALLAREL.Standard.Evaluators
{
    public sealed class ProductGroup : Notifier
    {
        /// <summary>
        /// Same compare-exchange retry pattern as a lock-free event accessor, so concurrent
        /// subscribe and unsubscribe calls do not overwrite each other.
        /// </summary>
        private EventHandler _selectedChanged;
        public event EventHandler SelectedChanged
        {
            add
            {
                EventHandler handler = _selectedChanged;
                EventHandler comparand;
                do
                {
                    comparand = handler;
                    EventHandler newHandler = (EventHandler)Delegate.Combine(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref _selectedChanged, newHandler, comparand);
                }
                while (handler != comparand);
            }
            remove
            {
                EventHandler handler = _selectedChanged;
                EventHandler comparand;
                do
                {
                    comparand = handler;
                    EventHandler newHandler = (EventHandler)Delegate.Remove(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref _selectedChanged, newHandler, comparand);
                }
                while (handler != comparand);
            }
        }

        /// <summary>
        /// Raw constructor flag; CanDelete combines it with IsActive.
        /// </summary>
        private bool _canDelete;

        private EBrandBase _brand;
        public EBrandBase Brand
        {
            get { return _brand; }
            private set { _brand = value; }
        }

        private ProductCategory _category;
        public ProductCategory Category
        {
            get { return _category; }
            private set { _category = value; }
        }

        /// <summary>
        /// Keeps the caller's order, while the selection list may be sorted by sun protection
        /// factor.
        /// </summary>
        private List<EProductBase> _products;
        public List<EProductBase> Products
        {
            get { return _products; }
            private set { _products = value; }
        }

        private List<EProductBase> _additionalProducts;
        public List<EProductBase> AdditionalProducts
        {
            get { return _additionalProducts; }
            private set { _additionalProducts = value; }
        }

        private SelectionList<ProductCategory, EProductBase> _selectionProducts;
        public SelectionList<ProductCategory, EProductBase> SelectionProducts
        {
            get { return _selectionProducts; }
            private set { _selectionProducts = value; }
        }

        /// <summary>
        /// Yields an empty sequence instead of null when there is no selection list or it has no
        /// SelectedItems.
        /// </summary>
        public IEnumerable<EProductBase> SelectedProducts
        {
            get
            {
                if (SelectionProducts?.SelectedItems is null)
                {
                    return Enumerable.Empty<EProductBase>();
                }
                else
                {
                    return SelectionProducts.SelectedItems;
                }
            }
        }

        /// <summary>
        /// Stored rather than computed; set in the constructor and the add methods, and left at 0
        /// when the constructor gets null products.
        /// </summary>
        private int _numberProducts;
        public int NumberProducts
        {
            get { return _numberProducts; }
            private set { _numberProducts = value; }
        }

        /// <summary>
        /// Counts by enumerating the selection each time it is read.
        /// </summary>
        public int NumberSelectedProducts
        {
            get
            {
                if (SelectedProducts is null)
                {
                    return 0;
                }
                else
                {
                    return SelectedProducts.Count();
                }
            }
        }

        public int NumberAdditionalProducts
        {
            get
            {
                return AdditionalProducts is null ? 0 : AdditionalProducts.Count();
            }
        }

        public bool HasBrand { get { return Brand != null; } }
        public bool HasSelectableProducts { get { return NumberProducts > 0; } }
        public bool HasSelectedProducts { get { return NumberSelectedProducts > 0; } }
        
        public bool HasAdditionalProducts { get { return NumberAdditionalProducts > 0; } }
        public bool HasAnyProducts { get { return HasSelectableProducts || HasAdditionalProducts; } }

        private double _totalPoints;
        public double TotalPoints
        {
            get { return _totalPoints; }
            private set { _totalPoints = value; }
        }

        /// <summary>
        /// Deletable only while inactive: with canDelete true and isActive true this is false, and
        /// after Deactivate it becomes true.
        /// </summary>
        public bool CanDelete
        {
            get { return _canDelete && !IsActive; }
        }

        private bool _isActive;
        public bool IsActive
        {
            get { return _isActive; }
            private set { _isActive = value; }
        }


        public ProductGroup(ProductCategory category, EBrandBase brand, IEnumerable<EProductBase> products = null, double points = 0,
            bool canDelete = false, bool isActive = true)
        {
            Brand = brand;
            Category = category;
            // Copies the input so later additions do not affect the caller's collection.
            if(!(products is null))
            {
                Products = new List<EProductBase>(products);
                NumberProducts = Products.Count();
            }
            else
            {
                Products = new List<EProductBase>();
            }

            // For SPF categories only the sequence handed to the selection list is ordered
            // ascending by SunProtectionFactor; for example inputs with 50, 15, 30 give a
            // selection order of 15, 30, 50 while Products stays 50, 15, 30.
            if (category.IsSPFCategory() && products != null)
            {
                products = products.OrderBy(b => b.SunProtectionFactor);
            }

            SelectionProducts = new SelectionList<ProductCategory, EProductBase>(category, products);
            SelectionProducts.SelectedChanged += SelectionProducts_SelectedChanged;
            AdditionalProducts = new List<EProductBase>();
            TotalPoints = points;
            _canDelete = canDelete;
            IsActive = isActive;
        }

        /// <summary>
        /// Relays selection changes so the selected count and flag are refreshed and
        /// SelectedChanged subscribers are told.
        /// </summary>
        private void SelectionProducts_SelectedChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(nameof(HasSelectedProducts));
            RaisePropertyChanged(nameof(NumberSelectedProducts));
            OnSelectedChanged();
        }

        public void SetBrand(EBrandBase brand)
        {
            Brand = brand;
            RaisePropertyChanged(nameof(Brand));
            RaisePropertyChanged(nameof(HasBrand));
            RaisePropertyChanged(nameof(HasAnyProducts));
        }

        /// <summary>
        /// Copying materialises the sequence; the add methods pass a deferred Except over the
        /// current AdditionalProducts, which is enumerated here before that list is replaced.
        /// </summary>
        public void SetAdditionalProducts(IEnumerable<EProductBase> additionalProducts)
        {
            AdditionalProducts = new List<EProductBase>(additionalProducts);
            RaisePropertyChanged(nameof(AdditionalProducts));
            RaisePropertyChanged(nameof(NumberAdditionalProducts));
            RaisePropertyChanged(nameof(HasAdditionalProducts));
            RaisePropertyChanged(nameof(HasAnyProducts));
        }

        public void ResetAdditionalProducts()
        {
            AdditionalProducts = new List<EProductBase>();
            RaisePropertyChanged(nameof(AdditionalProducts));
            RaisePropertyChanged(nameof(NumberAdditionalProducts));
            RaisePropertyChanged(nameof(HasAdditionalProducts));
            RaisePropertyChanged(nameof(HasAnyProducts));
        }

        public void Activate()
        {
            IsActive = true;
            RaisePropertyChanged(nameof(IsActive));
            RaisePropertyChanged(nameof(HasAnyProducts));
        }

        public void Deactivate()
        {
            IsActive = false;
            RaisePropertyChanged(nameof(IsActive));
            RaisePropertyChanged(nameof(HasAnyProducts));
        }

        /// <summary>
        /// The product goes into both Products and the selection list, then is dropped from the
        /// additional products; for example additional A, B plus added A leaves B. Except also
        /// removes duplicates within the additional list.
        /// </summary>
        public void AddProduct(EProductBase product, bool select=false)
        {
            Products.Add(product);
            SelectionProducts.AddItem(product, select, false);
            NumberProducts = Products.Count;
            var additional = AdditionalProducts.Except(Products);
            SetAdditionalProducts(additional);
            RaisePropertyChanged(nameof(HasSelectedProducts));
            RaisePropertyChanged(nameof(NumberSelectedProducts));
            RaisePropertyChanged(nameof(NumberProducts));
            RaisePropertyChanged(nameof(HasSelectableProducts));
            RaisePropertyChanged(nameof(HasAnyProducts));
            RaisePropertyChanged(nameof(HasAdditionalProducts));
        }

        /// <summary>
        /// Same steps as AddProduct per item, with the additional list filtered and NumberProducts
        /// updated once after the loop.
        /// </summary>
        public void AddProducts(IEnumerable<EProductBase> products, bool select=false)
        {
            foreach (var prod in products)
            {
                Products.Add(prod);
                SelectionProducts.AddItem(prod, select, false);
            }
            var additional = AdditionalProducts.Except(Products);
            SetAdditionalProducts(additional);
            NumberProducts = Products.Count;
            RaisePropertyChanged(nameof(HasSelectedProducts));
            RaisePropertyChanged(nameof(NumberSelectedProducts));
            RaisePropertyChanged(nameof(NumberProducts));
            RaisePropertyChanged(nameof(HasSelectableProducts));
            RaisePropertyChanged(nameof(HasAnyProducts));
            RaisePropertyChanged(nameof(HasAdditionalProducts));
        }

        /// <summary>
        /// Clears every selectable item and reselects those whose wrapped product is in the given
        /// sequence; given products not in the selection list are ignored.
        /// </summary>
        public void SelectProducts(IEnumerable<EProductBase> products)
        {
            foreach (var item in SelectionProducts.SelectableItems)
            {
                // Deselect all
                if (item.IsSelected)
                {
                    item.IsSelected = false;
                }
                // Select those products that are given
                if (products.Contains(item.WrappedValue))
                {
                    item.IsSelected = true;
                }
            }
        }

        private void OnSelectedChanged()
        {
            _selectedChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Reorders the selection list's selectable items; the Products list itself is not
        /// reordered, and the notification is raised under the Products name.
        /// </summary>
        public void SortProductsBySelection()
        {
            SelectionProducts.SortSelectableItemsBySelected();
            RaisePropertyChanged(nameof(Products));
        }
    }
}
