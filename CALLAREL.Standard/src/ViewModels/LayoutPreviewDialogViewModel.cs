using JALDATIX.Standard.Services;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using System;
using System.Threading.Tasks;

namespace CALLAREL.Standard.ViewModels
{
	/// <summary>
	/// Represents the view model for the layout preview dialog.<br />
	/// Use <see cref="LayoutPreviewDialogVMParameters" /> as constructor parameter.
	/// </summary>
	public class LayoutPreviewDialogViewModel : MvxViewModel<LayoutPreviewDialogVMParameters>
	{
		private readonly IMvxNavigationService _navigationService;

		private INotificationService _notificationService;

		private LayoutPreviewDialogVMParameters _parameters;

		/// <summary>
		/// Gets the view model parameters.
		/// </summary>
		public LayoutPreviewDialogVMParameters Parameters
		{
			get => _parameters;
			set { SetProperty(ref _parameters, value); }
		}

		/// <summary>
		/// Instantiates a new instance of <see cref="LayoutPreviewDialogViewModel" />.
		/// </summary>
		/// <param name="navigationService"><see cref="IMvxNavigationService" /> injected by MvvmCross.</param>
		/// <exception cref="ArgumentNullException"><paramref name="navigationService" /> is null.</exception>
		public LayoutPreviewDialogViewModel(IMvxNavigationService navigationService)
		{
			// Only navigation is needed here; the notification field is never assigned by this
			// constructor and stays null.
			_navigationService = navigationService ?? throw new ArgumentNullException(nameof(navigationService));
		}

		/// <summary>
		/// Will be called by MvvmCross during navigation.
		/// </summary>
		public override void Prepare(LayoutPreviewDialogVMParameters parameters)
		{
			// Parameters are only stored for binding; the view reads the layout to preview from
			// them.
			Parameters = parameters;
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
			// Closing returns no result; the parameters object is the only channel back to the
			// caller.
			_ = await _navigationService.Close(this);
		}
	}
}
