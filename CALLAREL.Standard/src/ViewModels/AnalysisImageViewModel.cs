/*
 * Drives a screen that lists a customer's analysis images and lets the user narrow them by skin
 * parameter, by measure point or capture angle, and by image type. When the view appears,
 * LoadAllTakes reads the customer's sessions and takes from the main database service inside a
 * Task.Run and assigns AllTakes. That setter builds the image containers, whose setter fills the
 * selectable lists and defaults; the selection setters then filter the containers into
 * CurrentImageContainers, newest first. Property setters carry this whole chain, so assigning one
 * property runs the next stage synchronously on the same thread. Exactly two selected containers
 * can be opened in the compare dialog, and a back command returns to the customer data screen.
 */
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using CALLAREL.Standard.ViewModels.Entities.Subject;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Entities;
using CALLAREL.DataModel.Repositories;
using CALLAREL.DataModel.Services;
using CALLAREL.Standard.ViewModels.Entities.Take;
using System.Collections.ObjectModel;
using CALLAREL.Standard.ViewModels.Container;
using CALLAREL.Standard.ViewModels.Serializables.MeasurePoint;
using CALLAREL.DataModel.Serializables;
using CALLAREL.Standard.Extensions;
using CALLAREL.Standard.Helpers;
using CALLAREL.Localization;
using JALDATIX.Standard.Helpers;

namespace CALLAREL.Standard.ViewModels
{
    /// <summary>
    /// Analysis image view model.
    /// </summary>
    public class AnalysisImageViewModel : MvxViewModel<AnalysisImageVMParameters>
    {
        #region fields
        //MvvmCross
        private readonly IMvxNavigationService _navigationService;

        //Data
        private AnalysisImageVMParameters _parameters;
        /// <summary>
        /// Built from Parameters.Customer in Prepare; its AgeGroup is passed to the skin-analysis
        /// take conversions in LoadAllTakes.
        /// </summary>
        ESubjectViewModel _customer;

        //All takes and Border Values (Age-Group = 0/IsDefault=true)
        private List<ETakeViewModelBase> _allTakes;

        //Selectables
        private List<SkinAnalysisType> _selectableSkinAnalysisParameter;
        /// <summary>
        /// Options for the measure-point picker, filled by SelectedParameterChanged either from the
        /// skin-analysis containers or as the single Face entry for Visioface.
        /// </summary>
        private List<PhysicalMeasurePoint> _selectableMeasurePoints;
        /// <summary>
        /// Options for the angle picker; filled only when the containers are Visioface ones.
        /// </summary>
        private List<VisiofaceAngle> _selectableAngles;
        /// <summary>
        /// Raw and result images always, plus UV-like and color-enhanced for Visioface; set in
        /// RefreshSelectables.
        /// </summary>
        private List<ImageType> _selectableImageTypes;

        //Selected
        private SkinAnalysisType? _selectedParameter;
        private PhysicalMeasurePoint? _selectedMeasurePoint;
        private VisiofaceAngle? _selectedAngle;
        /// <summary>
        /// Not nullable, unlike the other selections; RefreshSelectables writes its default
        /// straight to this field so no filtering runs before the parameter lists are built.
        /// </summary>
        private ImageType _selectedImageType;

        //ImageContainers
        private List<AnalysisImageContainerBase> _allImageContainers;
        /// <summary>
        /// Filtered list bound to the screen; ReloadCollections replaces it as a whole instead of
        /// editing it in place.
        /// </summary>
        private ObservableCollection<AnalysisImageContainerBase> _currentImageContainers;
        /// <summary>
        /// Written by the view through the public setter and read by CompareImagesCommand.
        /// </summary>
        private List<AnalysisImageContainerBase> _selectedImageContainers;
        #endregion

        #region properties
        /// <summary>
        /// Holds the navigation service.
        /// </summary>
        public IMvxNavigationService NavigationService
        {
            get { return _navigationService; }
        }

        /// <summary>
        /// Holds <see cref="AnalysisImageVMParameters"/> to create the ViewModel.
        /// </summary>
        public AnalysisImageVMParameters Parameters
        {
            get => _parameters;
            // Set in Prepare; the rest of the class reads the analysis type and customer from
            // here.
            private set => SetProperty(ref _parameters, value);
        }

        /// <summary>
        /// Holds the customer
        /// </summary>
        public ESubjectViewModel Customer
        {
            get => _customer;
            private set => SetProperty(ref _customer, value);
        }

        /// <summary>
        /// Holds all ETakes which takes are ued for border-calculation.
        /// </summary>
        public List<ETakeViewModelBase> AllTakes
        {
            get => _allTakes;
            private set
            {
                // Raises the change first, then PopulateCollections turns the takes into image
                // containers, so assigning AllTakes starts the whole selection chain.
                SetProperty(ref _allTakes, value);
                PopulateCollections();
            }
        }

        /// <summary>
        /// Holds the selectable <see cref="SkinAnalysisType"/>'s.
        /// </summary>
        public List<SkinAnalysisType> SelectableParameters
        {
            get => _selectableSkinAnalysisParameter;
            private set
            {
                SetProperty(ref _selectableSkinAnalysisParameter, value);
                RefreshParameterChanged();
            }
        }

        /// <summary>
        /// Holds the selectable measure-points.
        /// </summary>
        public List<PhysicalMeasurePoint> SelectableMeasurePoints
        {
            get => _selectableMeasurePoints;
            private set
            {
                SetProperty(ref _selectableMeasurePoints, value);
                RefreshMeasurePointChanged();
            }
        }


        /// <summary>
        /// Holds the selectable <see cref="VisiofaceAngle"/>.
        /// </summary>
        public List<VisiofaceAngle> SelectableAngles
        {
            get => _selectableAngles;
            private set
            {
                SetProperty(ref _selectableAngles, value);
                RefreshAngleChanged();
            }
        }

        /// <summary>
        /// Holds the selectable <see cref="ImageType"/>.
        /// </summary>
        public List<ImageType> SelectableImageTypes
        {
            get => _selectableImageTypes;
            private set
            {
                SetProperty(ref _selectableImageTypes, value);
                RefreshImageTypeChanged();
            }
        }

        /// <summary>
        /// Holds the selected <see cref="SkinAnalysisType"/>.
        /// </summary>
        public SkinAnalysisType? SelectedParameter
        {
            get => _selectedParameter;
            set
            {
                // The equality guard stops a re-selection of the same value from rebuilding the
                // measure-point and angle lists; with nullable comparison, null to null also
                // counts as unchanged.
                if(_selectedParameter != value)
                {
                    SetProperty(ref _selectedParameter, value);
                    SelectedParameterChanged();
                }
            }
        }

        /// <summary>
        /// Holds the selected <see cref="PhysicalMeasurePoint"/>.
        /// </summary>
        public PhysicalMeasurePoint? SelectedMeasurePoint
        {
            get => _selectedMeasurePoint;
            set
            {
                if(_selectedMeasurePoint != value)
                {
                    // Each real change refilters CurrentImageContainers through
                    // SelectedMeasurePointChanged.
                    SetProperty(ref _selectedMeasurePoint, value);
                    SelectedMeasurePointChanged();
                }
            }
        }

        /// <summary>
        /// Holds the selected <see cref="VisiofaceAngle"/>.
        /// </summary>
        public VisiofaceAngle? SelectedAngle
        {
            get => _selectedAngle;
            set
            {
                if(_selectedAngle != value)
                {
                    SetProperty(ref _selectedAngle, value);
                    SelectedAngleChanged();
                }
            }
        }

        /// <summary>
        /// Holds the selected <see cref="ImageType"/>.
        /// </summary>
        public ImageType SelectedImageType
        {
            get => _selectedImageType;
            set
            {
                // Only a real change runs SelectedImageTypeChanged, which may rewrite the selected
                // parameter before refiltering.
                if(value != _selectedImageType)
                {
                    SetProperty(ref _selectedImageType, value);
                    SelectedImageTypeChanged();
                }
            }
        }

        /// <summary>
        /// Holds All ImageContainers from Loaded <see cref="AllTakes"/>
        /// </summary>
        public List<AnalysisImageContainerBase> AllImageContainers
        {
            get => _allImageContainers;
            private set
            {
                SetProperty(ref _allImageContainers, value);
                // RefreshSelectables follows immediately, so the containers are always in place
                // before any selectable list or selection is built from them.
                RefreshSelectables();
            }
        }


        /// <summary>
        /// Holds all <see cref="AnalysisImageContainerBase"/> which are currently displayed to the user.
        /// </summary>
        public ObservableCollection<AnalysisImageContainerBase> CurrentImageContainers
        {
            get => _currentImageContainers;
            private set => SetProperty(ref _currentImageContainers, value);
        }

        /// <summary>
        /// Holds all <see cref="AnalysisImageContainerBase"/> which are currently selected to compare
        /// or show in fullscreen.
        /// </summary>
        public List<AnalysisImageContainerBase> SelectedImageContainers
        {
            get => _selectedImageContainers;
            // Unlike the other collections, this setter is public so the view can report which
            // containers the user selected.
            set => SetProperty(ref _selectedImageContainers, value);
        }
        #endregion

        #region commands
        /// <summary>
        /// Command to navigate back to <see cref="CustomerDataViewModel"/>
        /// </summary>
        public IMvxCommand NavigateBackCommand
        {
            get
            {
                // A new command object is created on every read of this property.
                return new MvxCommand(NavigateBack);
            }
        }

        /// <summary>
        /// Navigates back to <see cref="CustomerDataViewModel"/>.
        /// </summary>
        private async void NavigateBack()
        {
            // Passes the same customer and analysis type back so the customer data screen is
            // opened for them again.
            await _navigationService.Navigate<CustomerDataViewModel, CustomerDataVMParameters>(new(Parameters.Customer, Parameters.AnalysisType));
        }

        /// <summary>
        /// Command to compare all <see cref="SelectedImageContainers"/>.
        /// </summary>
        public IMvxCommand CompareImagesCommand
        {
            get
            {
                return new MvxCommand(async () =>
                {
                    //Compare only when 2 images selected
                    if (SelectedImageContainers != null && SelectedImageContainers.Count == 2)
                    {
                        // Items 0 and 1 are passed in that order as the dialog's two paths; with
                        // any count other than exactly two, the command does nothing.
                        string LImagePath1 = SelectedImageContainers[0].ImagePath;
                        string LImagePath2 = SelectedImageContainers[1].ImagePath;

                        // The analysis type goes along with the two paths.
                        ImageCompareDialogVMParameters compareParameters = new(LImagePath1, LImagePath2, Parameters.AnalysisType);

                        await _navigationService.Navigate<ImageCompareDialogViewModel, ImageCompareDialogVMParameters>(compareParameters);
                    }
                });
            }
        }
        #endregion

        #region ctor
        /// <summary>
        /// <inheritdoc cref="AnalysisImageViewModel"/>
        /// </summary>
        /// <param name="navigationService">The navigation service.</param>
        /// <exception cref="ArgumentNullException"><paramref name="navigationService"/> may not be null.</exception>
        public AnalysisImageViewModel(IMvxNavigationService navigationService)
        {
            // The service is needed by both commands and by the back navigation after an empty
            // result, so a null one fails here rather than later.
            _navigationService = navigationService ?? throw new ArgumentNullException(nameof(navigationService));
        }
        #endregion

        #region overrides
        /// <summary>
        /// <inheritdoc cref="MvxViewModel.Prepare"/>
        /// </summary>
        public override void Prepare(AnalysisImageVMParameters parameters)
        {
            // Prepare runs before the view appears, so Parameters is set before LoadAllTakes reads
            // it.
            Parameters = parameters;

            if (Parameters.Customer != null)
            {
                // The customer view model is built only when a customer was passed; LoadAllTakes
                // reads Customer.AgeGroup when it converts takes.
                Customer = new(Parameters.Customer);
            }
        }

        /// <summary>
        /// <inheritdoc cref="MvxViewModel.Initialize"/>
        /// </summary>
        public override Task Initialize()
        {
            // Adds nothing to the base initialization; all loading waits for ViewAppeared.
            return base.Initialize();
        }

        /// <summary>
        /// <inheritdoc cref="MvxViewModel.ViewAppeared"/>
        /// </summary>
        public override async void ViewAppeared()
        {
            //Requires explicit call to base!
            base.ViewAppeared();

            // Loading starts on each appearance, after the base call, and the awaited work runs
            // inside Task.Run.
            await LoadAllTakes();
        }
        #endregion


        #region all takes and border loading

        /// <summary>
        /// Loads all ETakes and calculates the border.
        /// </summary>
        private Task LoadAllTakes()
        {
            // The query and conversion run on a thread-pool thread, and because the setters chain,
            // assigning AllTakes at the end also builds containers and selections on that thread.
            return Task.Run(() =>
            {
                //TakeRep
                IMainDatabaseService _mds = Mvx.IoCProvider.Resolve<IMainDatabaseService>();
                // Both repositories come from the factory of the same resolved database service.
                ISessionRepository _sr = _mds.RepositoryFactory.SessionRepository;
                ITakeRepository _tr = _mds.RepositoryFactory.TakeRepository;

                //Get Sessions for subject and filter for analysis-type
                var LSessions = _sr.GetSessionsFromSubject(Parameters.Customer);

                // With a null or empty session list, AllTakes is left unset and nothing further
                // runs.
                if (LSessions != null && LSessions.Count > 0)
                {
                    //Filter all sessions for analysis-type
                    var LCurrentSessions = LSessions.Where(SessionIsAnalysisType);

                    // LCurrentSessions is a lazy Where, so SessionIsAnalysisType is evaluated only
                    // when GetTakesFromSessions enumerates it.
                    var LTakes = _tr.GetTakesFromSessions(LCurrentSessions);

                    // Null or empty takes also stop here; otherwise FacialSkinTour uses the
                    // skin-type conversion, FaceBodyMeasurements and Porphyrine share the
                    // skin-analysis conversion, and Visioface concatenates skin-analysis and
                    // magnify view models into one list.
                    if (LTakes != null && LTakes.Count > 0)
                    {
                        // Any type not listed throws inside the task.
                        List<ETakeViewModelBase> LEtakesVMBase = Parameters.AnalysisType switch
                        {
                            AnalysisType.FacialSkinTour => LTakes.ToSkinTypeAnalysisETakeViewModelList(Customer.AgeGroup).Cast<ETakeViewModelBase>().ToList(),
                            AnalysisType.FaceBodyMeasurements => LTakes.ToSkinAnalysisETakeViewModelList(Customer.AgeGroup).Cast<ETakeViewModelBase>().ToList(),
                            AnalysisType.Porphyrine => LTakes.ToSkinAnalysisETakeViewModelList(Customer.AgeGroup).Cast<ETakeViewModelBase>().ToList(),
                            AnalysisType.Visioface => LTakes.ToVisiofaceSkinAnalysisETakeViewModelList(Customer.AgeGroup).Cast<ETakeViewModelBase>()
                                                            .Concat(LTakes.ToVisiofaceMagnifyAnalysisETakeViewModelList()).ToList(),
                            _ => throw new NotImplementedException()
                        };

                        // Assigned only when takes exist; the setter then builds the image
                        // containers.
                        AllTakes = LEtakesVMBase;
                    }
                }
            });
        }



        #endregion

        #region image border generation
        /// <summary>
        /// Populates the Image-Collections.
        /// </summary>
        private void PopulateCollections()
        {
            // A null or empty AllTakes leaves AllImageContainers as it was, so RefreshSelectables
            // is not reached.
            if (AllTakes != null && AllTakes.Count > 0)
            {
                List<AnalysisImageContainerBase> LTemp = new();
                foreach (var LTake in AllTakes)
                {
                    //Visioface magnify
                    if (LTake is VisiofaceMagnifyAnalysisETakeViewModel LVisiofaceMagnifyAnalysisETake)
                    {
                        // Each magnify take adds exactly two containers, UV-like and
                        // color-enhanced, through the magnify overload.
                        LTemp.AddRange(GetVisiomedImageBorders(LVisiofaceMagnifyAnalysisETake));
                    }

                    //Visiofaceanalysis 
                    if (LTake is VisiofaceSkinAnalysisETakeViewModelBase LVisiofaceSkinAnalysisBaseETake)
                    {
                        // The else if makes the Visioface and camera skin-analysis cases
                        // exclusive; a take that matches neither adds no skin-analysis containers.
                        LTemp.AddRange(GetVisiomedImageBorders(LVisiofaceSkinAnalysisBaseETake));
                    } 
                    else if (LTake is CameraSkinAnalysisETakeViewModelBase LBestcontrolSkinAnalysisBaseETake){

                        LTemp.AddRange(GetBestcontrolImageBorders(LBestcontrolSkinAnalysisBaseETake));
                    }
                }
                // Assigning the combined list triggers RefreshSelectables once, after every take
                // has been processed.
                AllImageContainers = LTemp;
            }
        }


        /// <summary>
        /// Gets all visioface image container.
        /// </summary>
        private List<VisiofaceAnalysisImageContainer> GetVisiomedImageBorders(VisiofaceSkinAnalysisETakeViewModelBase Iete)
        {
            // Two containers per image set: a take with 2 measure points of 3 image sets each
            // yields 2 × 3 × 2 = 12 entries.
            List<VisiofaceAnalysisImageContainer> LTemp = new();

            foreach (var LMp in Iete.MeasurePoints)
            {
                // Null measure points are skipped.
                if (LMp != null)
                {
                    IVisiofaceMeasurePointViewModel LCurrentMp = LMp;

                    // The angle comes from the take and the parameter from the measure point, so
                    // the angle filter later works per take and the parameter filter per measure
                    // point; raw and result entries of a set differ only in image type and path.
                    foreach (ImageSet LImageSet in LCurrentMp.ImageSets)
                    {
                        //Add raw
                        LTemp.Add(new VisiofaceAnalysisImageContainer(
                              Iete.CaptureAngle
                            , LCurrentMp.SkinAnalysisType
                            , ImageType.RawImage
                            , Iete.ETake.CreationTime
                            , LImageSet.RawImagePath
                            , Iete.Remark
                            , LImageSet.Remark
                            ));

                        //Add result 
                        LTemp.Add(new VisiofaceAnalysisImageContainer(
                              Iete.CaptureAngle
                            , LCurrentMp.SkinAnalysisType
                            , ImageType.ResultImage
                            , Iete.ETake.CreationTime
                            , LImageSet.ResultImagePath
                            , Iete.Remark
                            , LImageSet.Remark
                            ));
                    }
                }
            }

            return LTemp;
        }

        /// <summary>
        /// Gets all visioface image container.
        /// </summary>
        private List<VisiofaceAnalysisImageContainer> GetVisiomedImageBorders(VisiofaceMagnifyAnalysisETakeViewModel Iete)
        {
            // UV and redness images belong to no skin parameter and to no image set, so they carry
            // Undefined and no image-set remark.
            return new List<VisiofaceAnalysisImageContainer>()
            {
                new VisiofaceAnalysisImageContainer(
                      Iete.CaptureAngle
                    , SkinAnalysisType.Undefined
                    , ImageType.UVLike
                    , Iete.ETake.CreationTime
                    , Iete.UvImagePath
                    , Iete.Remark
                    , null
                    ),
                new VisiofaceAnalysisImageContainer(
                      Iete.CaptureAngle
                    , SkinAnalysisType.Undefined
                    , ImageType.ColorEnhanced
                    , Iete.ETake.CreationTime
                    , Iete.RednessImagePath
                    , Iete.Remark
                    , null
                    )
            };
        }

        /// <summary>
        /// Gets all bestcontrol image borders.
        /// </summary>
        private List<SkinAnalysisImageContainer> GetBestcontrolImageBorders(CameraSkinAnalysisETakeViewModelBase Iete)
        {
            // Same shape as the Visioface overload, but each container carries the physical
            // measure point of its measure point instead of an angle.
            List<SkinAnalysisImageContainer> LTemp = new();

            foreach (var LMp in Iete.MeasurePoints)
            {
                if (LMp != null)
                {
                    IImageMeasurePointViewModel LCurrentMp = LMp;

                    // Two entries per set, raw then result, sharing timestamp and remarks.
                    foreach (ImageSet LImageSet in LCurrentMp.ImageSets)
                    {
                        //Add raw
                        LTemp.Add(new(
                              LCurrentMp.PhysicalMeasurePoint
                            , LCurrentMp.SkinAnalysisType
                            , ImageType.RawImage
                            , Iete.ETake.CreationTime
                            , LImageSet.RawImagePath
                            , Iete.Remark
                            , LImageSet.Remark
                            ));

                        //Add result 
                        LTemp.Add(new(
                              LCurrentMp.PhysicalMeasurePoint
                            , LCurrentMp.SkinAnalysisType
                            , ImageType.ResultImage
                            , Iete.ETake.CreationTime
                            , LImageSet.ResultImagePath
                            , Iete.Remark
                            , LImageSet.Remark
                            ));
                    }
                }
            }

            return LTemp;
        }
        #endregion

        #region selections

        /// <summary>
        /// Refreshes the selectables after the image containers have been loaded.
        /// </summary>
        private async void RefreshSelectables()
        {
            // AllImageContainers is non-null here because only PopulateCollections assigns it,
            // always with a built list.
            if (!AllImageContainers.Any())
            {
                // The analysis type's display name fills the no-images message.
                string LAnalysisName = AttributeHelper.GetDisplayAttributeStringFromEnum(Parameters.AnalysisType);

                await DialogHelper.PerformOkDialogAsync(string.Format(StatusMessages.FormatText_NoImagesInAnalysisAvailable, LAnalysisName), null);

                // NavigateBack is async void and not awaited, so after the dialog closes, this
                // method goes on to set up the selectables below.
                NavigateBack();
            }

            SelectableImageTypes = new List<ImageType>() { ImageType.RawImage, ImageType.ResultImage };

            // UV-like and color-enhanced are appended only for Visioface, the one analysis type
            // whose conversion produces magnify takes and their containers.
            if (Parameters.AnalysisType == AnalysisType.Visioface)
            {
                SelectableImageTypes.Add(ImageType.UVLike);
                SelectableImageTypes.Add(ImageType.ColorEnhanced);
            }

            // Written to the field so SelectedImageTypeChanged does not run yet; FacialSkinTour,
            // FaceBodyMeasurements and Visioface start on ResultImage, and Porphyrine or any other
            // type falls to RawImage.
            _selectedImageType = Parameters.AnalysisType switch
            {
                AnalysisType.FacialSkinTour => ImageType.ResultImage,
                AnalysisType.FaceBodyMeasurements => ImageType.ResultImage,
                AnalysisType.Visioface => ImageType.ResultImage,
                _ => ImageType.RawImage
            };

            // Example: containers with parameters A, A, B and Undefined give A, B, Undefined after
            // Distinct, and A, B after the removal below; first-seen order is kept.
            List<SkinAnalysisType> LParameters = AllImageContainers.Select(ic => ic.SkinAnalysisType)
                                                                   .Distinct()
                                                                   .ToList();
            // Undefined only marks the UV and redness containers, which belong to no skin
            // parameter, so it is never offered as a choice.
            LParameters.Remove(SkinAnalysisType.Undefined);

            SelectableParameters = LParameters;
            // Choosing the first parameter through the setter builds the measure-point or angle
            // lists and the first filtered view.
            SelectedParameter = SelectableParameters.FirstOrDefault();

            // Raised last so the view picks up the default image type written to the field above.
            RaisePropertyChanged(() => SelectedImageType);
        }

        /// <summary>
        /// Parameter changed refresh selectables and Images.
        /// </summary>
        private void SelectedParameterChanged()
        {
            // Nothing is rebuilt while the parameter list is null or empty.
            if (SelectableParameters != null && SelectableParameters.Count > 0)
            {
                //SkinAnalysisType has priority before measure point or angle
                if (AllImageContainers.Any(ic => ic is SkinAnalysisImageContainer))
                {
                    //Measurepoints
                    List<PhysicalMeasurePoint> LMp = AllImageContainers.Where(ic => ic is SkinAnalysisImageContainer)
                                                                .Cast<SkinAnalysisImageContainer>()
                                                                .Where(SelectableSkinAnalysisParameter)
                                                                .Select(x => x.MeasurePoint)
                                                                .Distinct()
                                                                .ToList();

                    // Only measure points that have containers for the selected parameter are
                    // offered, sorted by the rank SortOrderHelper returns for each point rather
                    // than by enum value.
                    LMp.Sort((x, y) => SortOrderHelper.SortPhysicalMeasurePoints(x).CompareTo(SortOrderHelper.SortPhysicalMeasurePoints(y)));

                    SelectableMeasurePoints = LMp;
                    // Selects the first point; the setter refreshes only if the point actually
                    // changed.
                    SelectedMeasurePoint = SelectableMeasurePoints.FirstOrDefault();

                    // Refreshes in every case, because a new parameter must refilter even when the
                    // first measure point stayed the same.
                    RefreshImageContainers();
                }
                else if (AllImageContainers.Any(ic => ic is VisiofaceAnalysisImageContainer))
                {
                    //Angles
                    List<VisiofaceAngle> LAngles = AllImageContainers.Where(ic => ic is VisiofaceAnalysisImageContainer)
                                                                .Cast<VisiofaceAnalysisImageContainer>()
                                                                .Where(SelectableVisiomedAngleParameter)
                                                                .Select(x => x.Angle)
                                                                .Distinct()
                                                                .ToList();

                    // Angles are limited to those with containers for the selected parameter and
                    // sorted by the rank from SortOrderHelper.
                    LAngles.Sort((x, y) => SortOrderHelper.SortVisiofaceAngles(x).CompareTo(SortOrderHelper.SortVisiofaceAngles(y)));
                    SelectableAngles = LAngles;
                    SelectedAngle = SelectableAngles.FirstOrDefault();

                    // Visioface containers carry no measure point, so Face is offered as the
                    // single fixed choice; the Visioface filter never reads it.
                    SelectableMeasurePoints = new List<PhysicalMeasurePoint>() { PhysicalMeasurePoint.Face };
                    SelectedMeasurePoint = SelectableMeasurePoints.FirstOrDefault();

                    // The explicit refresh covers the case where neither the angle nor the measure
                    // point changed.
                    RefreshImageContainers();
                }
            }
        }


        /// <summary>
        /// Measurepoint changed refresh Images.
        /// </summary>
        private void SelectedMeasurePointChanged()
        {
            // The measure point only affects the camera filter; for Visioface this refilters with
            // the same result.
            RefreshImageContainers();
        }


        /// <summary>
        /// Angle changed refresh Images.
        /// </summary>
        private void SelectedAngleChanged()
        {
            RefreshImageContainers();
        }


        /// <summary>
        /// Image type changed refresh Images.
        /// </summary>
        private void SelectedImageTypeChanged()
        {
            // UV and redness containers are always built with Undefined, so the parameter is
            // forced to it or the filter would match nothing; the field is set directly so
            // SelectedParameterChanged does not rebuild the measure point and angle lists.
            if(SelectedImageType == ImageType.UVLike || SelectedImageType == ImageType.ColorEnhanced)
            {
                _selectedParameter = SkinAnalysisType.Undefined;
                // Example: with parameter A selected, picking UVLike shows only the magnify
                // containers of the current angle that carry Undefined and UVLike.
                RaisePropertyChanged(() => SelectedParameter);
            }
            else
            {
                //Reset selected parameter only when something else than uv/redness selected
                //because selecting skinanalysisparameter automatically selects uv/redness 
                //thus SkinAnalysisType.Undefined requires to be set to First SelectedParameter.
                if(_selectedParameter == SkinAnalysisType.Undefined)
                {
                    // Returning from UV or redness to a regular type restores the first selectable
                    // parameter, because Undefined matches no raw or result container; First needs
                    // at least one entry, and writing the field leaves the measure-point and angle
                    // lists as they were.
                    _selectedParameter = SelectableParameters.First();
                    RaisePropertyChanged(() => SelectedParameter);
                }
            }

            // Refiltering follows in both branches with the adjusted parameter.
            RefreshImageContainers();
        }

        /// <summary>
        /// Refreshes the parameter changed.
        /// </summary>
        private void RefreshParameterChanged()
        {
        }

        /// <summary>
        /// Refreshes the measure point changed.
        /// </summary>
        private void RefreshMeasurePointChanged()
        {
        }

        /// <summary>
        /// Refreshes the angle changed.
        /// </summary>
        private void RefreshAngleChanged()
        {
        }

        /// <summary>
        /// Refreshes the imagetype changed.
        /// </summary>
        private void RefreshImageTypeChanged()
        {
        }

        #endregion

        #region refresh image containers
        /// <summary>
        /// Refreshes Image-Collections based on current selections.
        /// </summary>
        private void RefreshImageContainers()
        {
            //Camera & Bestcontrol Skinanalysis
            if (AllImageContainers.Any(ac => ac is SkinAnalysisImageContainer))
            {
                //Get all SkinAnalysisImageContainer
                var LSkinAnalyisImageContainers = AllImageContainers
                                        .Where(ic => ic is SkinAnalysisImageContainer)
                                        .Cast<SkinAnalysisImageContainer>();

                // All stands for all measure points together, so this branch filters by parameter and image type and
                // ignores the measure point of each container.
                if (SelectedMeasurePoint == PhysicalMeasurePoint.All)
                {
                    // Example: with parameter A and ResultImage, the result images of A from every
                    // measure point are shown together.
                    IEnumerable<SkinAnalysisImageContainer> cont = LSkinAnalyisImageContainers.Where(SelectableSkinParameterAndMeasurePointAndImageType);

                    ReloadCollections(cont);
                }
                else
                {
                    // Any other point also requires the container's measure point to equal
                    // SelectedMeasurePoint.
                    IEnumerable<SkinAnalysisImageContainer> cont = LSkinAnalyisImageContainers.Where(SelectableSkinParameterAndMeasurePointForAngle);

                    ReloadCollections(cont);
                }
            }

            //Visioface Analysis
            else if (AllImageContainers.Any(ac => ac is VisiofaceAnalysisImageContainer))
            {
                // Reached only when no camera container exists; Visioface containers must match
                // parameter, angle and image type, and the selected measure point plays no part.
                var LVisiofaceAnalyisImageContainers = AllImageContainers
                                                         .Where(ic => ic is VisiofaceAnalysisImageContainer)
                                                         .Cast<VisiofaceAnalysisImageContainer>()
                                                         .Where(SelectableVisiomedSkinParameterAndAngleAndImageType);

                ReloadCollections(LVisiofaceAnalyisImageContainers);
            }
        }

        /// <summary>
        /// Sorts by TimeStamp in descending order so the newest images come first;
        /// OrderByDescending is stable, so containers with equal timestamps keep their build order.
        /// A new ObservableCollection replaces the old one, raising a single property change.
        /// </summary>
        private void ReloadCollections(IEnumerable<AnalysisImageContainerBase> imageContainers)
        {
            var newestFirst = imageContainers.OrderByDescending(c => c.TimeStamp);
            CurrentImageContainers = new ObservableCollection<AnalysisImageContainerBase>(newestFirst);
        }
        #endregion


        /// <summary>
        /// Session filter: keeps sessions whose analysis type equals the one given in Parameters.
        /// </summary>
        private bool SessionIsAnalysisType(ISession session)
        {
            return session.AnalysisType.Equals(Parameters.AnalysisType);
        }

        /// <summary>
        /// Used to gather the measure points; matches on parameter only.
        /// </summary>
        private bool SelectableSkinAnalysisParameter(SkinAnalysisImageContainer ic)
        {
            return ic.SkinAnalysisType == SelectedParameter;
        }

        /// <summary>
        /// Used to gather the angles; matches on parameter only.
        /// </summary>
        private bool SelectableVisiomedAngleParameter(VisiofaceAnalysisImageContainer ic)
        {
            return ic.SkinAnalysisType == SelectedParameter;
        }

        private bool SelectableSkinParameterAndMeasurePointAndImageType(SkinAnalysisImageContainer ic)
        {
            // Matches on parameter and image type only; the measure point is left out on purpose,
            // for the All case.
            return ic.SkinAnalysisType == SelectedParameter && ic.ImageType == SelectedImageType;
        }

        /// <summary>
        /// Single-point case: parameter, measure point and image type must all match.
        /// </summary>
        private bool SelectableSkinParameterAndMeasurePointForAngle(SkinAnalysisImageContainer ic)
        {
            return ic.SkinAnalysisType == SelectedParameter
                 && ic.MeasurePoint == SelectedMeasurePoint
                 && ic.ImageType == SelectedImageType;
        } 

        /// <summary>
        /// Three-way match used for every Visioface refilter; UV and redness containers match only
        /// while the parameter is Undefined.
        /// </summary>
        private bool SelectableVisiomedSkinParameterAndAngleAndImageType(VisiofaceAnalysisImageContainer ic)
        {
            return ic.SkinAnalysisType == SelectedParameter &&
                ic.Angle == SelectedAngle && ic.ImageType == SelectedImageType;
        }
    }
}
