using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using System;
using System.Drawing;
using System.Threading.Tasks;

namespace CALLAREL.Standard.ViewModels;

/// <summary>
/// This <see cref="MvxViewModel"/> derived class is used for the ViewModel of the 3D topography dialog view
/// </summary>
public class Topography3DDialogViewModel : MvxViewModel<Topography3DDialogVMParameters>
{
    #region Attributes & Properties

    #region private

    /// <summary>
    /// Set once in the constructor; both Close and Save3DImage depend on it to end the dialog.
    /// </summary>
    private readonly IMvxNavigationService _navigationService;

    #endregion

    #region public

    /// <summary>
    /// Data object with all parameters of this dialog.
    /// </summary>
    public Topography3DDialogVMParameters Parameters { get => _parameters; set => SetProperty(ref _parameters, value); }
    /// <summary>
    /// The caller reads ImageToSave from this object after the dialog closes; it stays unset when
    /// the dialog is simply closed.
    /// </summary>
    private Topography3DDialogVMParameters _parameters;
    #endregion

    #endregion

    #region Methods

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="navigationService">The injected navigation service.</param>
    /// <exception cref="ArgumentNullException">Thrown when <paramref name="navigationService"/> is null.</exception>
    public Topography3DDialogViewModel( IMvxNavigationService navigationService )
    {
        // Rejects a null service up front so that closing the dialog cannot fail later on a null
        // reference.
        _navigationService = navigationService ?? throw new ArgumentNullException( nameof(navigationService) );
    }

    /// <summary>
    /// Is called when the dialog window is created and loaded
    /// </summary>
    /// <param name="parameters">Data object with all parameters of this dialog.</param>
    public override void Prepare( Topography3DDialogVMParameters parameters )
    {
        // Receive parameters from the caller.
        Parameters = parameters;
    }

    /// <summary>
    /// Is called when the dialog has been created and is ready for initialization.
    /// </summary>
    /// <returns>Task that indicates the successful initialization.</returns>
    public override Task Initialize()
    {
        // Nothing to load here, because the surface data comes entirely from the parameters given
        // to Prepare.
        return base.Initialize();
    }

    /// <summary>
    /// Called when the View has been appeared.
    /// </summary>
    public override void ViewAppeared() => base.ViewAppeared();

    /// <summary>
    /// Called when the View is disappearing.
    /// </summary>
    public override void ViewDisappearing() => base.ViewDisappearing();

    /// <summary>
    /// Called when the View has been disappeared.
    /// </summary>
    public override void ViewDisappeared() => base.ViewDisappeared();

    #region Commands

    /// <summary>
    /// Property for publish the Close command.
    /// </summary>
    public IMvxCommand CloseCommand => new MvxCommand( Close );

    /// <summary>
    /// Performs the close command: Closes the window
    /// </summary>
    public async void Close()
    {
        // Closing this way leaves ImageToSave unset, so the caller can tell that no image was
        // saved.
        await _navigationService.Close( this );
    }

    /// <summary>
    /// Save the 3D image 
    /// </summary>
    /// <param name="image">Image of the 3D topography of the current assembly.</param>
    public async void Save3DImage( Bitmap image )
    {
        // The result has to be stored before the dialog closes, because the caller reads it as
        // soon as navigation returns.
        Parameters.ImageToSave = image;
        // Saving the image also ends the dialog, so at most one image is handed back per opening.
        await _navigationService.Close( this );
    }
    #endregion

    #endregion
}
