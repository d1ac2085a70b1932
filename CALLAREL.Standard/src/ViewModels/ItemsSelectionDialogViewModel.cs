using JALDATIX.Standard.Services;
using JALDATIX.Standard.Wrapper;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using CALLAREL.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CALLAREL.Standard.ViewModels
{
	/// <summary>
	/// Represents the view model for an items selection dialog.<br />
	/// Use <see cref="ItemsSelectionDialogVMParameters" /> as constructur paramater.
	/// </summary>
	public class ItemsSelectionDialogViewModel : MvxViewModel<ItemsSelectionDialogVMParameters>
	{
		private readonly IMvxNavigationService _navigationService;

		private INotificationService _notificationService;

		private ItemsSelectionDialogVMParameters _parameters;

		private List<SelectionWrapperBase> _selectionItems;

		private int _maxSelection;

		private int _numberItemsSelected;

		/// <summary>
		/// Gets the view model parameters.
		/// </summary>
		public ItemsSelectionDialogVMParameters Parameters
		{
			get => _parameters;
			set { SetProperty(ref _parameters, value); }
		}

		/// <summary>
		/// Gets the list of items to select from.
		/// </summary>
		public List<SelectionWrapperBase> SelectionItems
		{
			get => _selectionItems;
			set { SetProperty(ref _selectionItems, value); }
		}

		/// <summary>
		/// Gets the maximum number of items selection possible
		/// </summary>
		public int MaxSelection
		{
			get => _maxSelection;
			set
			{
				SetProperty(ref _maxSelection, value);
				// CanSelect depends on both properties, so each setter raises it to keep bindings
				// that disable further picking current.
				RaisePropertyChanged(() => CanSelect);
			}
		}

		/// <summary>
		/// Gets the number of currently selected items.
		/// </summary>
		public int NumberItemsSelected
		{
			get => _numberItemsSelected;
			set
			{
				SetProperty(ref _numberItemsSelected, value);
				RaisePropertyChanged(() => CanSelect);
			}
		}

		/// <summary>
		/// Gets whether or not item selection is possible based on the current number of selected items and the maximum number of items selection possible.
		/// </summary>
		public bool CanSelect => NumberItemsSelected < MaxSelection;

		/// <summary>
		/// Instantiates a new instance of <see cref="ItemsSelectionDialogViewModel" />.
		/// </summary>
		/// <param name="navigationService"><see cref="IMvxNavigationService" /> injected by MvvmCross.</param>
		/// <param name="notificationService"><see cref="INotificationService" /> used to show warnings.</param>
		/// <exception cref="ArgumentNullException">A service is null.</exception>
		public ItemsSelectionDialogViewModel(IMvxNavigationService navigationService, INotificationService notificationService)
		{
			_navigationService = navigationService ?? throw new ArgumentNullException(nameof(navigationService));
			_notificationService = notificationService ?? throw new ArgumentNullException(nameof(notificationService));
		}

		/// <summary>
		/// Will be called by MvvmCross during navigation.
		/// </summary>
		public override void Prepare(ItemsSelectionDialogVMParameters parameters)
		{
			Parameters = parameters;
			// Every item is wrapped as object so the selection result can hand back the caller's
			// own values through WrappedValue.
			List<SelectionWrapper<object>> selectableList = (from c in Parameters.Items select new SelectionWrapper<object>(c)).ToList();

			// PreselectedItems may be null, meaning nothing starts selected; matching uses
			// Contains, so the caller's equality decides which items are ticked.
			if (Parameters.PreselectedItems != null)
			{
				foreach (SelectionWrapper<object> item in selectableList)
				{
					if (Parameters.PreselectedItems.Contains(item.WrappedValue))
					{
						item.IsSelected = true;
					}
				}
			}

			// Handlers are attached only after preselection, so ticking preselected items raises
			// no count updates before SelectionItems is assigned.
			foreach (SelectionWrapper<object> item in selectableList)
			{
				item.SelectedChanged += OnSelectedChanged;
			}

			SelectionItems = selectableList.Cast<SelectionWrapperBase>().ToList();

			// The count is set before MaxSelection, so CanSelect is raised with the final values
			// once both are set; with 3 preselected and a maximum of 3, CanSelect is false.
			NumberItemsSelected = SelectionItems.Where((SelectionWrapperBase c) => c.IsSelected).Count();
			MaxSelection = Parameters.MaxSelection;
		}

		/// <summary>
		/// The count is recomputed over the whole list rather than adjusted by one, so it stays
		/// right however many items change.
		/// </summary>
		private void OnSelectedChanged(object sender, EventArgs e)
		{
			NumberItemsSelected = SelectionItems.Where((SelectionWrapperBase c) => c.IsSelected).Count();
		}

		/// <summary>
		/// Will be called by MvvmCross during navigation.
		/// </summary>
		public override Task Initialize()
		{
			return base.Initialize();
		}

		/// <summary>
		/// Provides a command to close the view.
		/// </summary>
		public IMvxCommand CloseCommand => new MvxCommand(Close);

		/// <summary>
		/// Closes the view.
		/// </summary>
		public async void Close()
		{
			_ = await _navigationService.Close(this);
		}

		/// <summary>
		/// Provides a command to accept the current data and close the view.
		/// </summary>
		public IMvxCommand AcceptCommand => new MvxCommand(Accept);

		/// <summary>
		/// Accepts the current data and closes the view.
		/// </summary>
		public async void Accept()
		{
			// Too few picks shows a warning for 5 and leaves the dialog open with the selection
			// untouched.
			if (NumberItemsSelected < Parameters.MinSelection)
			{
				string message = string.Format(StatusMessages.FormatText_AtLeastNumberActivated, Parameters.MinSelection, UIText.Label_ItemsSingularPlural);
				_notificationService.ShowNotification(NotificationSeverity.Warning, message, 5);
				return;
			}

			// SelectedItems is a deferred query, so it reads IsSelected when the caller enumerates
			// it, not at this moment.
			Parameters.SelectedItems = from c in SelectionItems
									   where c.IsSelected
									   select c.WrappedValue;
			_ = await _navigationService.Close(this);
		}
	}
}
