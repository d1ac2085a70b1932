using JALDATIX.Wpf.UI.Controls;
using MvvmCross.Platforms.Wpf.Views;
using MvvmCross;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Serializables.Settings;
using CALLAREL.Standard.Helpers;
using CALLAREL.Standard.Inventories;
using CALLAREL.Standard.ViewModels;
using CALLAREL.Wpf.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace CALLAREL.Wpf.Views
{
    /// <summary>
    /// Represents the view for selecting skin concerns
    /// </summary>
    public partial class SelectSkinConcernsView : MvxWpfView, INotifyPropertyChanged
    {
        #region Fields and properties

        private SkinConcern _ClickedSkinConcern;
        /// <summary>
        /// Gets or sets the clicked skin concern.
        /// </summary>
        /// <value>
        /// The clicked skin concern.
        /// </value>
        public SkinConcern ClickedSkinConcern
        {
            get => _ClickedSkinConcern;
            set 
            { 
                _ClickedSkinConcern = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ClickedSkinConcern)));
            }
        }

        private int _SelectedConcernsCount;
        /// <summary>
        /// Gets or sets the count of selected concerns.
        /// </summary>
        /// <value>
        /// The count of selected concerns.
        /// </value>
        public int SelectedConcernsCount
        {
            get => _SelectedConcernsCount;
            set
            {
                _SelectedConcernsCount = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SelectedConcernsCount)));
            }
        }

        private bool _ShowInformation;
        /// <summary>
        /// Gets or sets a value indicating whether [show information].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [show information]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowInformation
        {
            get => _ShowInformation;
            set
            {
                _ShowInformation = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ShowInformation)));
            }
        }


        #endregion

        #region Events

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectSkinConcernsView"/> class.
        /// </summary>
        public SelectSkinConcernsView()
        {
            // The setting is honoured only in advanced mode; otherwise information is always
            // shown. Set before InitializeComponent so the markup reads it at load.
            if (SettingsHelper.IsAdvancedSettingsActive)
            {
                ConcernSettings concernSettings = SettingsHelper.LoadApplicationSetting<ConcernSettings>();
                ShowInformation = concernSettings.ShowInformation;
            }
            else
            {
                ShowInformation = true;
            }

            InitializeComponent();
        }

        #endregion

        #region Event handler

        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender is ListBox listbox)
            {
                // update the count
                SelectedConcernsCount = listbox.SelectedItems.Count;

                if (ViewModel is SelectSkinConcernsViewModel viewmodel)
                {
                    // update the selected concerns
                    viewmodel.SelectedSkinConcerns = new ObservableCollection<SkinConcern>();
                    foreach (SkinConcern skinConcern in listbox.SelectedItems)
                    {
                        viewmodel.SelectedSkinConcerns.Add(skinConcern);
                    }
                }
            }
        }

        private void InfoButton_Click(object sender, RoutedEventArgs e)
        {
            if (sender is FrameworkElement frameworkElement)
            {
                // when the user clicks on the info button, show the concern info drawer
                if (frameworkElement.DataContext is SkinConcern skinConcern)
                {
                    // The button's DataContext is the concern from the item template. It is stored
                    // before the drawer opens so the drawer shows this concern.
                    ClickedSkinConcern = skinConcern;
                    Drawer_ConcernsInfo.IsOpen = true;
                }
            }
        }

        private void ListBox_Loaded(object sender, RoutedEventArgs e)
        {
            if (sender is ListBox listbox)
            {
                if (ViewModel is SelectSkinConcernsViewModel viewmodel)
                {
                    // Order matters: the items are set first, then the selection is reset, then
                    // the session's concerns are selected.
                    List<SkinConcern> concerns = new List<SkinConcern>();

                    if (SettingsHelper.IsAdvancedSettingsActive)
                    {
                        // load the concern settings and set all skin concerns to those shown concerns
                        ConcernSettings concernSettings = SettingsHelper.LoadApplicationSetting<ConcernSettings>();
                        // Advanced mode offers only the concerns listed in the settings; otherwise
                        // every SkinConcern value is offered in enum order.
                        concerns = concernSettings.ShownConcerns;
                    }
                    else
                    {
                        // show all concerns
                        concerns = Enum.GetValues(typeof(SkinConcern)).Cast<SkinConcern>().ToList();
                    }

                    // set the all skin concerns
                    viewmodel.AllSkinConcerns = new ObservableCollection<SkinConcern>(concerns);

                    // initialize the observable selected skin concerns collection
                    viewmodel.SelectedSkinConcerns = new ObservableCollection<SkinConcern>();

                    // set the pre selected skin concerns
                    AnalysisSessionInventory analysisSessionInventory = MvvmCross.Mvx.IoCProvider.Resolve<AnalysisSessionInventory>();
                    // Each SelectedItems.Add raises SelectionChanged, which rebuilds the view
                    // model's selection and the count, so the session's concerns reach the view
                    // model without copying them here. This runs again on every load.
                    if (analysisSessionInventory.SelectedSkinConcerns != null)
                    {
                        foreach (SkinConcern skinConcern in analysisSessionInventory.SelectedSkinConcerns)
                        {
                            listbox.SelectedItems.Add(skinConcern);
                        }
                    }
                }
            }
        }

        #endregion
    }
}
