using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using System;
using System.Threading.Tasks;

namespace CALLAREL.Standard.ViewModels
{
	/// <summary>
	/// Represents the view model for a PIN input dialog.<br />
	/// Use <see cref="PinInputDialogVMParameters" /> as constructur paramater.
	/// </summary>
	public class PinInputDialogViewModel : MvxViewModel<PinInputDialogVMParameters>
	{
		private readonly IMvxNavigationService _navigationService;

		private PinInputDialogVMParameters _parameters;

		private int _pinLength;

		private string _pinDummy;

		private string _pin;

		/// <summary>
		/// Gets the view model parameters.
		/// </summary>
		public PinInputDialogVMParameters Parameters
		{
			get => _parameters;
			set { SetProperty(ref _parameters, value); }
		}

		/// <summary>
		/// Gets the length of the PIN required.
		/// </summary>
		public int PinLength
		{
			get => _pinLength;
			set { SetProperty(ref _pinLength, value); }
		}

		/// <summary>
		/// Gets the asterik representation of the entered PIN.
		/// </summary>
		public string PinDummy
		{
			get => _pinDummy;
			set { SetProperty(ref _pinDummy, value); }
		}

		/// <summary>
		/// Gets or sets the PIN.
		/// </summary>
		public string Pin
		{
			get => _pin;
			set
			{
				// Only a real change runs the checks, so setting the same value again neither
				// raises PinChanged nor re-checks.
				if (value != Pin)
				{
					SetProperty(ref _pin, value);
					OnPinChanged();
					CheckPin();
				}
			}
		}

		/// <summary>
		/// Instantiates a new instance of <see cref="PinInputDialogViewModel" />.
		/// </summary>
		/// <param name="navigationService"><see cref="IMvxNavigationService" /> injected by MvvmCross.</param>
		/// <exception cref="ArgumentNullException"><paramref name="navigationService" /> is null.</exception>
		public PinInputDialogViewModel(IMvxNavigationService navigationService)
		{
			_navigationService = navigationService ?? throw new ArgumentNullException(nameof(navigationService));
		}

		/// <summary>
		/// Will be called by MvvmCross during navigation.
		/// </summary>
		public override void Prepare(PinInputDialogVMParameters parameters)
		{
			Parameters = parameters;
			// Prepare sets Pin before PinLength, so the first check runs on an empty entry; an
			// empty expected PIN would match here and close the dialog immediately.
			Pin = string.Empty;
			PinLength = Parameters.Pin.Length;
		}

		/// <summary>
		/// Will be called by MvvmCross during navigation.
		/// </summary>
		public override Task Initialize()
		{
			return base.Initialize();
		}

		/// <summary>
		/// Provides a command to input a character.
		/// </summary>
		public IMvxCommand InputCommand => new MvxCommand<string>(OnInput);

		private void OnInput(string character)
		{
			// Only single-character input is appended; null or longer strings are ignored.
			if (character?.Length == 1)
			{
				Pin += character;
			}
		}

		/// <summary>
		/// Provides a command to close the view.
		/// </summary>
		public IMvxCommand CloseCommand => new MvxCommand(Close);

		/// <summary>
		/// Closes the dialog.
		/// </summary>
		public async void Close()
		{
			// Closing without a match reports failure through the shared parameters object.
			Parameters.IsValid = false;
			_ = await _navigationService.Close(this);
		}

		private async void IsPinValid()
		{
			Parameters.IsValid = true;
			_ = await _navigationService.Close(this);
		}

		private void CheckPin()
		{
			string text = string.Empty;
			for (int i = 0; i < Pin.Length; i++)
			{
				text += "*";
			}
			PinDummy = text;

			// A match closes the dialog, but the length check below still runs and clears the
			// entry as well.
			if (Pin.Equals(Parameters.Pin))
			{
				IsPinValid();
			}

			// Once the entry reaches the expected length it is cleared, match or not, so a wrong
			// 4-digit entry against a 4-digit PIN starts over. Clearing re-enters the Pin setter
			// and resets PinDummy to empty.
			if (Pin.Length == Parameters.Pin.Length)
			{
				Pin = string.Empty;
			}
		}

		public event EventHandler PinChanged;

		private void OnPinChanged()
		{
			PinChanged?.Invoke(this, EventArgs.Empty);
		}
	}
}
