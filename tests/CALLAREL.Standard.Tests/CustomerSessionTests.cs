/*
 * End-to-end tests that drive the application's view models the way a user would, on an AppHarness
 * whose navigation presenter is replaced by one that reports when an awaited screen has appeared.
 * Each test builds its harness with Start and moves between screens through Next. Next arms the
 * presenter with the expected view model type and an optional readiness check, then runs the
 * action that navigates. Tests that analyse skin also start an in-process measurement device
 * server and connect the DeviceManager to it before any screen is opened. ToSaveScreen leads
 * through analysis selection, concerns and measurement to the save screen. Results are checked
 * both in the repositories and on the screens reached afterwards.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Entities;
using CALLAREL.DataModel.Services;
using CALLAREL.Localization;
using CALLAREL.Standard.Containers;
using CALLAREL.Standard.Definitions.Constants;
using CALLAREL.Standard.Definitions.Enums;
using CALLAREL.Standard.Helpers;
using CALLAREL.Standard.Inventories;
using CALLAREL.Standard.Managers;
using CALLAREL.Standard.Services;
using CALLAREL.Standard.ViewModels;
using CALLAREL.Standard.ViewModels.Container;
using CALLAREL.Standard.ViewModels.Entities.Take;
using JALDATIX.Standard.Services;
using MdsDevice;
using MvvmCross.Navigation;
using MvvmCross.Presenters;
using MvvmCross.ViewModels;
using Xunit;

namespace CALLAREL.Standard.Tests
{
    public class CustomerSessionTests
    {
        /// <summary>
        /// Creates a customer through the overview's form. Accepting with an empty first name must
        /// open a selection dialog whose title names the first-name label and must store nothing.
        /// After the name is set, Accept stores exactly one customer, opens that customer's hub
        /// with no sessions, and going back lists the customer.
        /// </summary>
        [Fact]
        public async Task NewCustomer_ThroughTheOverviewAndItsForm_IsStoredAndListed_AnEmptyNameIsRefused()
        {
            using (var app = Start())
            {
                // Tests set User, a predicate over view models that the harness consults, to the
                // dialog type they drive themselves, here the customer form.
                app.User = vm => vm is CustomerFormDialogViewModel;
                var subjects = app.Ioc.Resolve<IMainDatabaseService>().RepositoryFactory.SubjectRepository;
                var overview = await Next<CustomerOverViewModel>(app, () => Navigation(app).Navigate<CustomerOverViewModel>());
                var form = await Next<CustomerFormDialogViewModel>(app, overview.NewCustomerCommand.Execute);
                // An empty first name is the input the form has to refuse.
                Fill(form.Customer, "", "Dunn");

                // Next waits for the refusal dialog, not for the hub; the repository check below
                // shows that nothing was saved by the refused Accept.
                var refusal = await Next<SelectionDialogViewModel>(app, form.Accept);
                Assert.Contains(UIText.Label_FirstName, refusal.Parameters.Title);
                Assert.Empty(subjects.GetAll());

                form.Customer.FirstName = "Cara";
                // The hub only counts as reached once Sessions is non-null, because it can be
                // shown before its sessions have been loaded.
                var hub = await Next<CustomerDataViewModel>(app, form.Accept, h => h.Sessions != null);
                Assert.Equal("Cara", Assert.Single(subjects.GetAll()).FirstName);
                Assert.Equal("Dunn", hub.Customer.LastName);
                Assert.Empty(hub.Sessions);

                // CustomerList is still null when the overview first appears, so the readiness
                // check waits for it to be filled.
                var listed = await Next<CustomerOverViewModel>(app, hub.NavigateBackCommand.Execute, o => o.CustomerList != null);
                Assert.Equal("Cara", Assert.Single(listed.CustomerList).FirstName);
            }
        }

        /// <summary>
        /// Saves two moisture analyses, 40 and then 55, to one stored customer. The hub must then
        /// list two sessions, each carrying the Redness concern chosen in ToSaveScreen. The face
        /// and body history must open on moisture at the forehead with the values 40 and 55 in that
        /// order.
        /// </summary>
        [Fact]
        public async Task SessionForACustomer_SavedToIt_IsListedInTheHistoryWithItsValue()
        {
            using (var app = Start())
            using (MeasurementDevice())
            {
                // The device must be connected before the hub starts an analysis, because
                // ToSaveScreen asserts which analyses the selection screen offers.
                await app.Ioc.Resolve<DeviceManager>().ConnectDevicesAsync();
                var customer = Customer(app, "Ben", "Adams");

                foreach (double moisture in new[] { 40.0, 55.0 })
                {
                    // Each round opens the hub again from the customer and starts a fresh analysis
                    // from it.
                    var hub = await Hub(app, customer);
                    var save = await ToSaveScreen(app, hub.StartAnalysisCommand.Execute, Moisture(moisture));
                    // CustomerExists is true because the analysis began from a stored customer's
                    // hub; the anonymous test below expects false.
                    Assert.True(save.CustomerExists);
                    await Next<HomeViewModel>(app, save.SaveToCurrentCustomerCommand.Execute);
                }

                var customerData = await Hub(app, customer);
                Assert.Equal(2, customerData.Sessions.Count);
                Assert.All(customerData.Sessions, s => Assert.Equal(new List<SkinConcern> { SkinConcern.Redness }, s.SkinConcerns));
                customerData.SelectedAnalysisType = AnalysisType.FaceBodyMeasurements;
                // The history screen counts as reached only once CurrentHistory has been set.
                var history = await Next<AnalysisHistoryViewModel>(app, customerData.ShowHistoryCommand.Execute, h => h.CurrentHistory != null);

                Assert.Equal(SkinTypeInterpretation.Moisture, history.SelectedParameter);
                Assert.Equal(PhysicalMeasurePoint.Forehead, history.SelectedMeasurePoint);
                var values = ((SingleValueAnalysisHistoryContainer)history.CurrentHistory).Values;
                // Values come out in the order the sessions were saved, so a save in the opposite
                // order would give { 55, 40 }.
                Assert.Equal(new double?[] { 40, 55 }, values.Select(v => v.Value.Interpretation.Value));
            }
        }

        /// <summary>
        /// Starts an analysis from the home screen without choosing a customer, so it runs as a
        /// guest. Saving to a new customer through the form must store that customer next to the
        /// existing one. The new customer must get exactly one session holding exactly one moisture
        /// take.
        /// </summary>
        [Fact]
        public async Task AnonymousSession_SavedToANewCustomer_CreatesTheCustomer()
        {
            using (var app = Start())
            using (MeasurementDevice())
            {
                await app.Ioc.Resolve<DeviceManager>().ConnectDevicesAsync();
                // Storing a customer first matters because ToSaveScreen returns the save screen
                // only once IsAnyCustomerInDatabase is true.
                Customer(app, "Ben", "Adams"); // another customer, whom the save screen finds
                var home = await Next<HomeViewModel>(app, () => Navigation(app).Navigate<HomeViewModel>());
                var preAnalysis = await Next<PreAnalysisViewModel>(app, home.NavigateAnalysisCommand.Execute);
                // With no customer chosen, the pre-analysis screen carries the guest label as the
                // first name.
                Assert.Equal(UIText.Label_Guest, preAnalysis.CurrentCustomer.FirstName);

                var save = await ToSaveScreen(app, preAnalysis.NavigateContinueCommand.Execute, Moisture(48));
                Assert.False(save.CustomerExists);
                // Set only after ToSaveScreen, which restores User to the value it found on entry.
                app.User = vm => vm is CustomerFormDialogViewModel;
                var form = await Next<CustomerFormDialogViewModel>(app, save.SaveToNewCustomerCommand.Execute);
                Fill(form.Customer, "Dora", "Eck");
                await Next<HomeViewModel>(app, form.Accept);

                var repositories = app.Ioc.Resolve<IMainDatabaseService>().RepositoryFactory;
                // Two customers are expected: the one stored at the start and the one created by
                // the form.
                Assert.Equal(2, repositories.SubjectRepository.GetAll().Count);
                var customer = Assert.Single(repositories.SubjectRepository.GetAll(), c => c.FirstName == "Dora");
                var session = Assert.Single(repositories.SessionRepository.GetSessionsFromSubject(customer));
                Assert.IsType<MoistureAnalysisETake>(Assert.Single(repositories.TakeRepository.GetTakesFromSessions(new[] { session })));
            }
        }

        /// <summary>
        /// Saves a pores take carrying two images of different solid colours to a customer. It then
        /// opens the image screen, selects both images and opens the comparison. Both paths shown
        /// must exist under the customer's folder within the images folder, and the two paths must
        /// differ.
        /// </summary>
        [Fact]
        public async Task ImageComparison_ShowsTwoImagesOfTheCustomer()
        {
            using (var app = Start())
            using (MeasurementDevice())
            {
                await app.Ioc.Resolve<DeviceManager>().ConnectDevicesAsync();
                var customer = Customer(app, "Finn", "Gale");
                var pores = Ready(new PoresFreeAnalysisETakeViewModel(new PoresAnalysisETake(), AgeGroup.AgeGroup30to39));
                // Two colours give two images that differ, one appended per loop pass.
                foreach (var color in new[] { Color.Tan, Color.Sienna })
                    using (var image = new Bitmap(64, 48))
                    {
                        // Fills the whole 64 x 48 bitmap with the current colour.
                        using (var g = Graphics.FromImage(image)) g.Clear(color);
                        pores.AppendAnalysisValueToCurrentMeasurePointGeneric(new PoresAnalysisValueContainer(0.1, 0.2, image, image));
                    }
                var hub = await Hub(app, customer);
                var save = await ToSaveScreen(app, hub.StartAnalysisCommand.Execute, pores);
                await Next<HomeViewModel>(app, save.SaveToCurrentCustomerCommand.Execute);

                hub = await Hub(app, customer);
                hub.SelectedAnalysisType = AnalysisType.FaceBodyMeasurements;
                var images = await Next<AnalysisImageViewModel>(app, hub.ShowImagesCommand.Execute, i => i.CurrentImageContainers != null);
                Assert.Equal(2, images.CurrentImageContainers.Count);
                // Selecting every container, here exactly two, gives the compare command one image
                // for each side.
                images.SelectedImageContainers = images.CurrentImageContainers.ToList();
                var compare = await Next<ImageCompareDialogViewModel>(app, images.CompareImagesCommand.Execute);

                string folder = Path.Combine(FileStructureHelper.ImagesFolder, customer.UniqueName);
                var shown = new[] { compare.Parameters.LeftImagePath, compare.Parameters.RightImagePath };
                // The path is passed as the assertion message, so a failure names the offending
                // file.
                Assert.All(shown, path => Assert.True(File.Exists(path) && path.StartsWith(folder), path));
                Assert.NotEqual(shown[0], shown[1]);
            }
        }

        /// <summary>
        /// Selection, concerns and the measurement screen as the program leads through them; the take is
        /// handed to the session as that screen does; the report's continue leads to completion and save.
        /// </summary>
        private static async Task<SaveAnalysisViewModel> ToSaveScreen(AppHarness app, Action start, SkinAnalysisETakeViewModelBase take)
        {
            // Keeps the caller's predicate so it can be restored before the save screen is
            // reached.
            var answer = app.User;
            app.User = vm => vm is FaceBodyMeasurementsViewModel;
            var selection = await Next<AnalysisSelectionViewModel>(app, start);
            // The selection must offer exactly two analyses, the skin tour and face and body
            // measurements, in that order.
            Assert.Equal(new[] { AnalysisType.FacialSkinTour, AnalysisType.FaceBodyMeasurements }, selection.SelectableAnalyses.ToArray());
            selection.SelectedAnalysis = AnalysisType.FaceBodyMeasurements;
            var concerns = await Next<SelectSkinConcernsViewModel>(app, selection.NavigateBeginCommand.Execute);
            // Redness is the concern the history test later finds on every saved session.
            concerns.SelectedSkinConcerns = new ObservableCollection<SkinConcern> { SkinConcern.Redness };
            await Next<FaceBodyMeasurementsViewModel>(app, concerns.NavigateContinueCommand.Execute);

            // Hands the session inventory one forehead wrapper around the given take instead of
            // measuring on the screen, then navigates straight to the completion screen.
            app.Ioc.Resolve<AnalysisSessionInventory>().SetFreeAnalysisWrappers(new[] { new FaceBodyMeasurementViewModel(PhysicalMeasurePoint.Forehead, take) });
            var complete = await Next<AnalysisCompleteViewModel>(app, () => Navigation(app).Navigate<AnalysisCompleteViewModel>());
            // Restored here so that dialogs opened from the save screen are matched by the
            // caller's predicate.
            app.User = answer;
            // Once the save screen has looked for stored customers: the database takes one caller at a time.
            return await Next<SaveAnalysisViewModel>(app, complete.NavigateContinueCommand.Execute, s => s.IsAnyCustomerInDatabase);
        }

        /// <summary>
        /// Builds a moisture take at the forehead holding one value; for example, Moisture(48)
        /// yields a take whose value is 48.
        /// </summary>
        private static SkinAnalysisETakeViewModelBase Moisture(double value)
        {
            var take = Ready(new MoistureFreeAnalysisETakeViewModel(new MoistureAnalysisETake(), AgeGroup.AgeGroup30to39));
            take.AppendAnalysisValueToCurrentMeasurePoint(new BasicAnalysisValueContainer(value));
            return take;
        }

        /// <summary>A take at the forehead, readied as the measurement screen readies it.</summary>
        private static T Ready<T>(T take) where T : SkinAnalysisETakeViewModelBase
        {
            new FaceBodyMeasurementViewModel(PhysicalMeasurePoint.Forehead, take).ReadyTakes();
            return take;
        }

        /// <summary>The measurement device stand-in with a moisture probe, which offers the face and body measurements.</summary>
        private static IDisposable MeasurementDevice() => new MdsDeviceServer(MdsDeviceOptions.Parse("--probe", ApplicationConstants.CM_825_PROBE_ID + "=40"));

        /// <summary>
        /// Registration order: databases and domain first, then default general settings, then the
        /// dialog services, view model services and finally the presenter.
        /// </summary>
        private static AppHarness Start()
        {
            var app = new AppHarness();
            app.RegisterDatabases();
            app.RegisterDomain();
            app.Settings[Setting.GeneralSettings] = SettingsHelper.GetDefaultGeneralSettings();
            var dialogs = new NoDialogs();
            // One NoDialogs instance serves both dialog interfaces.
            app.Ioc.RegisterSingleton<ISCSDialogService>(dialogs);
            app.Ioc.RegisterSingleton<IFileDialogService>(dialogs);
            app.Ioc.RegisterType<IViewModelServices, ViewModelServices>();
            // Next resolves IMvxViewPresenter and casts it to Presenter, so this registration has
            // to stay in place for Next to work.
            app.Ioc.RegisterSingleton<IMvxViewPresenter>(new Presenter(app));
            return app;
        }

        /// <summary>
        /// Stores the customer straight into the SubjectRepository, bypassing the form, with a
        /// fixed birth date and data processing accepted.
        /// </summary>
        private static ESubject Customer(AppHarness app, string firstName, string lastName)
        {
            var customer = new ESubject { FirstName = firstName, LastName = lastName, BirthDate = new DateTime(1990, 5, 1), IsDataProcessingAccepted = true };
            app.Ioc.Resolve<IMainDatabaseService>().RepositoryFactory.SubjectRepository.SaveOrUpdate(customer);
            return customer;
        }

        /// <summary>
        /// Only the names vary between callers; the birth date and consent are fixed. An empty
        /// firstName is how the first test triggers the refusal.
        /// </summary>
        private static void Fill(ViewModels.Entities.Subject.ESubjectViewModel customer, string firstName, string lastName)
        {
            customer.FirstName = firstName;
            customer.LastName = lastName;
            customer.BirthDate = new DateTime(1985, 3, 9);
            customer.IsDataProcessingAccepted = true;
        }

        /// <summary>The customer's hub, as the overview opens it.</summary>
        private static Task<CustomerDataViewModel> Hub(AppHarness app, ESubject customer) =>
            Next<CustomerDataViewModel>(app, () => Navigation(app).Navigate<CustomerDataViewModel, CustomerDataVMParameters>(new CustomerDataVMParameters(customer)), h => h.Sessions != null);

        private static IMvxNavigationService Navigation(AppHarness app) => app.Ioc.Resolve<IMvxNavigationService>();

        /// <summary>
        /// Runs <paramref name="act"/> and completes when it has led to a screen of the given type, that screen
        /// has appeared and, with <paramref name="ready"/>, has come to that state.
        /// </summary>
        private static async Task<T> Next<T>(AppHarness app, Action act, Func<T, bool> ready = null) where T : IMvxViewModel
        {
            // Expect is armed before act runs, so a screen that act shows synchronously is still
            // caught.
            var next = ((Presenter)app.Ioc.Resolve<IMvxViewPresenter>()).Expect(typeof(T), vm => ready == null || ready((T)vm));
            act();
            // Waits at most 60 seconds. The failure message lists the type names of every screen
            // shown so far, followed by the harness's notes.
            Assert.True(await Task.WhenAny(next, Task.Delay(TimeSpan.FromSeconds(60))) == next,
                typeof(T).Name + " not reached: " + string.Join(", ", app.Shown.Select(vm => vm.GetType().Name).Concat(app.Notes)));
            // Awaiting next again yields its view model; the task has already completed at this
            // point.
            return (T)await next;
        }

        /// <summary>The harness's presenter, telling a test when the screen it waits for has appeared.</summary>
        private class Presenter : IMvxViewPresenter
        {
            private readonly AppHarness app;
            /// <summary>
            /// expected, ready and next describe a single pending wait, and each Expect call
            /// replaces the previous one.
            /// </summary>
            private Type expected;
            private Func<IMvxViewModel, bool> ready;
            private TaskCompletionSource<IMvxViewModel> next;

            public Presenter(AppHarness app) => this.app = app;

            public Task<IMvxViewModel> Expect(Type type, Func<IMvxViewModel, bool> ready)
            {
                (expected, this.ready, next) = (type, ready, new TaskCompletionSource<IMvxViewModel>(TaskCreationOptions.RunContinuationsAsynchronously));
                return next.Task;
            }

            public Task<bool> Show(MvxViewModelRequest request)
            {
                // Every request is cast to an instance request; a request of any other kind throws
                // InvalidCastException here.
                var viewModel = ((MvxViewModelInstanceRequest)request).ViewModelInstance;
                // The awaited source and its readiness check are copied into locals, so a later
                // Expect cannot change what this screen completes.
                var awaited = expected != null && expected.IsInstanceOfType(viewModel) ? next : null;
                var isReady = ready;
                if (awaited != null)
                    ((INotifyPropertyChanged)viewModel).PropertyChanged += (s, e) => { if (isReady(viewModel)) awaited.TrySetResult(viewModel); };
                var shown = app.Show(request);
                // Checked after app.Show, because the screen may already be ready by then and
                // raise no further property change.
                if (awaited != null && isReady(viewModel)) awaited.TrySetResult(viewModel);
                return shown;
            }

            public Task<bool> Close(IMvxViewModel viewModel) => app.Close(viewModel);
            public Task<bool> ChangePresentation(MvxPresentationHint hint) => app.ChangePresentation(hint);
            /// <summary>
            /// Presentation hint handlers are ignored.
            /// </summary>
            public void AddPresentationHintHandler<THint>(Func<THint, Task<bool>> action) where THint : MvxPresentationHint { }
        }

        /// <summary>The WPF busy dialog, which shows nothing here, and file dialogs the user cancels.</summary>
        private class NoDialogs : ISCSDialogService, IFileDialogService
        {
            /// <summary>
            /// Returning null here answers each file dialog as cancelled.
            /// </summary>
            public FileDialogPath OpenFileDialog(string title, string initialDirectory = null, List<FileDialogFilter> filters = null) => null;
            public List<FileDialogPath> OpenMultiFileDialog(string title, string initialDirectory = null, List<FileDialogFilter> filters = null) => null;
            public FileDialogPath SaveFileDialog(string title, string initialDirectory = null, string fileName = null, List<FileDialogFilter> filters = null) => null;
            public void ShowBusyDialog(string title = null, string subtext = null, double? progressPercentage = null, System.Windows.Input.ICommand cancelCommand = null, CancellationTokenSource cancellationTokenSource = null) { }
            public void CloseBusyDialog() { }
            public void UpdateBusyDialogTitle(string title) { }
            public void UpdateBusyDialogSubtext(string subtext) { }
            public void UpdateBusyDialogProgress(double progressPercentage) { }
        }
    }
}
