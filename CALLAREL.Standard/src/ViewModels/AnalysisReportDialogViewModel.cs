/*
 * Loads one session's takes for a customer, turns them into interpretation summaries and
 * recommended product groups for display, and renders them into a PDF report that can be saved,
 * printed or emailed. Prepare stores the navigation parameters and calls ShowAnalysisReport, which
 * builds take view models for the chosen analysis type, merges their interpretations into
 * InterpretationsContainer lists and deserializes the session's stored product groups. The three
 * commands share one rendered PDF through _tempPdfFilePath: the first command that needs it calls
 * CreateTempAnalysisReport, and later commands reuse the file while it still exists on disk.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

using Newtonsoft.Json;

using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Dto;
using CALLAREL.DataModel.Repositories;
using CALLAREL.DataModel.Serializables.Product;
using CALLAREL.DataModel.Serializables.Settings;
using CALLAREL.Standard.Containers;
using CALLAREL.Standard.Extensions;
using CALLAREL.Standard.Helpers;
using CALLAREL.Standard.Services;
using CALLAREL.Standard.ViewModels.Container;
using CALLAREL.Standard.ViewModels.Entities.Session;
using CALLAREL.Standard.ViewModels.Entities.Subject;
using CALLAREL.Standard.ViewModels.Entities.Take;
using CALLAREL.Standard.ViewModels.Serializables.MeasurementInterpretation;
using CALLAREL.Localization;

using JALDATIX.Standard.Helpers;
using JALDATIX.IP;
using JALDATIX.Standard.Services;
using CALLAREL.DataModel.Services;
using CALLAREL.DataModel.Entities;
using CALLAREL.DataModel;
using CALLAREL.DataModel.Factories;
using static CALLAREL.Standard.ViewModels.Entities.Take.FaceBodyMeasurementViewModel;

namespace CALLAREL.Standard.ViewModels
{
    /// <summary>
    /// Dialog view model for an analysis report; it expects Prepare to have run before any report
    /// command is used, because report creation reads Parameters, Takes, CurrentSession and
    /// CurrentCustomer.
    /// </summary>
    public class AnalysisReportDialogViewModel : MvxViewModel<AnalysisReportDialogVMParameters>
    {
        #region Private Fields

        private readonly IMvxNavigationService _navigationService;

        private IFileDialogService _fileDialogService;

        private INotificationService _notificationService;

        private ISCSDialogService _dialogService;

        private ITakeRepository _takeRepository;

        private IProductRepository _productRepository;

        private IReportingService _reportingService;

        private IEmailService _emailService;

        /// <summary>
        /// Path of the last successfully rendered PDF; null until CreateTempAnalysisReport
        /// completes, and shared by the save, print and email commands so the report is rendered
        /// once.
        /// </summary>
        private string _tempPdfFilePath;

        private AnalysisReportDialogVMParameters _parameters;

        private List<ETakeViewModelBase> _takes;

        private ObservableCollection<InterpretationsContainer> _interpretationsCollection;

        private List<SkinConcern> _skinConcerns;

        private ESubjectViewModel _currentCustomer;

        private ESessionViewModel _currentSession;

        /// <summary>
        /// Lazily projected from deserialized DTOs, so each enumeration maps the groups again
        /// through ProductReportGroupDto.DtoToProductReportGroup.
        /// </summary>
        private IEnumerable<ProductReportGroup> _recommendedProductGroups;

        #endregion

        #region Constructor

        /// <summary>
        /// Every dependency is null-checked; the two database services are not stored, only their
        /// repository factories are read in InitializeRepositories.
        /// </summary>
        public AnalysisReportDialogViewModel(IMvxNavigationService navigationService, IFileDialogService fileDialogService, INotificationService notificationService, ISCSDialogService dialogService, IMainDatabaseService dbService, IProductDatabaseService productDbService, IEmailService emailService, IReportingService reportingService)
        {
            _navigationService = navigationService ?? throw new ArgumentNullException(nameof(navigationService));

            _fileDialogService = fileDialogService ?? throw new ArgumentNullException(nameof(fileDialogService));

            _notificationService = notificationService ?? throw new ArgumentNullException(nameof(notificationService));

            _dialogService = dialogService ?? throw new ArgumentNullException(nameof(dialogService));

            _ = dbService ?? throw new ArgumentNullException(nameof(dbService));

            _ = productDbService ?? throw new ArgumentNullException(nameof(productDbService));

            _emailService = emailService ?? throw new ArgumentNullException(nameof(emailService));

            _reportingService = reportingService ?? throw new ArgumentNullException(nameof(reportingService));

            InitializeRepositories(dbService.RepositoryFactory, productDbService.RepositoryFactory);
        }

        #endregion

        #region Private Methods

        private void InitializeRepositories(IMainRepositoryFactory dbRepositoryFactory, IProductRepositoryFactory productDbRepositoryFactory)
        {
            _takeRepository = dbRepositoryFactory.TakeRepository;

            _productRepository = productDbRepositoryFactory.ProductRepository;
        }

        /// <summary>
        /// Fills in image paths only for products whose ImagePath is null or empty, one awaited
        /// repository call per product in sequence, and updates the DTOs in place.
        /// </summary>
        private async Task LoadProductImages(IEnumerable<ProductReportGroupDto> productReportGroups)
        {
            IEnumerable<SessionEProductDto> recommendedProducts = productReportGroups.SelectMany(x => x.Products).Where(x => string.IsNullOrEmpty(x.ImagePath));

            foreach (SessionEProductDto product in recommendedProducts)
                product.ImagePath = await _productRepository.GetImagePathByIdAsync(product.Id);
        }

        /// <summary>
        /// Renders the report for the current analysis type to pdfFilePath and records that path in
        /// _tempPdfFilePath only after rendering finishes without an exception, so a failed attempt
        /// leaves the previous state and a later command tries again.
        /// </summary>
        private async Task CreateTempAnalysisReport(string pdfFilePath)
        {
            string instituteInfo = SettingsHelper.LoadApplicationSetting<LayoutSettings>().InstituteInfo;

            ReportData reportData = new ReportData(pdfFilePath, instituteInfo, CurrentSession.ESession, CurrentCustomer.ESubject, SkinConcerns);

            // Porphyrine and Visioface reuse the facial tour layout with their own title,
            // FaceBodyMeasurements builds its title-less report from per-measurement containers,
            // and an unknown type yields a null title.
            string reportTitle = Parameters.AnalysisType switch
            {
                AnalysisType.FacialSkinTour => UIText.Label_FacialSkinTour,
                AnalysisType.FaceBodyMeasurements => UIText.Label_FaceBodyMeasurements,
                AnalysisType.Porphyrine => UIText.Label_PorphyrinAnalysis,
                AnalysisType.Visioface => string.Format(UIText.FormatLabel_Analysis, SettingsHelper.LoadApplicationSetting<DeviceSettings>().VisiofaceName),
                _ => null,
            };

            // The report helper is invoked while this switch is evaluated, before the busy dialog
            // opens; the dialog then stays up until the returned task completes.
            Task createReportTask = Parameters.AnalysisType switch
            {
                AnalysisType.FacialSkinTour => ReportHelper.CreateFacialTourReportAndSaveAsPdfAsync(_reportingService, reportTitle, reportData, Takes, InterpretationsCollection.FirstOrDefault(), RecommendedProductGroups),
                AnalysisType.FaceBodyMeasurements => ReportHelper.CreateFaceBodyReportAndSaveAsPdfAsync(_reportingService, reportData, CreateFaceBodyReports(CreateFaceBodyMeasurements(Takes)), RecommendedProductGroups),
                AnalysisType.Porphyrine => ReportHelper.CreateFacialTourReportAndSaveAsPdfAsync(_reportingService, reportTitle, reportData, Takes, InterpretationsCollection.FirstOrDefault(), RecommendedProductGroups),
                AnalysisType.Visioface => ReportHelper.CreateFacialTourReportAndSaveAsPdfAsync(_reportingService, reportTitle, reportData, Takes, InterpretationsCollection.FirstOrDefault(), RecommendedProductGroups),
                _ => null,
            };

            // Unknown analysis types produce no task, so nothing is rendered and _tempPdfFilePath
            // keeps its value.
            if (createReportTask == null)
                return;

            _dialogService.ShowBusyDialog(UIText.Label_PleaseWait);

            try
            {
                await createReportTask;
            }
            finally
            {
                _dialogService.CloseBusyDialog();
            }

            _tempPdfFilePath = pdfFilePath;
        }

        /// <summary>
        /// Collapses the interpretations of all given skin takes into one container, where a take's
        /// combined interpretation replaces the individual interpretations it covers.
        /// </summary>
        private List<InterpretationsContainer> GenerateAnalysisBodyEvaluations(IEnumerable<SkinAnalysisETakeViewModelBase> skinTakes, IEnumerable<ETakeViewModelBase> visiofaceMagnifyTakes = null, PhysicalMeasurePoint physicalMeasurePoint = PhysicalMeasurePoint.Undefined)
        {
            List<MeasurementInterpretationRangeViewModel> advancedInterpretations = skinTakes.SelectMany(x => x.CurrentInterpretations).ToList();

            // Drops interpretations without a value and those whose identifier is
            // SkinTypeInterpretation.Undefined.
            advancedInterpretations = advancedInterpretations.Where(x => !(x.Identifier is SkinTypeInterpretation skinTypeInterpretation && skinTypeInterpretation == SkinTypeInterpretation.Undefined) && x.Value.HasValue).ToList();

            List<SkinAnalysisETakeViewModelBase> skinTakesWithCombinedInterpretations = skinTakes.Where(x => x.CombinedInterpretation != null).ToList();

            List<MeasurementInterpretationRangeViewModel> combinedInterpretations = skinTakesWithCombinedInterpretations.Select(x => x.CombinedInterpretation).ToList();

            // For each take that has a combined interpretation, each of its own interpretations
            // removes at most one entry with an equal InterpretationRange from the advanced list,
            // so the combined interpretation stands in for them.
            foreach (SkinAnalysisETakeViewModelBase skinTake in skinTakesWithCombinedInterpretations)
                foreach (MeasurementInterpretationRangeViewModel interpretation in skinTake.CurrentInterpretations)
                {
                    MeasurementInterpretationRangeViewModel sameRangeInterpretation = advancedInterpretations.Where(x => x.InterpretationRange == interpretation.InterpretationRange).FirstOrDefault();

                    if (sameRangeInterpretation != null)
                        advancedInterpretations.Remove(sameRangeInterpretation);
                }

            // Union removes duplicate entries under default equality; then per identifier only the
            // entry with the lowest evaluation value survives, and the survivors are sorted
            // highest first. Example: identifier A with values 3 and 5 and identifier B with value
            // 4 give B(4), A(3).
            List<MeasurementInterpretationRangeViewModel> generatedInterpretations = advancedInterpretations.Union(combinedInterpretations).ToList().GroupBy(x => x.Identifier).Select(x => x.OrderBy(x => x.GetEvaluationValue()).First()).ToList().OrderByDescending(x => x.GetEvaluationValue()).ToList();

            // The container references the skin takes followed by any Visioface magnify takes.
            List<ETakeViewModelBase> baseETakes = [];

            baseETakes.AddRange(skinTakes);

            if (visiofaceMagnifyTakes != null)
                baseETakes.AddRange(visiofaceMagnifyTakes);

            return
                [
                    new InterpretationsContainer(generatedInterpretations, baseETakes, physicalMeasurePoint)
                ];
        }

        /// <summary>
        /// Creates one FaceBodyMeasurementViewModel per skin analysis take, keyed by the physical
        /// point of the take's first measure point; each take needs at least one measure point or
        /// First throws. Non-skin takes are ignored.
        /// </summary>
        private List<FaceBodyMeasurementViewModel> CreateFaceBodyMeasurements(IEnumerable<ETakeViewModelBase> takes)
        {
            List<FaceBodyMeasurementViewModel> faceBodyMeasurements = [];

            IEnumerable<IGrouping<PhysicalMeasurePoint, SkinAnalysisETakeViewModelBase>> takesGroupedByMeasurePoint = takes.OfType<SkinAnalysisETakeViewModelBase>().ToList().GroupBy(x => x.MeasurePoints.First().PhysicalMeasurePoint);

            foreach (IGrouping<PhysicalMeasurePoint, SkinAnalysisETakeViewModelBase> singleTakesGroup in takesGroupedByMeasurePoint)
            {
                // Within a measure point, takes are grouped by creation time truncated to whole
                // seconds, so output is ordered by measure point first and by that second second.
                IEnumerable<IGrouping<DateTime, SkinAnalysisETakeViewModelBase>> singleTakesGroupedByTime = singleTakesGroup.GroupBy(x => RoundDown(x.ETake.CreationTime, TimeSpan.FromSeconds(1)));

                foreach (IGrouping<DateTime, SkinAnalysisETakeViewModelBase> touchlessTakesGroup in singleTakesGroupedByTime)
                {
                    List<FaceBodyMeasurementViewModel> measurementsList = [];

                    foreach (SkinAnalysisETakeViewModelBase touchlessTake in touchlessTakesGroup)
                    {
                        measurementsList.Add(new FaceBodyMeasurementViewModel(singleTakesGroup.Key, touchlessTake));
                    }

                    faceBodyMeasurements.AddRange(measurementsList);
                }
            }

            return faceBodyMeasurements;
        }

        /// <summary>
        /// Truncates dt down to a whole multiple of d and keeps its DateTimeKind. Example with d of
        /// one second (10,000,000 ticks): ticks ending in 7,000,000 lose those 7,000,000, so
        /// 12:00:05.7 becomes 12:00:05. A zero d would divide by zero.
        /// </summary>
        public static DateTime RoundDown(DateTime dt, TimeSpan d)
        {
            long delta = dt.Ticks % d.Ticks;

            return new DateTime(dt.Ticks - delta, dt.Kind);
        }

        /// <summary>
        /// Builds the on-screen containers for face/body measurements: measurements with no
        /// completed take are skipped, the rest get one container each with their measure point and
        /// remark.
        /// </summary>
        private List<InterpretationsContainer> GenerateAnalysisBodyEvaluations(List<FaceBodyMeasurementViewModel> measurements)
        {
            List<InterpretationsContainer> result = [];

            foreach (FaceBodyMeasurementViewModel measurement in measurements)
            {
                if (measurement.Takes.Any(x => x.AnalysisComplete))
                {
                    // All takes of the measurement are evaluated, including incomplete ones; the
                    // single-measurement overload always returns exactly one container.
                    InterpretationsContainer combinedECategoryEvaluation = GenerateAnalysisBodyEvaluations(measurement.Takes, physicalMeasurePoint: measurement.PhysicalMeasurePoint).First();

                    combinedECategoryEvaluation.MeasurePointRemark = measurement.Remark;

                    result.Add(combinedECategoryEvaluation);
                }
            }

            return result;
        }

        /// <summary>
        /// Same evaluation as the face/body overload above, but each container is paired with only
        /// the completed takes of its measurement for the PDF.
        /// </summary>
        private List<FaceBodyReportContainer> CreateFaceBodyReports(List<FaceBodyMeasurementViewModel> measurements)
        {
            List<FaceBodyReportContainer> result = [];

            foreach (FaceBodyMeasurementViewModel measurement in measurements)
            {
                if (measurement.Takes.Any(x => x.AnalysisComplete))
                {
                    InterpretationsContainer combinedECategoryEvaluation = GenerateAnalysisBodyEvaluations(measurement.Takes, physicalMeasurePoint: measurement.PhysicalMeasurePoint).First();

                    combinedECategoryEvaluation.MeasurePointRemark = measurement.Remark;

                    FaceBodyReportContainer report = new FaceBodyReportContainer(combinedECategoryEvaluation, measurement.Takes.Where(x => x.AnalysisComplete).ToList());

                    result.Add(report);
                }
            }

            return result;
        }

        #endregion

        #region Properties

        public AnalysisReportDialogVMParameters Parameters
        {
            get => _parameters;
            // SetProperty raises a change notification when the value differs, so the bound view
            // refreshes.
            set => SetProperty(ref _parameters, value);
        }

        public List<ETakeViewModelBase> Takes
        {
            get => _takes;
            set => SetProperty(ref _takes, value);
        }

        public ObservableCollection<InterpretationsContainer> InterpretationsCollection
        {
            get => _interpretationsCollection;
            set => SetProperty(ref _interpretationsCollection, value);
        }

        public List<SkinConcern> SkinConcerns
        {
            get => _skinConcerns;
            set => SetProperty(ref _skinConcerns, value);
        }

        public ESubjectViewModel CurrentCustomer
        {
            get => _currentCustomer;
            set => SetProperty(ref _currentCustomer, value);
        }

        public ESessionViewModel CurrentSession
        {
            get => _currentSession;
            set => SetProperty(ref _currentSession, value);
        }

        public IEnumerable<ProductReportGroup> RecommendedProductGroups
        {
            get => _recommendedProductGroups;
            set => SetProperty(ref _recommendedProductGroups, value);
        }

        /// <summary>
        /// Computed with no backing field, so ShowAnalysisReport raises its change notification
        /// explicitly after the product groups are assigned; false when no product JSON was stored.
        /// </summary>
        public bool HasRecommendedProducts => RecommendedProductGroups != null && RecommendedProductGroups.Any();

        #endregion

        #region Overridden Methods

        /// <summary>
        /// Shows a busy dialog around the whole load; CurrentCustomer is set first because
        /// ShowAnalysisReport reads its AgeGroup.
        /// </summary>
        public override async void Prepare(AnalysisReportDialogVMParameters parameters)
        {
            Parameters = parameters;

            CurrentCustomer = new ESubjectViewModel(Parameters.Customer);

            _dialogService.ShowBusyDialog(UIText.Label_PleaseWait);

            await ShowAnalysisReport();

            _dialogService.CloseBusyDialog();
        }

        private async Task ShowAnalysisReport()
        {
            // Only takes of the single session passed in the parameters are loaded.
            List<ITake> takes = _takeRepository.GetTakesFromSessions([Parameters.Session]);

            // Facial skin tour uses the skin type conversion, Visioface its own conversion cast to
            // the shared base, and any other type throws NotSupportedException.
            List<SkinAnalysisETakeViewModelBase> skinTakes = Parameters.AnalysisType switch
            {
                AnalysisType.FacialSkinTour => takes.ToSkinTypeAnalysisETakeViewModelList(CurrentCustomer.AgeGroup),
                AnalysisType.FaceBodyMeasurements => takes.ToSkinAnalysisETakeViewModelList(CurrentCustomer.AgeGroup),
                AnalysisType.Porphyrine => takes.ToSkinAnalysisETakeViewModelList(CurrentCustomer.AgeGroup),
                AnalysisType.Visioface => takes.ToVisiofaceSkinAnalysisETakeViewModelList(CurrentCustomer.AgeGroup).Cast<SkinAnalysisETakeViewModelBase>().ToList(),
                _ => throw new NotSupportedException(),
            };

            // Each take is reset to its first measure point before evaluation, which reads
            // CurrentInterpretations.
            foreach (SkinAnalysisETakeViewModelBase skinTake in skinTakes)
            {
                skinTake.ResetToFirstMeasurePoint();
            }

            // Stays empty for every type except Visioface, so the later AddRange adds nothing in
            // the other cases.
            List<VisiofaceMagnifyAnalysisETakeViewModel> visiofaceMagnifyTakes = [];

            if (Parameters.AnalysisType == AnalysisType.Visioface)
            {
                visiofaceMagnifyTakes = takes.ToVisiofaceMagnifyAnalysisETakeViewModelList();
            }

            List<InterpretationsContainer> bodyEvaluationResults = Parameters.AnalysisType switch
            {
                AnalysisType.FacialSkinTour => GenerateAnalysisBodyEvaluations(skinTakes),
                AnalysisType.FaceBodyMeasurements => GenerateAnalysisBodyEvaluations(CreateFaceBodyMeasurements(skinTakes)),
                AnalysisType.Porphyrine => GenerateAnalysisBodyEvaluations(skinTakes),
                AnalysisType.Visioface => GenerateAnalysisBodyEvaluations(skinTakes, visiofaceMagnifyTakes),
                _ => throw new NotSupportedException(),
            };

            // Takes lists the skin takes followed by any magnify takes; report creation reads this
            // order.
            Takes = skinTakes.Cast<ETakeViewModelBase>().ToList();
            Takes.AddRange(visiofaceMagnifyTakes);
            InterpretationsCollection = new ObservableCollection<InterpretationsContainer>(bodyEvaluationResults);
            CurrentSession = new ESessionViewModel(Parameters.Session);
            CurrentCustomer = new ESubjectViewModel(Parameters.Customer);
            SkinConcerns = CurrentSession.SkinConcerns;

            // Without stored product JSON the product groups stay null and no product section is
            // loaded.
            if (Parameters.Session.ProductReportGroupsAsDtoJson != null)
            {
                IEnumerable<ProductReportGroupDto> recommendedProducts = JsonConvert.DeserializeObject<IEnumerable<ProductReportGroupDto>>(Parameters.Session.ProductReportGroupsAsDtoJson);

                // Images must be filled in before the groups are projected, because the projection
                // reads the same DTO objects.
                await LoadProductImages(recommendedProducts);

                RecommendedProductGroups = recommendedProducts.Select(ProductReportGroupDto.DtoToProductReportGroup);

                await RaisePropertyChanged(() => HasRecommendedProducts);
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Each read of a command property creates a new command instance.
        /// </summary>
        public IMvxCommand CloseCommand => new MvxCommand(() => _navigationService.Close(this));

        public IMvxCommand SaveReportCommand => new MvxCommand(SaveReport);

        /// <summary>
        /// Reuses an existing rendered PDF by copying it to the chosen location; otherwise renders
        /// directly into the chosen path, which then also becomes the shared file for print and
        /// email.
        /// </summary>
        private async void SaveReport()
        {
            List<FileDialogFilter> filters = [new(UIText.Label_PdfFile, ExtensionHelper.Pdf)];

            string result = string.Format(UIText.FormatLabel_Save, UIText.Label_Report);

            // Suggested file name is the customer test date string followed by the current time in
            // the file-name date format.
            FileDialogPath selectedFilePath = _fileDialogService.SaveFileDialog(result, filters: filters, fileName: Dates.GetCustomerTestDateStringWeekDaysName() + DateTime.Now.ToString(Dates.DateFormatFileName));

            // A null result means the dialog was cancelled and nothing is saved or reported.
            if (selectedFilePath != null)
            {
                if (File.Exists(_tempPdfFilePath))
                    FileHelper.TryCopyFile(_tempPdfFilePath, selectedFilePath.Path, out _, selectedFilePath.FileName);
                else
                    await CreateTempAnalysisReport(selectedFilePath.FullPath);

                result = string.Format(StatusMessages.FormatText_SaveSuccess, UIText.Label_Report);

                // The notification shows the full saved path, with a duration argument of 5.
                _notificationService.Success(result + Environment.NewLine + selectedFilePath.FullPath, 5);
            }
        }

        public IMvxCommand PrintReportCommand => new MvxCommand(PrintReport);

        /// <summary>
        /// Renders into the temp folder only when no rendered PDF exists yet, then prints whatever
        /// file _tempPdfFilePath points to.
        /// </summary>
        private async void PrintReport()
        {
            if (!File.Exists(_tempPdfFilePath))
                await CreateTempAnalysisReport(Path.Combine(FileStructureHelper.TempFolder, Dates.GetCustomerTestDateStringWeekDaysName() + DateTime.Now.ToString(Dates.DateFormatFileName) + ExtensionHelper.PdfExtension));

            _dialogService.ShowBusyDialog(UIText.Label_Printing);

            _reportingService.PrintPdf(_tempPdfFilePath);

            _dialogService.CloseBusyDialog();
        }

        public IMvxCommand EmailReportCommand => new MvxCommand(EmailReport);

        /// <summary>
        /// Opens the local email client addressed to the customer with the rendered PDF as its
        /// single attachment, rendering it into the temp folder first if needed.
        /// </summary>
        private async void EmailReport()
        {
            if (!File.Exists(_tempPdfFilePath))
                await CreateTempAnalysisReport(Path.Combine(FileStructureHelper.TempFolder, Dates.GetCustomerTestDateStringWeekDaysName() + DateTime.Now.ToString(Dates.DateFormatFileName) + ExtensionHelper.PdfExtension));

            // A false return is reported to the user with the email service's LastError text.
            if (!_emailService.OpenLocalEmailClient(CurrentCustomer.Email, null, null, [_tempPdfFilePath]))
            {
                _notificationService.ShowNotification(NotificationSeverity.Error, _emailService.LastError, 5);
            }
        }

        #endregion
    }
}
