/*
 * Exercises the product update, REST export, legacy import, layout archive, image analyzer,
 * licence and e-mail services, mostly inside an AppHarness whose settings and Notes record the
 * effects and status messages. A local ProductWebApi or ResultsServer is started per test and its
 * URL written into the settings, while the Dialogs class answers the busy, file and UI dialog
 * interfaces and signals when a busy dialog closes. Waits are armed before the action that
 * triggers them and bounded by Guard; here Guard only checks that the task ended within 60 seconds
 * and does not await its outcome.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Dto;
using CALLAREL.DataModel.Entities;
using CALLAREL.DataModel.Serializables;
using CALLAREL.DataModel.Serializables.MeasurePoint;
using CALLAREL.DataModel.Serializables.Settings;
using CALLAREL.DataModel.Services;
using CALLAREL.Localization;
using CALLAREL.Standard.Containers;
using CALLAREL.Standard.Definitions.Enums;
using CALLAREL.Standard.Helpers;
using CALLAREL.Standard.Inventories;
using CALLAREL.Standard.REST;
using CALLAREL.Standard.Services;
using CALLAREL.Standard.ViewModels;
using CALLAREL.Standard.ViewModels.Entities.Take;
using CALLAREL.Standard.ViewModels.Serializables.Settings;
using DataMigration.DataModel;
using JALDATIX.IP.Services;
using JALDATIX.Standard.Helpers;
using JALDATIX.Standard.Services;
using Newtonsoft.Json.Linq;
using ProductServer;
using ResultsApi;
using Xunit;

namespace CALLAREL.Standard.Tests
{
    public class ServiceTests
    {
        [Fact]
        public async Task ProductUpdate_StoresTheServersProductsWithTheirBrand_AndASecondRunChangesNothing()
        {
            using (var app = new AppHarness())
            using (var server = ProductServer(app, "code-1"))
            {
                // IoCConstruct creates the service with its dependencies resolved from the harness
                // container.
                var service = app.Ioc.IoCConstruct<ProductUpdateService>();
                await service.PerformProductUpdatesAsync(false);

                var repositories = app.Ioc.Resolve<IProductDatabaseService>().RepositoryFactory;
                // Ordering by name puts "Day cream" first, the product the server sends with an
                // image, so its image file has to exist.
                var stored = (await repositories.ProductRepository.GetAllAsync()).Cast<EProduct>().OrderBy(p => p.Name).ToList();
                Assert.Equal(new[] { "Day cream", "Night cream" }, stored.Select(p => p.Name));
                Assert.All(stored, p => Assert.Equal("Sunbrand", p.Brand.Name));
                Assert.All(stored, p => Assert.True(p.IsReadOnly));
                Assert.True(File.Exists(stored[0].ImagePath));
                // Both products share one brand, which has to be stored only once.
                Assert.Single(await repositories.BrandRepository.GetAllAsync());
                DateTime? lastUpdate = ProductSettings(app).LastOnlineUpdate;
                Assert.NotNull(lastUpdate);

                // The second run finds nothing new: the note says so, the count stays at two and
                // the update time is unchanged.
                await service.PerformProductUpdatesAsync(true);
                Assert.Equal("Info: " + StatusMessages.Text_NoProductUpdates, app.Notes.Last());
                Assert.Equal(2, await repositories.ProductRepository.GetNumberProductsAsync());
                Assert.Equal(lastUpdate, ProductSettings(app).LastOnlineUpdate);
            }
        }

        [Fact]
        public async Task ProductUpdate_WithAWrongAccessCode_StoresNothingAndSaysSo()
        {
            using (var app = new AppHarness())
            using (var server = ProductServer(app, "another code"))
            {
                await app.Ioc.IoCConstruct<ProductUpdateService>().PerformProductUpdatesAsync(true);

                // The refusal must leave exactly one note, the access-code error.
                Assert.Equal(new[] { "Error: " + StatusMessages.Text_AccessCodeError }, app.Notes);
                Assert.Equal(0, await app.Ioc.Resolve<IProductDatabaseService>().RepositoryFactory.ProductRepository.GetNumberProductsAsync());
                Assert.Null(ProductSettings(app).LastOnlineUpdate);
            }
        }

        [Fact]
        public async Task RestExport_OfASavedSession_ReachesTheResultsApiWithEachTakeOnce()
        {
            using (var app = new AppHarness())
            using (var api = ResultsApi(app, out string received))
            {
                app.RegisterDatabases();
                app.RegisterDomain();
                var dialogs = new Dialogs();
                app.Ioc.RegisterSingleton<ISCSDialogService>(dialogs);
                // User "ida" with password "secret" matches the headers the results server
                // expects.
                var config = Configuration(api, "secret");
                app.Settings[Setting.IsRestApiConfigured] = true;
                app.Settings[Setting.RestApiConfiguration] = config;
                // The client is built from the same configuration that the settings hold.
                app.Ioc.RegisterSingleton<ISCSRestClient>(new CALLARELRestClient(config));

                var customer = new ESubject { FirstName = "Ida", LastName = "Jung", BirthDate = new DateTime(1988, 4, 2), IsDataProcessingAccepted = true };
                app.Ioc.Resolve<IMainDatabaseService>().RepositoryFactory.SubjectRepository.SaveOrUpdate(customer);
                var moisture = new MoistureFreeAnalysisETakeViewModel(new MoistureAnalysisETake(), AgeGroup.AgeGroup30to39);
                var temperature = new TemperatureFreeAnalysisETakeViewModel(new TemperatureAnalysisETake(), AgeGroup.AgeGroup30to39);
                var area = new FaceBodyMeasurementViewModel(PhysicalMeasurePoint.Forehead, moisture, temperature);
                // ReadyTakes comes before the values are appended, so each take receives one value
                // at the forehead point.
                area.ReadyTakes();
                moisture.AppendAnalysisValueToCurrentMeasurePoint(new BasicAnalysisValueContainer(47));
                temperature.AppendAnalysisValueToCurrentMeasurePoint(new BasicAnalysisValueContainer(32.5));
                var inventory = app.Ioc.Resolve<AnalysisSessionInventory>();
                inventory.SetCustomer(customer);
                inventory.SetFreeAnalysisWrappers(new[] { area });
                // Sessions are saved first, so the export view model has something to export.
                Assert.True(await inventory.SaveAllFinalizedSessionsAsync());

                var save = app.Ioc.IoCConstruct<SaveAnalysisViewModel>();
                // The wait is armed before Prepare, which leads to IsApiExportAvailable being
                // raised.
                var available = Changed(save, nameof(SaveAnalysisViewModel.IsApiExportAvailable));
                save.Prepare();
                await Guard(available);
                // The export closes the busy dialog when it ends, so Closed is taken just before
                // Execute.
                var exported = dialogs.Closed();
                save.ExportToApiCommand.Execute();
                await Guard(exported);

                // Each analysis goes once, in a container of its own.
                var containers = JArray.Parse(File.ReadAllText(received));
                Assert.Equal(new[] { nameof(MoistureAnalysisETake), nameof(TemperatureAnalysisETake) }, containers.Select(c => (string)c["ObjectType"]).OrderBy(t => t));
                // Two distinct ids mean the two containers were not sent twice under one id.
                Assert.Equal(2, containers.Select(c => (string)c["Id"]).Distinct().Count());
                // Each payload must hold exactly one element, whose session carries the saved
                // customer.
                Assert.All(containers, c => Assert.Equal("Ida", (string)Assert.Single(c["Payload"])["Session"]["Customer"]["FirstName"]));
            }
        }

        [Fact]
        public void AnalysisSettings_WithMagnifyAndTheSkinTourOn_LetTheSkinTourBeTurnedOff()
        {
            // Both options start on; the test checks that turning the tour off is not reverted.
            var settings = new AnalysisSettingsViewModel(new AnalysisSettings { UseFacialSkinTour = true, UseVisiofaceMagnify = true });

            settings.UseFacialSkinTour = false;

            Assert.False(settings.UseFacialSkinTour);
        }

        [Fact]
        public void RestExport_WithWrongCredentials_GetsTheFailureStatus()
        {
            using (var app = new AppHarness())
            using (var api = ResultsApi(app, out string received))
            {
                var container = new RestContainer(Guid.NewGuid().ToString(), PayloadType.ETakeList, nameof(MoistureAnalysisETake), new List<ETakeBase> { new MoistureAnalysisETake() });

                // The password "guessed" does not match, so the post has to return false and the
                // server must not write the received file.
                Assert.False(new CALLARELRestClient(Configuration(api, "guessed")).PostRestContainer(container));
                Assert.False(File.Exists(received));
            }
        }

        [Fact]
        public async Task LegacyImport_StoresTheNewCustomers_AndSkipsADuplicateByNameAndBirthDate()
        {
            using (var app = new AppHarness())
            {
                app.RegisterDatabases();
                app.Ioc.RegisterSingleton<ISCSDialogService>(new Dialogs());
                var subjects = app.Ioc.Resolve<IMainDatabaseService>().RepositoryFactory.SubjectRepository;
                // This customer has the same name and birth date as the first exported client,
                // which makes that client a duplicate.
                subjects.SaveOrUpdate(new ESubject { FirstName = "Anna", LastName = "Berg", BirthDate = new DateTime(1980, 5, 1) });
                string exported = Path.Combine(FileStructureHelper.TempFolder, "clients.xml");
                VanillaClient.SerializeToFile(new List<VanillaClient> { Client("Anna", "Berg", new DateTime(1980, 5, 1)), Client("Carl", "Dahl", new DateTime(1975, 2, 3)), Client("Eva", "Falk", new DateTime(1991, 8, 9)) }, exported);
                // Registering ImportDataWrote makes the import read the prepared XML file instead
                // of running the legacy program.
                app.Ioc.RegisterSingleton<IDataMigrationService>(new ImportDataWrote(exported));

                // The user picks the legacy program, takes the new customers and refuses to overwrite the existing one.
                var duplicatesAsked = new TaskCompletionSource<bool>();
                // Each selection dialog is answered by kind: one offering legacy programs gets the
                // first program, one whose title reports a single identical customer gets No, and
                // any other gets Yes; false is returned for every view model.
                app.User = vm =>
                {
                    if (vm is SelectionDialogViewModel dialog)
                    {
                        var software = dialog.Parameters.Selections.Select(s => s.ReturnValue).OfType<LegacySoftware>().Cast<object>();
                        bool duplicates = dialog.Parameters.Title?.StartsWith(string.Format(StatusMessages.FormatText_NumberIdenticalCustomersImport, 1)) == true;
                        dialog.Parameters.SelectedItem = software.FirstOrDefault() ?? (duplicates ? DialogSelection.No : DialogSelection.Yes);
                        if (duplicates) duplicatesAsked.TrySetResult(true);
                    }
                    return false;
                };
                // The overview is prepared and its customer list loaded before the import command
                // is used.
                var overview = app.Ioc.IoCConstruct<CustomerOverViewModel>();
                overview.Prepare();
                var loaded = Changed(overview, nameof(CustomerOverViewModel.CustomerList));
                overview.ViewAppeared();
                await Guard(loaded);
                overview.ImportCustomerDataCommand.Execute();
                // Only the duplicate question is awaited; the asserts then expect the two new
                // customers already stored and the note counting 2 created.
                await Guard(duplicatesAsked.Task);

                var names = subjects.GetAll().Select(s => s.FirstName + " " + s.LastName).OrderBy(n => n);
                Assert.Equal(new[] { "Anna Berg", "Carl Dahl", "Eva Falk" }, names);
                Assert.Contains("Success: " + string.Format(StatusMessages.FormatText_NumberCustomersCreated, 2), app.Notes);
            }
        }

        [Fact]
        public async Task LegacyImport_WhenImportDataCannotRun_ReturnsNoCustomerAndSaysWhy()
        {
            using (var app = new AppHarness())
            {
                string database = Path.Combine(FileStructureHelper.TempFolder, "CSI.FDB");
                // An empty file is enough for CSI to count as available; the VFBasic path points
                // at a file that does not exist.
                File.WriteAllText(database, string.Empty);
                var service = new DataMigrationService(new Dictionary<LegacySoftware, string> { { LegacySoftware.CSI, database }, { LegacySoftware.VFBasic, database + ".missing" } });

                Assert.Equal(LegacySoftware.CSI, Assert.Single(service.CheckForAvailableData()));
                // The import program cannot run here, so the import returns no clients and leaves
                // one error note naming the program.
                Assert.Empty(await service.ImportClientsFromLegacySoftwareAsync(LegacySoftware.CSI, FileStructureHelper.TempFolder));
                Assert.StartsWith("Error: " + StatusMessages.Text_ImportError + " " + DataMigrationService.ImportDataProgram, Assert.Single(app.Notes));
            }
        }

        [Fact]
        public async Task LayoutArchive_ExportedThenImported_BringsTheChangedSettingBack()
        {
            using (var app = new AppHarness())
            {
                var dialogs = new Dialogs();
                app.Ioc.RegisterSingleton<ISCSDialogService>(dialogs);
                app.Ioc.RegisterSingleton<IFileDialogService>(dialogs);
                app.Ioc.RegisterSingleton<IUIService>(dialogs);
                app.Ioc.RegisterSingleton<IArchiveService>(new ArchiveService());
                app.Settings[Setting.GeneralSettings] = SettingsHelper.GetDefaultGeneralSettings();
                app.Settings[Setting.LayoutSettings] = SettingsHelper.GetDefaultLayoutSettings();
                // Both the open and the save dialog return this path, so export and import use the
                // same archive.
                dialogs.File = Path.Combine(FileStructureHelper.TempFolder, "layout.zip");
                var settings = app.Ioc.IoCConstruct<ApplicationSettingsViewModel>();
                settings.Prepare();
                // Closed is armed before ViewAppeared, whose loading ends by closing the busy
                // dialog.
                var loaded = dialogs.Closed();
                settings.ViewAppeared();
                await Guard(loaded);
                string accent = settings.LayoutSettings.AccentColorCode;

                // Export, change and import run back to back with no waits, so the import must
                // restore the accent colour read before the change.
                settings.ExportLayoutSettingsCommand.Execute();
                settings.LayoutSettings.AccentColorCode = "#123456";
                settings.ImportLayoutSettingsCommand.Execute();

                Assert.Equal(accent, settings.LayoutSettings.AccentColorCode);
                // The notes must hold exactly these two entries, export first.
                Assert.Equal(new[] { "Success: " + StatusMessages.Text_ExportSuccess, "Success: " + StatusMessages.Text_ImportSuccess }, app.Notes);
            }
        }

        [Fact]
        public async Task ImageAnalyzerService_GivesTheUVImageOfTheCommand()
        {
            using (var app = new AppHarness())
            {
                string source = Path.Combine(FileStructureHelper.TempFolder, "skin.png");
                // A 40×40 image in one colour with lighter 2×2 squares at 5, 15, 25 and 35 along
                // the diagonal.
                using (var image = new Bitmap(40, 40, PixelFormat.Format24bppRgb))
                {
                    using (var g = Graphics.FromImage(image))
                    {
                        g.Clear(Color.FromArgb(120, 100, 90));
                        for (int i = 5; i < 40; i += 10)
                            g.FillRectangle(new SolidBrush(Color.FromArgb(160, 150, 130)), i, i, 2, 2);
                    }
                    image.Save(source, ImageFormat.Png);
                }
                string expected = Path.Combine(FileStructureHelper.TempFolder, "expected.jpg");
                using (var loaded = new Bitmap(source))
                {
                    // The expected result comes from UVImage called directly with these arguments;
                    // the service's output must match it pixel for pixel.
                    new global::ImageAnalyzer.UVImage(global::Common.ColorChannel.Green, 2, 1.5).Calculate(loaded, out Bitmap uv);
                    uv.Save(expected);
                }

                using (var loaded = new Bitmap(source))
                using (var uv = await new ImageAnalyzerService().CalculateUVImageAsync(loaded, FileStructureHelper.TempFolder))
                using (var command = new Bitmap(expected))
                {
                    Assert.Equal(Pixels(command), Pixels(uv));
                }
            }
        }

        [Fact]
        public void LicenceCheck_WhenTheLicenceProgramCannotRun_AuthenticatesNothing()
        {
            var licensing = new LicensingService<AuthenticatedModules>();
            string folder = Path.GetTempPath();

            // Output starting with "FAIL" and no authenticated module are what the licence check
            // leaves behind when its program cannot run.
            licensing.CheckLicense(false, folder, folder, string.Empty, "CALLAREL", string.Empty);

            Assert.StartsWith("FAIL", licensing.Output);
            Assert.DoesNotContain(Enum.GetValues(typeof(AuthenticatedModules)).Cast<AuthenticatedModules>(), licensing.IsModuleAuthenticated);
        }

        [Fact]
        public void Email_WithNoLocalMailClient_ReportsItInLastError()
        {
            var email = new EmailService();

            // Without a local mail client the call returns false and leaves a message in
            // LastError.
            Assert.False(email.OpenLocalEmailClient("ida@example.org", "Report", null, new List<string> { "report.pdf" }));
            Assert.False(string.IsNullOrEmpty(email.LastError));
        }

        /// <summary>The product server with two products of one brand, one with an image; the program has the access code "code-1".</summary>
        private static ProductWebApi ProductServer(AppHarness app, string accessCode)
        {
            app.RegisterDatabases();
            var brand = new EBrand { Name = "Sunbrand" };
            // Ids are set before conversion so the DTOs carry them.
            brand.SetId(Guid.NewGuid());
            var products = new[] { "Day cream", "Night cream" }.Select(name => new EProduct { Name = name, Brand = brand, Categories = new List<ProductCategory> { ProductCategory.Daycare } }).ToList();
            products.ForEach(p => p.SetId(Guid.NewGuid()));
            var dtos = products.Select(EProductDto.EProductToDto).ToList();
            // Only the first product gets image data, so only it should end up with an image file.
            dtos[0].ImageFileBase64 = Convert.ToBase64String(new byte[] { 1, 2, 3 });
            string file = Path.Combine(FileStructureHelper.TempFolder, "products.json");
            File.WriteAllText(file, System.Text.Json.JsonSerializer.Serialize(dtos));

            var server = new ProductWebApi(file, accessCode);
            // The program finds the server through this setting; its own access code is always
            // "code-1", whatever code the server was given.
            app.Settings[Setting.ProductWebApiUrl] = server.Url;
            ProductSettings(app).OnlineUpdateAccessCode = "code-1";
            return server;
        }

        private static ProductSettings ProductSettings(AppHarness app) => (ProductSettings)app.Settings[Setting.ProductSettings];

        /// <summary>The results API, which expects the user "ida" with the password "secret" in the headers X-User and X-Password.</summary>
        private static ResultsServer ResultsApi(AppHarness app, out string received)
        {
            // The server writes what it accepts to this file, so the file's existence shows
            // whether a post got through.
            received = Path.Combine(FileStructureHelper.TempFolder, "received.json");
            return new ResultsServer(received, new Dictionary<string, string> { { "X-User", "ida" }, { "X-Password", "secret" } });
        }

        /// <summary>
        /// User and password are stored encrypted; the header names must match those the server
        /// checks.
        /// </summary>
        private static RestApiConfiguration Configuration(ResultsServer api, string password) =>
            new RestApiConfiguration("Results", api.Url, "X-User", EncryptionHelper.EncryptString("ida"), "X-Password", EncryptionHelper.EncryptString(password));

        /// <summary>
        /// The last name doubles as the client's UserDefID.
        /// </summary>
        private static VanillaClient Client(string firstName, string lastName, DateTime birthday) =>
            new VanillaClient { FirstName = firstName, LastName = lastName, Birthday = birthday, UserDefID = lastName };

        /// <summary>
        /// Pixels are read row by row and rebuilt from their ARGB values, so equal colours compare
        /// equal even when one of them is a named colour.
        /// </summary>
        private static Color[] Pixels(Bitmap bitmap) =>
            (from y in Enumerable.Range(0, bitmap.Height) from x in Enumerable.Range(0, bitmap.Width) select bitmap.GetPixel(x, y)).Select(c => Color.FromArgb(c.ToArgb())).ToArray();

        private static Task Changed(INotifyPropertyChanged viewModel, string property)
        {
            // Without RunContinuationsAsynchronously, the awaiting test may continue on the thread
            // that raises the event.
            var changed = new TaskCompletionSource<bool>();
            viewModel.PropertyChanged += (s, e) => { if (e.PropertyName == property) changed.TrySetResult(true); };
            return changed.Task;
        }

        private static async Task Guard(Task task) => Assert.Same(task, await Task.WhenAny(task, Task.Delay(TimeSpan.FromSeconds(60))));

        /// <summary>The legacy service, whose ImportData run wrote the given file (ImportData is a WPF program and can't run here).</summary>
        private class ImportDataWrote : DataMigrationService
        {
            private readonly string exported;

            /// <summary>
            /// Only CSI is mapped, to the prepared file, so CSI is the one program offered.
            /// </summary>
            public ImportDataWrote(string exported) : base(new Dictionary<LegacySoftware, string> { { LegacySoftware.CSI, exported } })
            {
                this.exported = exported;
            }

            /// <summary>
            /// Copying the prepared file to the clients file takes the place of running the import
            /// program.
            /// </summary>
            protected override void RunImportData(string database, string clientsFile) => File.Copy(exported, clientsFile);
        }

        /// <summary>The WPF dialogs: the busy dialog tells when it closes, the file dialog picks <see cref="File"/>.</summary>
        private class Dialogs : ISCSDialogService, IFileDialogService, IUIService
        {
            /// <summary>
            /// A source exists from the start, so a busy dialog closed before any Closed call still
            /// has something to complete; Closed swaps in a new source.
            /// </summary>
            private TaskCompletionSource<bool> closed = new TaskCompletionSource<bool>();
            public string File { get; set; }

            public Task Closed() => (closed = new TaskCompletionSource<bool>()).Task;

            public void ShowBusyDialog(string title = null, string subtext = null, double? progressPercentage = null, System.Windows.Input.ICommand cancelCommand = null, CancellationTokenSource cancellationTokenSource = null) { }
            public void CloseBusyDialog() => closed.TrySetResult(true);
            public void UpdateBusyDialogTitle(string title) { }
            public void UpdateBusyDialogSubtext(string subtext) { }
            public void UpdateBusyDialogProgress(double progressPercentage) { }

            /// <summary>
            /// Open and save both return File, so whatever one writes the other reads.
            /// </summary>
            public FileDialogPath OpenFileDialog(string title, string initialDirectory = null, List<FileDialogFilter> filters = null) => new FileDialogPath(File);
            public List<FileDialogPath> OpenMultiFileDialog(string title, string initialDirectory = null, List<FileDialogFilter> filters = null) => null;
            public FileDialogPath SaveFileDialog(string title, string initialDirectory = null, string fileName = null, List<FileDialogFilter> filters = null) => new FileDialogPath(File);

            public void ChangeUIColor(string colorCode) { }
            public void CloseApplication() { }
        }
    }
}
