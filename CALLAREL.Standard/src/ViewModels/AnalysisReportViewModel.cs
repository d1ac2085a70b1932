using JALDATIX.Standard.Helpers;
using JALDATIX.Standard.Services;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Serializables.MeasurementInterpretation;
using CALLAREL.DataModel.Serializables.Product;
using CALLAREL.DataModel.Serializables.Settings;
using CALLAREL.Localization;
using CALLAREL.Standard.Containers;
using CALLAREL.Standard.Definitions.Enums;
using CALLAREL.Standard.Helpers;
using CALLAREL.Standard.Inventories;
using CALLAREL.Standard.Services;
using CALLAREL.Standard.ViewModels.Container;
using CALLAREL.Standard.ViewModels.Entities.Session;
using CALLAREL.Standard.ViewModels.Entities.Subject;
using CALLAREL.Standard.ViewModels.Entities.Take;
using CALLAREL.Standard.ViewModels.Serializables.MeasurementInterpretation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;


namespace CALLAREL.Standard.ViewModels
{
    /// <summary>
    /// Contains the logic logic to the AnalysisReportPage
    /// </summary>
    public class AnalysisReportViewModel : MvxViewModel
    {

        #region Fields

        /// <summary>
        /// Fields of the <see cref="AnalysisSessionInventory"/>
        /// </summary>
        private readonly AnalysisSessionInventory sessionInventory;

        /// <summary>
        /// Fields fo the <see cref="IFileDialogService"/>
        /// </summary>
        private readonly IFileDialogService fileDialogService;

        /// <summary>
        /// Fields of the <see cref="INotificationService"/>
        /// </summary>
        private readonly INotificationService notificationService;

        /// <summary>
        /// Fields of the <see cref="ISCSDialogService"/>
        /// </summary>
        private readonly ISCSDialogService dialogService;

        /// <summary>
        /// Fields of the <see cref="IReportingService"/>
        /// </summary>
        private readonly IReportingService reportingService;

        /// <summary>
        /// Fields of the <see cref="IEmailService"/>
        /// </summary>
        private readonly IEmailService emailService;

        /// <summary>
        /// Fields of last created report PDF.
        /// </summary>
        private string lastCreatedPdfPath;

        /// <summary>
        /// Fields of the <see cref="IMvxNavigationService"/>
        /// </summary>
        private readonly IMvxNavigationService navigationService;

        /// <summary>
        /// Fields of the takes collection. This collection represents all takes of the active analysis
        /// </summary>
        private List<ETakeViewModelBase> takes;

        /// <summary>
        /// Fields of the interpretations collection. This collection contains a <see cref="InterpretationsContainer"/> for each measure point.
        /// The top summary than then is a sum of all interpretations
        /// </summary>
        private ObservableCollection<InterpretationsContainer> interpretationsCollection;

        /// <summary>
        /// Fields of the skin conerns collection
        /// </summary>
        private List<SkinConcern> skinConcerns;

        /// <summary>
        /// Fields of the current customer
        /// </summary>
        private ESubjectViewModel currentCustomer;

        /// <summary>
        /// Fields of the current session
        /// </summary>
        private ESessionViewModel currentSession;

        /// <summary>
        /// Fields of the use product recommendation context setting
        /// </summary>
        private bool useProductRecommendation;

        /// <summary>
        /// Fields of the report selction
        /// </summary>
        private AnalysisReportSelection currentReportSelection;

        #endregion

        #region Properties

        /// <summary>
        /// Returns the name of the pdf file
        /// </summary>
        private string GetPdfName()
        {
            // The name holds the label and the current date in yyyy-MM-dd form, for example
            // "Report_2024-03-05" if the label reads "Report".
            return UIText.Label_Report + "_" + DateTime.Now.ToString("yyyy-MM-dd");
        }

        /// <summary>
        /// Returns the full name of the pdf file
        /// </summary>
        private string GetFileName()
        {
            return this.GetPdfName() + ExtensionHelper.PdfExtension;
        }


        /// <summary>
        /// Flag to show/ not show the product recommendation part in the report.
        /// </summary>
        public bool UseProductRecommendation
        {
            get { return this.useProductRecommendation; }
            set
            {
                this.SetProperty(ref this.useProductRecommendation, value);
            }
        }



        /// <summary>
        /// The navigation service
        /// </summary>
        public IMvxNavigationService NavigationService
        {
            get { return navigationService; }
        }


        /// <summary>
        /// The takes collection. This collection represents all takes of the active analysis
        /// </summary>
        public List<ETakeViewModelBase> Takes
        {
            get { return this.takes; }
            set { this.SetProperty(ref this.takes, value); }
        }


        /// <summary>
        /// The interpretations collection. This collection contains a <see cref="InterpretationsContainer"/> for each measure point.
        /// The top summary than then is a sum of all interpretations
        /// </summary>
        public ObservableCollection<InterpretationsContainer> InterpretationsCollection
        {
            get { return this.interpretationsCollection; }
            set { this.SetProperty(ref this.interpretationsCollection, value); }
        }


        /// <summary>
        /// The skin conerns collection
        /// </summary>
        public List<SkinConcern> SkinConcerns
        {
            get { return this.skinConcerns; }
            set { this.SetProperty(ref this.skinConcerns, value); }
        }


        /// <summary>
        /// Returns the product reporting groups as per product recommendation data of the account selections of the user
        /// </summary>
        public IEnumerable<ProductReportGroup> RecommendedProductGroups => this.sessionInventory.GetProductRecommendationData(this.CurrentAnalysis)?.RecommendedProductGroups;


        /// <summary>
        /// Checks whether there are recommended products
        /// </summary>
        public bool HasRecommendedProducts => this.RecommendedProductGroups != null && this.RecommendedProductGroups.Any();


        /// <summary>
        /// The current customer
        /// </summary>
        public ESubjectViewModel CurrentCustomer
        {
            get { return this.currentCustomer; }
            set { this.SetProperty(ref this.currentCustomer, value); }
        }

        /// <summary>
        /// The current session
        /// </summary>
        public ESessionViewModel CurrentSession
        {
            get { return this.currentSession; }
            set { this.SetProperty(ref this.currentSession, value); }
        }

        /// <summary>
        /// The selected analysis report to show
        /// </summary>
        public AnalysisReportSelection CurrentReportSelection
        {
            get { return this.currentReportSelection; }
            set
            {
                this.SetProperty(ref this.currentReportSelection, value);
                // This runs after every assignment, including assignments of the same value.
                // Setting ProductRecommendation again while no products exist reopens the dialog.
                this.OnReportSelectionChanged();
            }
        }

        /// <summary>
        /// The currently active analysis
        /// </summary>
        public AnalysisType? CurrentAnalysis => this.sessionInventory.CurrentAnalysis;

        /// <summary>
        /// A command to navigate back
        /// </summary>
        public IMvxCommand NavigateBackCommand
        {
            get
            {
                return new MvxCommand(async () =>
                {
                    // No navigation happens when CurrentAnalysis is null or a value not listed
                    // here.
                    switch (this.CurrentAnalysis)
                    {
                        case AnalysisType.FaceBodyMeasurements:
                            await this.NavigationService.Navigate<FaceBodyMeasurementsViewModel>().ConfigureAwait(true);
                            break;

                        case AnalysisType.Porphyrine:
                            await this.NavigationService.Navigate<PorphyrinAnalysisViewModel>().ConfigureAwait(true);
                            break;

                        case AnalysisType.Visioface:
                            await this.NavigationService.Navigate<VisioFaceAnalysisViewModel>().ConfigureAwait(true);
                            break;

                        case AnalysisType.FacialSkinTour:
                            await this.NavigationService.Navigate<FacialSkinTourAnalysisViewModel>().ConfigureAwait(true);
                            break;
                    }
                });
            }
        }

        /// <summary>
        /// A command to navigate the next page
        /// </summary>
        public IMvxCommand NavigateContinueCommand
        {
            get
            {
                return new MvxCommand(async () =>
                {
                    // Only a confirmed dialog leads on. When only a single analysis is possible,
                    // all current sessions are finalised before the save page is shown. Otherwise
                    // the user goes to the completion page and the sessions stay open.
                    if (await DialogHelper.PerformYesNoDialogAsync(StatusMessages.Text_ContinueQuestion, StatusMessages.Text_FinalizeSessionWarning).ConfigureAwait(true))
                    {
                        if (AnalysisSessionHelper.IsOnlySingleAnalysisPossible)
                        {
                            this.sessionInventory.FinalizeAllCurrentSessions();
                            await this.NavigationService.Navigate<SaveAnalysisViewModel>().ConfigureAwait(true);
                        }
                        else
                        {
                            await this.NavigationService.Navigate<AnalysisCompleteViewModel>().ConfigureAwait(true);
                        }
                    }
                });
            }
        }

        /// <summary>
        /// A command to start the selection for the analyses
        /// </summary>
        public IMvxCommand NavigateAnalysisSelectCommand
        {
            get
            {
                return new MvxCommand(async () =>
                {
                    await this.NavigationService.Navigate<AnalysisSelectionViewModel>().ConfigureAwait(true);
                });
            }
        }

        /// <summary>
        /// A command to navigate home
        /// </summary>
        public IMvxCommand NavigateHomeCommand
        {
            get
            {
                return new MvxCommand(() =>
                {
                    AnalysisSessionHelper.AskUserQuitSessionAndNavigateHome(this.NavigationService, this.sessionInventory);
                });
            }
        }

        /// <summary>
        /// A command to save the report to PDF
        /// </summary>
        public IMvxCommand SaveReportCommand
        {
            get
            {
                return new MvxCommand(async () =>
                {
                    var filter = new List<FileDialogFilter>() { new FileDialogFilter(UIText.Label_PdfFile, $"*{ExtensionHelper.PdfExtension}") };
                    var selectedFilePath = this.fileDialogService.SaveFileDialog(string.Format(UIText.FormatLabel_Save, UIText.Label_Report), default, this.GetPdfName(), filter);
                    if (selectedFilePath != null)
                    {
                        // An existing PDF from an earlier print, e-mail or save is reused and
                        // copied to the new location rather than rebuilt. The report therefore
                        // reflects the state at the time it was last created. Editing or discarding
                        // product recommendations clears the stored path, so a new report is built.
                        if (File.Exists(this.lastCreatedPdfPath))
                        {
                            // The copy goes to the chosen name, replacing a file the save dialog
                            // has asked about. The result of the copy is ignored, so the success
                            // notification is shown either way.
                            FileHelper.TryCopyFile(this.lastCreatedPdfPath, selectedFilePath.Path, out _, selectedFilePath.FileName, true);
                        }
                        else
                        {
                            // CreateReport sets lastCreatedPdfPath to this file. Later print and
                            // e-mail actions then reuse this file.
                            await this.CreateReport(selectedFilePath.FullPath).ConfigureAwait(true);
                        }

                        var saveMessage = string.Format(StatusMessages.FormatText_SaveSuccess, UIText.Label_Report);
                        this.notificationService.Success(saveMessage + "\n\n" + selectedFilePath.FullPath);
                    }
                });
            }
        }

        /// <summary>
        /// A command to print the report 
        /// </summary>
        public IMvxCommand PrintReportCommand
        {
            get
            {
                return new MvxCommand(async () =>
                {

                    // A PDF is created in the temp folder only when none exists yet. The file name
                    // carries only the date, so two reports made on the same day share the same
                    // temp path.
                    if (File.Exists(this.lastCreatedPdfPath) == false)
                    {
                        await this.CreateReport(Path.Combine(FileStructureHelper.TempFolder, this.GetFileName())).ConfigureAwait(true);
                    }

                    // The busy dialog is opened after CreateReport returns, because CreateReport
                    // shows and closes its own busy dialog.
                    this.dialogService.ShowBusyDialog(UIText.Label_Printing);

                    try
                    {
                        this.reportingService.PrintPdf(this.lastCreatedPdfPath);
                    }
                    catch
                    {
                        this.notificationService.Error(StatusMessages.Text_PrintOnPrintDocumentFail);
                    }

                    this.dialogService.CloseBusyDialog();
                });
            }
        }

        /// <summary>
        /// A command to email the report
        /// </summary>
        public IMvxCommand EmailReportCommand
        {
            get
            {
                return new MvxCommand(async () =>
                {
                    if (!File.Exists(this.lastCreatedPdfPath))
                    {
                        await this.CreateReport(Path.Combine(FileStructureHelper.TempFolder, this.GetFileName())).ConfigureAwait(true);
                    }

                    // The attachment path is lastCreatedPdfPath. This stays null if CreateReport
                    // found no matching analysis type.
                    var success = this.emailService.OpenLocalEmailClient(this.CurrentCustomer.Email, attachements: new List<string>() { this.lastCreatedPdfPath });
                    if (success == false)
                    {
                        this.notificationService.ShowNotification(NotificationSeverity.Error, this.emailService.LastError);
                    }
                });
            }
        }

        /// <summary>
        /// Command to edit the product recommendations,
        /// </summary>
        public IMvxCommand EditProductRecommendationCommand
        {
            get
            {
                return new MvxCommand(async () =>
                {
                    // The product recommendation data is looked up three times. Each lookup may
                    // return null, and in that case a null group list is passed on.
                    var parameters = new ProductRecommendationDialogVMParameters(CurrentAnalysis, CurrentCustomer, this.sessionInventory.SelectedSkinConcerns, this.GetTakesBasedAnalysis(this.CurrentAnalysis, this.sessionInventory),
                                             this.sessionInventory.GetProductRecommendationData(this.CurrentAnalysis)?.AllProductGroups,
                                             this.sessionInventory.GetProductRecommendationData(this.CurrentAnalysis)?.CategorizedProductGroups,
                                             this.sessionInventory.GetProductRecommendationData(this.CurrentAnalysis)?.RemainingProducts);

                    var closedWithOk = await this.NavigationService.Navigate<ProductRecommendationDialogViewModel, ProductRecommendationDialogVMParameters>(parameters).ConfigureAwait(true);
                    if (closedWithOk)
                    {
                        // A null result after OK means the dialog produced no new grouping, so the
                        // stored recommendations stay unchanged.
                        if (parameters.ResultAllCategorizedProductGroups != null)
                        {
                            // The two computed properties read from the session inventory, so they
                            // are raised by hand after it changes.
                            this.sessionInventory.SetCategorizedProductGroups(this.CurrentAnalysis, parameters.ResultAllCategorizedProductGroups, parameters.ResultCategorizedProductGroups, parameters.RemainingProducts);
                            this.lastCreatedPdfPath = null;
                            await this.RaisePropertyChanged(() => this.RecommendedProductGroups).ConfigureAwait(true);
                            await this.RaisePropertyChanged(() => this.HasRecommendedProducts).ConfigureAwait(true);
                        }
                        else
                        {
                            if (!this.HasRecommendedProducts)
                            {
                                this.CurrentReportSelection = AnalysisReportSelection.Summary;
                            }
                        }

                    }
                    else
                    {
                        this.CurrentReportSelection = AnalysisReportSelection.Summary;
                    }
                });
            }
        }

        /// <summary>
        /// Command to discard the recommendation
        /// </summary>
        public IMvxCommand DiscardProductRecommendationCommand
        {
            get
            {
                return new MvxCommand(async () =>
                {
                    if (await DialogHelper.PerformYesNoDialogAsync(StatusMessages.Text_DiscardProductRecommendationQuestion).ConfigureAwait(true))
                    {
                        // After the recommendations are deleted, the view falls back to Summary.
                        // HasRecommendedProducts is then false, so staying on the product tab
                        // would reopen the edit dialog.
                        this.sessionInventory.DeleteProductRecommendations(this.CurrentAnalysis);
                        this.lastCreatedPdfPath = null;
                        await this.RaisePropertyChanged(() => this.RecommendedProductGroups).ConfigureAwait(true);
                        await this.RaisePropertyChanged(() => this.HasRecommendedProducts).ConfigureAwait(true);
                        this.CurrentReportSelection = AnalysisReportSelection.Summary;
                    }
                });
            }
        }



        #endregion

        #region Constructor

        /// <summary>
        /// Constructor of the class <see cref="AnalysisReportViewModel"/>
        /// Ctor is only being used by the framework. No explicit calls allowed
        /// </summary>
        public AnalysisReportViewModel(IMvxNavigationService navigationService, AnalysisSessionInventory sessionInventory, INotificationService notificationService,
                                       ISCSDialogService dialogService, IReportingService reportingService, IFileDialogService fileDialogService,
                                       IEmailService emailService)
        {
            this.navigationService = navigationService ?? throw new ArgumentNullException(nameof(navigationService));
            this.sessionInventory = sessionInventory ?? throw new ArgumentNullException(nameof(sessionInventory));
            this.notificationService = notificationService ?? throw new ArgumentNullException(nameof(notificationService));
            this.dialogService = dialogService ?? throw new ArgumentNullException(nameof(dialogService));
            this.reportingService = reportingService ?? throw new ArgumentNullException(nameof(reportingService));
            this.fileDialogService = fileDialogService ?? throw new ArgumentNullException(nameof(fileDialogService));
            this.emailService = emailService ?? throw new ArgumentNullException(nameof(emailService));
        }

        #endregion

        #region Methods

        /// <summary>
        /// Preparation override method of the page <see cref="AnalysisReportPage"/>
        /// </summary>
        public override void Prepare()
        {
            // Prepare chooses the takes and the session from the current analysis type. If that
            // type is null or not listed, the takes list stays empty and CurrentSession keeps its
            // previous value.
            var productSettings = SettingsHelper.LoadApplicationSetting<ProductSettings>();
            this.UseProductRecommendation = productSettings.UseProductRecommendation;

            List<SkinAnalysisETakeViewModelBase> analysisTakes = new List<SkinAnalysisETakeViewModelBase>();
            List<VisiofaceMagnifyAnalysisETakeViewModel> imageTakes;

            switch (this.sessionInventory.CurrentAnalysis)
            {
                case AnalysisType.FacialSkinTour:
                    analysisTakes = this.sessionInventory.FacialSkinTourTakes;
                    this.CurrentSession = this.sessionInventory.CurrentFacialSkinTourSession;
                    break;

                case AnalysisType.FaceBodyMeasurements:
                    analysisTakes = this.GetTakesListFromFaceBodyMeasurementList(this.sessionInventory.FaceBodyAnalysisWrappers);
                    this.CurrentSession = this.sessionInventory.CurrentFaceBodyMeasurementsSession;
                    break;

                case AnalysisType.Porphyrine:
                    // Porphyrin uses the single PorphyrinAnalysisTake here, while
                    // GetTakesBasedAnalysis uses the PorphyrinAnalysisTakes collection.
                    analysisTakes = new List<SkinAnalysisETakeViewModelBase>() { this.sessionInventory.PorphyrinAnalysisTake };
                    this.CurrentSession = this.sessionInventory.CurrentPorphyrinAnalysisSession;
                    break;

                case AnalysisType.Visioface:
                    analysisTakes = this.sessionInventory.VisiofaceAnalysisTakes.Cast<SkinAnalysisETakeViewModelBase>().ToList();
                    this.CurrentSession = this.sessionInventory.CurrentVisiofaceAnalysisSession;
                    break;
            }

            // reset all to first measure point for display
            foreach (var take in analysisTakes)
            {
                take.ResetToFirstMeasurePoint();
            }


            // add visioface magnify measures
            imageTakes = new List<VisiofaceMagnifyAnalysisETakeViewModel>();
            // Magnify takes are added only for the visioface analysis, and only when magnify data
            // is available. In every other case an empty list is appended.
            if (this.sessionInventory.CurrentAnalysis == AnalysisType.Visioface && this.sessionInventory.IsVisiofaceMagnifyDataAvailable)
            {
                imageTakes = this.sessionInventory.VisiofaceMagnifyAnalysisTakes;
            }


            switch (this.sessionInventory.CurrentAnalysis)
            {
                case AnalysisType.FacialSkinTour:

                    this.InterpretationsCollection = new ObservableCollection<InterpretationsContainer>(this.BuildInterpretationSummaryForOneAnalysis(analysisTakes, null, PhysicalMeasurePoint.Undefined));
                    break;

                case AnalysisType.FaceBodyMeasurements:
                    // Face/body summaries are built per measure point from the wrappers. The flat
                    // take list built above is used only for Takes and the reset.
                    this.InterpretationsCollection = new ObservableCollection<InterpretationsContainer>(this.BuildInterpretationSummary(this.sessionInventory.FaceBodyAnalysisWrappers));
                    break;

                case AnalysisType.Porphyrine:
                    this.InterpretationsCollection = new ObservableCollection<InterpretationsContainer>(this.BuildInterpretationSummaryForOneAnalysis(analysisTakes, null, PhysicalMeasurePoint.Undefined));
                    break;

                case AnalysisType.Visioface:
                    this.InterpretationsCollection = new ObservableCollection<InterpretationsContainer>(this.BuildInterpretationSummaryForOneAnalysis(analysisTakes, imageTakes, PhysicalMeasurePoint.Undefined));
                    break;
            }

            // The magnify takes are appended after the analysis takes. The report helper receives
            // this combined list as Takes.
            this.Takes = analysisTakes.Cast<ETakeViewModelBase>().ToList();

            this.Takes.AddRange(imageTakes);

            this.SkinConcerns = this.sessionInventory.SelectedSkinConcerns;
            this.CurrentCustomer = this.sessionInventory.CurrentCustomer;
        }

        /// <summary>
        /// Initialization of the page <see cref="AnalysisReportPage"/>
        /// </summary>
        public override Task Initialize()
        {
            // nothing to do
            return base.Initialize();
        }

        /// <summary>
        /// Standard event handler method for the event: ViewAppeared of the matching <see cref="AnalysisReportPage"/>
        /// </summary>
        public override void ViewAppeared()
        {
            base.ViewAppeared();
        }

        private void OnReportSelectionChanged()
        {
            // Selecting the product recommendation tab with no products opens the edit dialog
            // straight away. If that dialog is cancelled or gives no products, the selection is
            // set back to Summary, which prevents the dialog from reopening.
            if (this.CurrentReportSelection == AnalysisReportSelection.ProductRecommendation && !this.HasRecommendedProducts)
            {
                // NOTE: only try once to get products
                this.EditProductRecommendationCommand.Execute();
            }
        }

        /// <summary>
        /// Creates and saves the report PDF at the given path.
        /// </summary>
        private async Task CreateReport(string path)
        {
            string customerInfo = SettingsHelper.LoadApplicationSetting<LayoutSettings>().InstituteInfo;
            // CurrentSession and CurrentCustomer are dereferenced here, so Prepare must have set
            // them before a report is created.
            var reportData = new ReportData(path, customerInfo, this.CurrentSession.ESession, this.CurrentCustomer.ESubject, this.SkinConcerns);

            string resultFileName;

            switch (this.CurrentAnalysis)
            {
                case AnalysisType.FacialSkinTour:
                    resultFileName = UIText.Label_FacialSkinTour;
                    break;
                case AnalysisType.FaceBodyMeasurements:
                    resultFileName = UIText.Label_FaceBodyMeasurements;
                    break;
                case AnalysisType.Porphyrine:
                    resultFileName = UIText.Label_PorphyrinAnalysis;
                    break;
                case AnalysisType.Visioface:
                    // The visioface title is built from the configured device name, using a format
                    // label.
                    resultFileName = string.Format(UIText.FormatLabel_Analysis, SettingsHelper.LoadApplicationSetting<DeviceSettings>().VisiofaceName);
                    break;
                default:
                    resultFileName = null;
                    break;
            }

            Task task = null;
            switch (this.CurrentAnalysis)
            {
                case AnalysisType.FacialSkinTour:
                    task = ReportHelper.CreateFacialTourReportAndSaveAsPdfAsync(this.reportingService, resultFileName, reportData, Takes, this.InterpretationsCollection.FirstOrDefault(), this.RecommendedProductGroups);
                    break;
                case AnalysisType.FaceBodyMeasurements:
                    task = ReportHelper.CreateFaceBodyReportAndSaveAsPdfAsync(this.reportingService, reportData, this.CreateFaceBodyMeasurements(this.sessionInventory.FaceBodyAnalysisWrappers), this.RecommendedProductGroups);
                    break;
                case AnalysisType.Porphyrine:
                    task = ReportHelper.CreateFacialTourReportAndSaveAsPdfAsync(this.reportingService, resultFileName, reportData, Takes, this.InterpretationsCollection.FirstOrDefault(), this.RecommendedProductGroups);
                    break;
                case AnalysisType.Visioface:
                    task = ReportHelper.CreateFacialTourReportAndSaveAsPdfAsync(this.reportingService, resultFileName, reportData, Takes, this.InterpretationsCollection.FirstOrDefault(), this.RecommendedProductGroups);
                    break;
            }

            // For an unknown analysis type no task is created. No file is written, and
            // lastCreatedPdfPath keeps its old value.
            if (task != null)
            {
                this.dialogService.ShowBusyDialog(UIText.Label_PleaseWait);

                try
                {
                    await task.ConfigureAwait(true);
                }
                finally
                {
                    this.dialogService.CloseBusyDialog();
                }

                // The path is recorded only after the PDF task has completed. If the task throws,
                // the path is not recorded and the busy dialog is closed.
                this.lastCreatedPdfPath = path;
            }
        }

        /// <summary>
        /// Walkes the given takeviewmodels and returns all wrapped LocalTakeViewModels
        /// </summary>
        private IEnumerable<SkinAnalysisETakeViewModelBase> GetTakesBasedAnalysis(AnalysisType? analysisType, AnalysisSessionInventory sessionInventory)
        {
            // This returns null for a null or unlisted analysis type, and that null is passed on
            // to the recommendation dialog.
            if (analysisType.HasValue)
            {
                switch (analysisType.Value)
                {
                    case AnalysisType.FacialSkinTour:
                        return sessionInventory.FacialSkinTourTakes;
                    case AnalysisType.FaceBodyMeasurements:
                        return sessionInventory.FaceBodyAnalysisWrappers.SelectMany(x => x.Takes);
                    case AnalysisType.Porphyrine:
                        return sessionInventory.PorphyrinAnalysisTakes;
                    case AnalysisType.Visioface:
                        return sessionInventory.VisiofaceAnalysisTakes;
                    default:
                        return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Builds up a <see cref="InterpretationsContainer"/> summary which contains the <see cref="MeasurementInterpretationRangeViewModel" />
        /// based on a given list of takes (which represent a certain measure point)
        /// plus an optional visioface analaysis set of takes.
        /// The interpretation results will not be calculated. It will only ensured that the results are being sorted somehow in
        /// the right report order
        /// </summary>
        private List<InterpretationsContainer> BuildInterpretationSummaryForOneAnalysis(IEnumerable<SkinAnalysisETakeViewModelBase> takes, IEnumerable<ETakeViewModelBase> visiofaceMagnifyTakes = null,
                                                                                        PhysicalMeasurePoint measurePoint = PhysicalMeasurePoint.Undefined)
        {
            // take all interpretations which are ready
            var allInterpretations = takes.SelectMany(x => x.CurrentInterpretations).ToList();

            // remove the ones which are not calculated or irrelevant -> no combined part -> no value
            allInterpretations = allInterpretations.Where(x => !(x.Identifier is SkinTypeInterpretation skinType && skinType == SkinTypeInterpretation.Undefined) && x.Value.HasValue).ToList();

            // Takes whose CombinedInterpretation is set count as "ready". Their combined result
            // stands in for their single interpretations in the summary.
            var readyTakes = takes.Where(x => x.CombinedInterpretation != null).ToList();

            // build up a list of all combined interpretations to have a summary
            List<MeasurementInterpretationRangeViewModel> allCombinedInterpretation = readyTakes.Select(x => x.CombinedInterpretation).ToList();

            // remove the single interpretations of takes which provide a combined interpretation
            foreach (var take in readyTakes)
            {
                foreach (var interpretation in take.CurrentInterpretations)
                {
                    // Only the first entry with an equal InterpretationRange is removed for each
                    // interpretation of a ready take. Duplicates beyond that one stay in the list.
                    var similar = allInterpretations.Where(x => x.InterpretationRange == interpretation.InterpretationRange).FirstOrDefault();

                    if (similar != null)
                    {
                        allInterpretations.Remove(similar);
                    }
                }
            }

            // keep the lowest evaluated interpretation per identifier and order the list by value
            var overallResults = allInterpretations.Union(allCombinedInterpretation).ToList().
                                      GroupBy(x => x.Identifier).Select(x => x.OrderBy(y => y.GetEvaluationValue()).First()).ToList().
                                      OrderByDescending(x => x.GetEvaluationValue()).ToList();

            // empty take list as proxy
            var totalTakes = new List<ETakeViewModelBase>();

            // merge lists
            totalTakes.AddRange(takes);
            if (visiofaceMagnifyTakes != null)
            {
                totalTakes.AddRange(visiofaceMagnifyTakes);
            }

            // The result always holds exactly one container, even when no takes were passed in.
            // Callers rely on this when they call First().
            return new List<InterpretationsContainer>()
            {
                new InterpretationsContainer(overallResults, totalTakes, measurePoint),
            };
        }

        /// <summary>
        /// Create a <see cref="FaceBodyMeasurementViewModel" /> and add only complete ready analysis
        /// to the summary for the report
        /// </summary>
        private List<InterpretationsContainer> BuildInterpretationSummary(List<FaceBodyMeasurementViewModel> wrappers)
        {
            var containers = new List<InterpretationsContainer>();

            foreach (var wrapper in wrappers)
            {
                // check if at least one take is finalized
                if (wrapper.Takes.Any(x => x.AnalysisComplete == true))
                {
                    // use all interpretations if finalized
                    var detailResults = this.BuildInterpretationSummaryForOneAnalysis(wrapper.Takes, null, wrapper.PhysicalMeasurePoint).First();
                    detailResults.MeasurePointRemark = wrapper.Remark;

                    containers.Add(detailResults);
                }
            }

            return containers;
        }

        /// <summary>
        /// Create all needed face/body measure waypoints
        /// </summary>
        private List<FaceBodyReportContainer> CreateFaceBodyMeasurements(List<FaceBodyMeasurementViewModel> wrappers)
        {
            var containers = new List<FaceBodyReportContainer>();

            foreach (var wrapper in wrappers)
            {
                // check if at least one take is finalized
                if (wrapper.Takes.Any(x => x.AnalysisComplete == true))
                {
                    // use all interpretations if finalized
                    var detailResults = this.BuildInterpretationSummaryForOneAnalysis(wrapper.Takes, null, wrapper.PhysicalMeasurePoint).First();
                    detailResults.MeasurePointRemark = wrapper.Remark;

                    // The report container gets only the completed takes, while the summary above
                    // it was built from all takes of the measure point.
                    var container = new FaceBodyReportContainer(detailResults, wrapper.Takes.Where(x => x.AnalysisComplete == true).ToList());
                    containers.Add(container);
                }
            }

            return containers;
        }

        /// <summary>
        /// Returns all takes of all face body measurements as a single list
        /// </summary>
        private List<SkinAnalysisETakeViewModelBase> GetTakesListFromFaceBodyMeasurementList(List<FaceBodyMeasurementViewModel> wrappers)
        {
            List<SkinAnalysisETakeViewModelBase> analysisTakes = new List<SkinAnalysisETakeViewModelBase>();

            foreach (var wrapper in wrappers)
            {
                analysisTakes.AddRange(wrapper.Takes);
            }

            return analysisTakes;
        }

        #endregion
    }
}
