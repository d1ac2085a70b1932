using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using System;
using System.Threading.Tasks;

namespace CALLAREL.Standard.ViewModels;

/// <summary>
/// This <see cref="MvxViewModel"/> derived class is used for the ViewModel of the text editor dialog view
/// </summary>
public class TextEditorDialogViewModel : MvxViewModel<TextEditorDialogVMParameters>
{
    #region Attributes & Properties

    #region private

    /// <summary>
    /// Set once in the constructor and never null afterwards, so the close commands can rely on it
    /// without a check.
    /// </summary>
    private readonly IMvxNavigationService _navigationService;

    #endregion

    #region public

    /// <summary>
    /// Data object with all parameters of this dialog.
    /// </summary>
    public TextEditorDialogVMParameters Parameters { get => _parameters; set => SetProperty(ref _parameters, value); }
    /// <summary>
    /// Shared with the caller, which reads EditedText from this same object after the dialog
    /// closes.
    /// </summary>
    private TextEditorDialogVMParameters _parameters;

    /// <summary>
    /// Text that is displayed and edited by the user.
    /// </summary>
    public string Text { get => _text; set => SetProperty(ref _text, value); }
    /// <summary>
    /// Edits land here, not in Parameters.Text, so closing without accepting leaves the caller's
    /// result unset.
    /// </summary>
    private string _text;

    #endregion

    #endregion

    #region Methods

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="navigationService">The injected navigation service.</param>
    /// <exception cref="ArgumentNullException">Thrown when <paramref name="navigationService"/> is null.</exception>
    public TextEditorDialogViewModel( IMvxNavigationService navigationService )
    {
        // Failing here surfaces a missing registration at construction rather than later, when a
        // command tries to close the dialog.
        _navigationService = navigationService ?? throw new ArgumentNullException( nameof(navigationService) );
    }

    /// <summary>
    /// Is called when the dialog window is created and loaded
    /// </summary>
    /// <param name="parameters">Data object with all parameters of this dialog.</param>
    public override void Prepare( TextEditorDialogVMParameters parameters )
    {
        // Receive parameters from the caller.
        Parameters = parameters;

        // Copy the text to an internal attribute for displaying and editing
        Text = Parameters.Text;
    }

    /// <summary>
    /// Is called when the dialog has been created and is ready for initialization.
    /// </summary>
    /// <returns>Task that indicates the successful initialization.</returns>
    public override Task Initialize()
    {
        // No setup of its own, because Prepare has already filled Parameters and Text by this
        // point.
        return base.Initialize();
    }

    #region Commands

    /// <summary>
    /// Property for publish the Close command.
    /// </summary>
    public IMvxCommand CloseCommand => new MvxCommand( Close );

    /// <summary>
    /// Performs the close command: Closes the window without taking over the edited text
    /// </summary>
    public async void Close()
    {
        // Leaves Parameters.EditedText untouched, which tells the caller the edit was cancelled.
        await _navigationService.Close( this );
    }

    /// <summary>
    /// Property for publish the Accept command.
    /// </summary>
    public IMvxCommand AcceptCommand => new MvxCommand( Accept );

    /// <summary>
    /// Performs the "accept" command: Sets the result to the dialog parameters and closes the window
    /// </summary>
    public async void Accept()
    {
        // Save the accepted text to the dialog parameters
        Parameters.EditedText = Text;

        // Close the dialog
        await _navigationService.Close( this );
    }
    #endregion

    #endregion
}
