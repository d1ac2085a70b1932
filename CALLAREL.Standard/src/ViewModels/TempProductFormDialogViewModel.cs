/*
 * Drives a form dialog that creates or edits a product on a working copy and hands the result back
 * through the shared parameters object. Prepare wraps either a new product or a deep copy of the
 * given one. Accept checks the required fields and, only when they pass, stores another deep copy
 * as ResultProduct and closes. Cancel closes without storing anything. Webcam and file images pass
 * through SetProductImage, which scales them and saves them to the temp folder; choosing a
 * placeholder visual clears the image path instead.
 */
#region Using Directives

using JALDATIX.IP.Extensions;
using JALDATIX.IP.ImageLib.Base;
using JALDATIX.IP.ImageLib.Filter.Transform;
using JALDATIX.IP.Webcam;
using JALDATIX.Standard.Extensions;
using JALDATIX.Standard.Helpers;
using EnumHelper = JALDATIX.Standard.Helpers.EnumHelper;
using JALDATIX.Standard.Mvx.Helpers;
using JALDATIX.Standard.Mvx.ViewModels;
using JALDATIX.Standard.Services;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Entities;
using CALLAREL.Localization;
using CALLAREL.Standard.Definitions.Enums;
using CALLAREL.Standard.Helpers;
using CALLAREL.Standard.Managers;
using CALLAREL.Standard.ViewModels.Entities.Product;
using System.Drawing;
using System.Text;

#endregion

namespace CALLAREL.Standard.ViewModels
{
	public class TempProductFormDialogViewModel : MvxViewModel<TempProductFormDialogVMParameters>
	{
		#region Fields
		/// <summary>
		/// The same object the caller passed in. ResultProduct on it is the dialog's only output.
		/// </summary>
		private TempProductFormDialogVMParameters parameters;

		private readonly IMvxNavigationService navigationService;
		private readonly IFileDialogService fileDialogService;

		private EProductViewModel product;
		private bool isEditMode;

		#endregion

		#region Properties
		public TempProductFormDialogVMParameters Parameters { get => parameters; set => SetProperty(ref parameters, value); }
		public EProductViewModel Product { get => product; set => SetProperty(ref product, value); }
		public bool IsEditMode { get => isEditMode; set => SetProperty(ref isEditMode, value); }
		#endregion

		public TempProductFormDialogViewModel(IMvxNavigationService navigationService, IFileDialogService fileDialogService)
		{
			this.navigationService = navigationService ?? throw new ArgumentNullException(nameof(navigationService));
			this.fileDialogService = fileDialogService ?? throw new ArgumentNullException(nameof(fileDialogService));
		}

		public override void Prepare(TempProductFormDialogVMParameters parameters)
		{
			Parameters = parameters;

			// Edits happen on a deep copy, so the caller's ProductForEdit is never changed. An
			// accepted edit comes back as ResultProduct instead.
			if (parameters.ProductForEdit == null)
				Product = new EProductViewModel(new EProduct());
			else
			{
				Product = new EProductViewModel(parameters.ProductForEdit.DeepCopy());
				IsEditMode = true;
			}
		}

		public override void ViewAppeared()
		{
			base.ViewAppeared();
		}

		public IMvxCommand AcceptCommand => new MvxCommand(Accept);

		public async void Accept()
		{
			// Validate data
			if (await ValidateAsync())
			{
				// Copied again so the result shares no state with the view model that stays bound
				// to the form.
				parameters.ResultProduct = Product.EProduct.DeepCopy();
				await navigationService.Close(this);
			}
		}

		public IMvxCommand CancelCommand => new MvxCommand(Cancel);

		/// <summary>
		/// ResultProduct is not touched here, so it keeps whatever value it had.
		/// </summary>
		public async void Cancel()
		{
			await navigationService.Close(this);
		}

		public IMvxCommand ChangeProductImageCommand => new MvxCommand(ChangeProductImage);

		public async void ChangeProductImage()
		{
			DeviceManager deviceManager = Mvx.IoCProvider.Resolve<DeviceManager>();

			var dialogItems = new List<SelectionDialogItem>() {
				new(DialogSelection.SelectFile),
				new(DialogSelection.SelectPlaceholderImage),
			};

			// The webcam option appears only when one is reported available, and it is placed
			// first in the list.
			if (deviceManager.IsWebcamAvailable)
				dialogItems.Insert(0, new(DialogSelection.Webcam));

			object selection = await DialogHelper.PerformCustomDialogAsync(dialogItems,
				null, null, true,
				false, SelectionStructure.Stack);

			// Any other result, such as a dismissed dialog, ends without changes.
			if (selection is DialogSelection)
			{
				// The connected webcam is looked up only when that option is chosen. An unmatched
				// value maps to null, and nothing runs.
				Action action = (DialogSelection)selection switch
				{
					DialogSelection.Webcam => () =>
					{
						Webcam webcam = deviceManager.GetConnectedWebcam();
						HandleWebcamCapture(webcam);
					}
					,
					DialogSelection.SelectFile => SelectFile,
					DialogSelection.SelectPlaceholderImage => SelectPlaceholderImage,
					_ => null
				};

				if (action != null)
					action();
			}
		}

		public IMvxCommand SelectSPFCommand => new MvxCommand(SelectSPF);

		public async void SelectSPF()
		{
			// SPF can be picked only for products in an SPF category. The dialog lists every
			// SunProtectionFactor value, and a non-enum result keeps the current value.
			if (Product.HasSPFCategory)
			{
				object selection = await DialogHelper.PerformCustomDialogAsync(EnumHelper.GetAllValues<SunProtectionFactor>()
					.Select(e => new SelectionDialogItem(e)), null, null, true, false, SelectionStructure.Stack);
				if (selection is SunProtectionFactor sunProtectionFactor)
					Product.SunProtectionFactor = sunProtectionFactor;
			}
		}

		private async Task<bool> ValidateAsync()
		{
			// Each failed check appends a quoted label plus ", ". With labels Name and Brand
			// missing, the text is "'Name', 'Brand', "; trimming the last two characters leaves
			// "'Name', 'Brand'" for the message.
			StringBuilder builder = new();

			if (string.IsNullOrWhiteSpace(Product.Name))
				builder.Append($"'{UIText.Label_Name}', ");

			if (Product.Brand == null)
				builder.Append($"'{UIText.Label_Brand}', ");

			if (Product.Categories == null || !Product.Categories.Any())
				builder.Append($"'{UIText.Label_Categories}', ");

			// The SPF value is required only when the product has an SPF category.
			if (Product.HasSPFCategory && Product.SunProtectionFactor == null)
				builder.Append($"'{UIText.Label_SunProtectionFactorAbbreviation}', ");

			if (builder.Length > 2)
			{
				// Remove last two chars
				builder.Remove(builder.Length - 2, 2);

				await DialogHelper.PerformOkDialogAsync(string.Format(StatusMessages.FormatText_PleaseProvide, builder.ToString()));
				return false;
			}

			// Reached only when no check appended anything.
			return true;
		}

		private async void HandleWebcamCapture(Webcam webcam)
		{
			Bitmap? image = await CameraCaptureHelper.CaptureWebcamAsync(webcam);

			// A null capture leaves the current image untouched.
			if (image != null)
			{
				// Resize
				SetProductImage(image);
				// SetProductImage saves its own scaled copy, so the captured bitmap is no longer
				// needed.
				image?.Dispose();
			}
		}

		private void SelectFile()
		{
			string imageFileLabel = UIText.Label_ImageFile;
			string title = string.Format(UIText.FormatLabel_Select, imageFileLabel);

			FileDialogFilter imageFileFilter = new(imageFileLabel, ["*.bmp", "*.jpg", "*.jpeg", "*.png", "*.tiff"]);

			FileDialogPath? dialogResult = fileDialogService.OpenFileDialog(title,
				null, new() { imageFileFilter });

			if (dialogResult != null)
			{
				string? filePath = dialogResult.FullPath;
				if (filePath != null)
				{
					// The file is opened as given; a file that cannot be read as an image is
					// ignored.
					Bitmap image;
					try
					{
						image = new(filePath);
					}
					catch (ArgumentException)
					{
						return;
					}

					SetProductImage(image);

					// The original can be released once its scaled copy has been saved.
					image?.Dispose();
				}
			}
		}

		private async void SelectPlaceholderImage()
		{
			ProductVisualSelectionDialogVMParameters parameters = new();

			#pragma warning disable CA1416
			// After a true result, a chosen visual replaces any image path, so the product shows
			// either an image or a placeholder.
			if (await navigationService.Navigate<ProductVisualSelectionDialogViewModel, ProductVisualSelectionDialogVMParameters>(parameters))
			{
				if (parameters.ResultVisual != null)
				{
					Product.PlaceholderVisual = parameters.ResultVisual;
					Product.ImagePath = null;
				}
			}
			#pragma warning restore
		}

		private void SetProductImage(Bitmap image)
		{
			// Keeps the aspect ratio at a fixed height of 300. For a 1200 by 600 image, scale is
			// 1/600*300 = 0.5, giving 600 by 300. The width is truncated by the int cast.
			double scale = 1d / image.Height * 300;
			Bitmap scaledImage = new Scale((int)(image.Width * scale), 300).Apply(image);

			// Saved compressed with the argument 90 into the temp folder. The returned path, which
			// may be null, becomes the image path and clears any placeholder visual.
			string? outPath = scaledImage.SaveCompressed(90, FileStructureHelper.TempFolder);

			Product.ImagePath = outPath;
			Product.PlaceholderVisual = null;

			// Image is not referenced, discard
			scaledImage?.Dispose();
		}
	}
}
