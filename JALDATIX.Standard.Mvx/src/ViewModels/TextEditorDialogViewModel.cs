using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using System.Threading.Tasks;

namespace JALDATIX.Standard.Mvx.ViewModels
{
    /// <summary>
    /// Dialog view model for editing text. The outcome is written back into the caller's parameters
    /// object as ResultText and IsCanceled.
    /// </summary>
    public class TextEditorDialogViewModel : MvxViewModel<TextEditorDialogVMParameters>
    {
        public TextEditorDialogVMParameters Parameters
        {
            get => _parameters;
            set => SetProperty(ref _parameters, value);
        }
        public int MaxLength
        {
            get => maxLength;
            set => SetProperty(ref maxLength, value);
        }

        private string originalText;
        private readonly IMvxNavigationService _navigationService;
        private TextEditorDialogVMParameters _parameters;
        private int maxLength;

        /// <summary>
        /// Initializes a new instance of the <see cref="TextEditorDialogViewModel" /> class.
        /// </summary>
        /// <param name="navigationService">The mvvmcross navigation service</param>
        /// <exception cref="System.ArgumentNullException">navigationService</exception>
        public TextEditorDialogViewModel(IMvxNavigationService navigationService)
        {
            _navigationService = navigationService ?? throw new System.ArgumentNullException(paramName: nameof(navigationService));
        }

        /// <summary>
        /// Method executed once the mvvmcross ViewModel is beign Prepared
        /// </summary>
        /// <param name="parameters">The parameters obtained from the navigation from the previous view</param>
        public override void Prepare(TextEditorDialogVMParameters parameters)
        {
            Parameters = parameters;
            // The starting text is saved here so that Cancel can report it as the result.
            originalText = Parameters.Text;
            // MaxLength is only copied out for the view. This class never checks the text against
            // it.
            MaxLength = parameters.MaxLength;
        }

        /// <summary>
        /// Method executed after Prepare, on which the algorithm of the ViewModel should be placed
        /// </summary>
        /// <returns>The task that handles this method</returns>
        public override Task Initialize() => base.Initialize();

        // --------------------- Commands -------------------------

        /// <summary>
        /// Gets the <see cref="IMvxCommand" /> that handles the Cancel button clicked action
        /// </summary>
        /// <value>The cancel command.</value>
        public IMvxCommand CancelCommand => new MvxCommand(Cancel);
        
        /// <summary>
        /// Executes the Cancel button action, restoring the original text
        /// </summary>
        public async void Cancel()
        {
            // On cancel, the text captured in Prepare is reported, together with IsCanceled set to
            // true.
            ClosePage(true, originalText);
        }

        /// <summary>
        /// Gets the <see cref="IMvxCommand" /> that handles the Accept button clicked action
        /// </summary>
        /// <value>The accept command.</value>
        public IMvxCommand AcceptCommand => new MvxCommand(Accept);
        
        /// <summary>
        /// Executes the Accept button action, keeping the edited text
        /// </summary>
        public async void Accept()
        {
            // On accept, whatever Parameters.Text holds at this point is reported, with IsCanceled
            // set to false.
            ClosePage(false, Parameters.Text);
        }

        // --------------------- Methods -------------------------

        private void ClosePage(bool isCanceled, string resultText) {
            // The results are written before Close is called, so they are already in place when
            // the dialog closes.
            Parameters.ResultText = resultText;

            Parameters.IsCanceled = isCanceled;
            // The returned task is not awaited, so ClosePage returns before the close has
            // finished.
            _navigationService.Close(this);
        }
    }
}
