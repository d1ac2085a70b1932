/*
 * Runs the report, interpretation and product screens through an AppHarness with the databases and
 * domain registered, and puts one Recorder behind the reporting, e-mail, file-dialog and
 * busy-dialog services so that every call they receive is captured in one place. Screens work
 * asynchronously, so tests wait on TaskCompletionSources completed by events: the busy dialog
 * closing, a property change, a view being shown, or the harness's User callback being offered a
 * dialog. Each wait is made before the action that triggers it, so the signal cannot be missed,
 * and Guard bounds it to 60 seconds. Helpers build measured takes, seed products, produce a
 * finished skin-tour report and open its recommendation dialog, in that order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Entities;
using CALLAREL.DataModel.Extensions;
using CALLAREL.DataModel.Serializables.MeasurementInterpretation;
using CALLAREL.DataModel.Serializables.Settings;
using CALLAREL.DataModel.Services;
using CALLAREL.Localization;
using CALLAREL.Standard.Containers;
using CALLAREL.Standard.Definitions.Enums;
using CALLAREL.Standard.Helpers;
using CALLAREL.Standard.Inventories;
using CALLAREL.Standard.Services;
using CALLAREL.Standard.ViewModels;
using CALLAREL.Standard.ViewModels.Container;
using CALLAREL.Standard.ViewModels.Entities.Take;
using CALLAREL.Standard.ViewModels.Serializables.Settings;
using JALDATIX.Standard.Helpers;
using JALDATIX.Standard.Reporting;
using JALDATIX.Standard.Services;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CALLAREL.Standard.Tests
{
    public class InterpretationProductReportTests
    {
        /// <summary>
        /// The default age group of every take is derived from this date; the manager test edits
        /// the 20–29 row and expects that edit to change Moisture(38), so the test relies on an age
        /// of 25 landing in that group.
        /// </summary>
        private static readonly DateTime BirthDate = DateTime.Today.AddYears(-25);

        [Fact]
        public async Task Moisture_IsInterpretedForTheAgeGroup_AndTheInterpretationManagerChangesTheResult()
        {
            // The recorder is needed here only to learn when the busy dialog that saving the
            // configuration shows has closed.
            using (var app = Start(out var recorder))
            {
                // With the stored ranges, 38 is dry for this age group but only slightly dry for
                // 60–69, and 80 is in the highest range.
                Assert.Equal(SkinTypeInterpretationRange.MoistureDry, Moisture(38).CurrentInterpretation);
                Assert.Equal(SkinTypeInterpretationRange.MoistureSlightlyDry, Moisture(38, AgeGroup.AgeGroup60to69).CurrentInterpretation);
                Assert.Equal(SkinTypeInterpretationRange.MoisturePreventLoss, Moisture(80).CurrentInterpretation);

                // Navigation is passed in so that Appeared can attach its ViewShown handler first;
                // the raised CurrentConfigurationViewModels marks the manager as loaded.
                var manager = await Appeared<InterpretationManagerViewModel>(app, nameof(InterpretationManagerViewModel.CurrentConfigurationViewModels),
                    () => app.Ioc.Resolve<IMvxNavigationService>().Navigate<InterpretationManagerViewModel>());
                // The rows listed depend on the selected measure point, so it is set before the
                // row for the age group is looked up.
                manager.SelectedMeasurePoint = PhysicalMeasurePoint.Forehead;
                var row = manager.CurrentConfigurationViewModels.Single(c => c.AgeGroup == AgeGroup.AgeGroup20to29);
                Assert.Equal(SkinTypeInterpretation.Moisture, row.Parameter);
                ((InterpretationValueTripleRangeViewModel)row.InterpretationValueRangeViewModel).FirstSeparatorValue = 30;
                // BusyClosed replaces any earlier pending source, so it must be taken just before
                // the command whose busy dialog it should observe.
                var saved = recorder.BusyClosed();
                manager.SaveCommand.Execute();
                await Guard(saved);

                // Moisture builds a new take each time, so these results come from the
                // configuration that was just saved rather than from state cached in the earlier
                // takes.
                Assert.Equal(SkinTypeInterpretationRange.MoistureSlightlyDry, Moisture(38).CurrentInterpretation);
                Assert.Equal(SkinTypeInterpretationRange.MoistureDry, Moisture(25).CurrentInterpretation);
            }
        }

        [Fact]
        public void TripleRange_RestoringTheBackup_ShowsTheStoredSeparators_AndSeesTheNextEdit()
        {
            // Separators 30 and 60 give the ranges 0–30, 30–60 and 60–100.
            var ranges = TripleRange(30, 60);
            ranges.FirstSeparatorValue = 40;
            // Restoring puts back the separators the view model was built with, and IsChanged must
            // drop to false, yet change tracking has to stay active for the next edit.
            ranges.RestoreBackup();
            Assert.Equal(30, ranges.FirstSeparatorValue);
            Assert.False(ranges.IsChanged);

            ranges.FirstSeparatorValue = 45;
            Assert.True(ranges.IsChanged);
        }

        [Fact]
        public void TripleRange_FirstSeparatorPushingTheSecondBackToTheStoredValues_IsUnchanged()
        {
            // Separators 30 and 31 leave a middle range one unit wide.
            var ranges = TripleRange(30, 31);
            // Putting the second separator at 20, below the first, has to count as a change.
            ranges.SecondSeparatorValue = 20;
            Assert.True(ranges.IsChanged);

            // Setting the first separator to 30 must leave the second at 31; because both now
            // equal the stored values, IsChanged is expected to be false, which means it compares
            // the separators with the backup instead of recording that edits happened.
            ranges.FirstSeparatorValue = 30;
            Assert.Equal(31, ranges.SecondSeparatorValue);
            Assert.False(ranges.IsChanged);
        }

        [Fact]
        public async Task ProductRecommendation_RecommendsTheProductMatchingLowMoistureAndTheConcern_NotTheBlockedOne()
        {
            using (var app = Start(out var recorder))
            {
                // The seeded brand has one product wanted for dry moisture and the tension
                // concern, and one blocked for dry moisture; the report's moisture value of 20 is
                // dry.
                var (brand, matching, blocked) = await SeedProductsAsync(app);
                var report = await ReportOfAFinishedSkinTourAsync(app);
                var dialog = await Recommend(app, recorder, report);

                // Groups from every category are narrowed to the seeded brand and flattened;
                // comparing with a one-element array also rules out the matching product appearing
                // twice.
                var brandProducts = dialog.CategoryProductGroups.SelectMany(c => c.Groups).Where(g => brand.Equals(g.Brand)).SelectMany(g => g.Products);
                Assert.Equal(new[] { matching.Id }, brandProducts.Select(p => p.Id));
                // A blocked product is not dropped altogether; it has to show up among the
                // remaining products.
                Assert.Contains(dialog.RemainingProducts, p => p.Id == blocked.Id);
            }
        }

        [Fact]
        public async Task ProductManager_CreatesABrandAndAProductInTheProductDatabase_AndRefusesEmptyNames()
        {
            using (var app = Start(out _))
            {
                // SelectedProducts is the property whose change Appeared waits for before
                // returning the manager.
                var manager = await Appeared<ProductManagerViewModel>(app, nameof(ProductManagerViewModel.SelectedProducts),
                    () => app.Ioc.Resolve<IMvxNavigationService>().Navigate<ProductManagerViewModel>());

                string brandRefusal = null;
                // The callback takes only the brand form and acts on it from another task: the
                // first Accept with no name must raise the refusal dialog, and the second Accept,
                // after a name is set, ends EditBrandAsync.
                app.User = vm => vm is BrandFormDialogViewModel form && Answer(async () =>
                {
                    // The refusal is awaited through Showing, which is set up before Accept so the
                    // dialog cannot appear unobserved.
                    var refusal = app.Showing<SelectionDialogViewModel>();
                    form.Accept();
                    brandRefusal = (await refusal).Parameters.Title;
                    form.Brand.Name = "Aqualis";
                    form.Accept();
                });
                await Guard(manager.EditBrandAsync(null));
                // The refusal title is the "please provide" text formatted with the name label.
                Assert.Equal(string.Format(StatusMessages.FormatText_PleaseProvide, UIText.Label_Name), brandRefusal);
                // Fill chooses the only brand, so this step needs exactly the one brand created
                // just above.
                app.User = vm => vm is ProductFormDialogViewModel form && Answer(() => Fill(form, "Hydra Day"));
                await Guard(manager.EditProductAsync(null));

                ProductFormDialogViewModel refused = null;
                // A name made only of a space must be refused like an empty one; the form is
                // captured so the test can cancel it later.
                app.User = vm => vm is ProductFormDialogViewModel form && Answer(() => Fill(refused = form, " "));
                // Both the refusal wait and the edit are started before either is awaited, because
                // the edit does not finish until the form is cancelled.
                var refusal = app.Showing<SelectionDialogViewModel>();
                var editing = manager.EditProductAsync(null);
                Assert.Equal(string.Format(StatusMessages.FormatText_PleaseProvide, UIText.Label_Name), (await Guard(refusal)).Parameters.Title);
                // No product is handed back while the form refuses the name.
                Assert.Null(refused.Parameters.ResultProduct);
                // Cancelling closes the form, which lets the pending EditProductAsync complete.
                refused.Cancel();
                await Guard(editing);

                // A new context on the product database file checks what was written to disk,
                // independently of the manager's own repositories.
                var stored = new DB.Products.DBContext(FileStructureHelper.ProductDatabaseFilePathName).RepositoryFactory;
                Assert.Equal(new[] { "Aqualis" }, (await stored.BrandRepository.GetAllAsync()).Select(b => b.Name));
                var product = (await stored.ProductRepository.GetAllAsync()).Single();
                Assert.Equal("Hydra Day", product.Name);
                Assert.Equal("Aqualis", product.Brand.Name);
                Assert.Equal(new[] { "Hydra Day" }, manager.Products.Select(p => p.Name));
            }
        }

        [Fact]
        public async Task Report_OfAFinishedSkinTour_HandsTheReportingServiceItsSectionsInOrder_MailsAndSavesIt_AndTheSessionKeepsTheRecommendationAndALongRemark()
        {
            using (var app = Start(out var recorder))
            {
                var (_, matching, _) = await SeedProductsAsync(app);
                var report = await ReportOfAFinishedSkinTourAsync(app);
                var inventory = app.Ioc.Resolve<AnalysisSessionInventory>();
                // A 300-character remark checks that a long remark survives saving the session.
                var remark = new string('r', 300);
                inventory.FacialSkinTourTakes.First().Remark = remark;
                var dialog = await Recommend(app, recorder, report);
                // The matching product is selected inside the group that lists it, which is what
                // the dialog's Accept passes on to the report.
                dialog.CategoryProductGroups.SelectMany(c => c.Groups).First(g => g.Products.Contains(matching)).SelectProducts(new[] { matching });
                // The report raises HasRecommendedProducts once it takes over the recommendation,
                // so the wait is armed before Accept.
                var taken = Changed(report, nameof(AnalysisReportViewModel.HasRecommendedProducts));
                dialog.AcceptCommand.Execute();
                await Guard(taken);

                // Mailing builds the PDF through the Recorder's CreatePdfAsync and then opens the
                // mail client, and Mailed completes with the attachment list.
                report.EmailReportCommand.Execute();
                var attachments = await Guard(recorder.Mailed.Task);

                // The customer's e-mail address is the recipient, and the only attachment is the
                // path the PDF was written to.
                Assert.Equal("jane@example.org", recorder.MailedTo);
                Assert.Equal(new[] { recorder.PdfPath }, attachments);
                // The expected order is title, customer, summary (redness before moisture),
                // concerns, one container per take (in the order the takes were set), then the
                // product, titled with the display name of its category.
                Assert.Equal(new[]
                {
                    "Title " + UIText.Label_FacialSkinTour,
                    "Customer Jane Doe",
                    "Summary Redness 80 RednessIncreased, Moisture 20 MoistureDry",
                    "Concerns DryTensionFeeling",
                    "Take Moisture 20 MoistureDry",
                    "Take Redness 80 RednessIncreased",
                    "Product " + ProductCategory.Daycare.GetDisplayAttributeStringFromEnum() + " Hydra Day",
                }, recorder.Containers.Select(Describe));
                // Setting SavePath makes SaveFileDialog return it; while it is null the dialog
                // returns null.
                recorder.SavePath = Path.Combine(FileStructureHelper.TempFolder, "Jane Doe 2nd copy.pdf");
                report.SaveReportCommand.Execute();
                // The check runs right after Execute with no wait, so it is met only if the file
                // is written before Execute returns.
                Assert.True(File.Exists(recorder.SavePath));

                var repositories = app.Ioc.Resolve<IMainDatabaseService>().RepositoryFactory;
                // The customer is stored first so that the session saved next can be read back
                // through GetSessionsFromSubject.
                repositories.SubjectRepository.SaveOrUpdate(inventory.CurrentCustomer.ESubject);
                inventory.FinalizeAllCurrentSessions();
                Assert.True(await inventory.SaveAllFinalizedSessionsAsync());
                var session = Assert.Single(repositories.SessionRepository.GetSessionsFromSubject(inventory.CurrentCustomer.ESubject));
                // The recommendation is stored as JSON on the session; the path selects every
                // product name at any depth, and exactly one must be found.
                Assert.Equal("Hydra Day", (string)JArray.Parse(((ESession)session).ProductReportGroupsAsDtoJson).SelectTokens("$..Products[*].Name").Single());
                // At least one stored take must keep the full remark.
                Assert.Contains(repositories.TakeRepository.GetTakesFromSessions(new[] { session }), t => ((ETakeBase)t).Remark == remark);
            }
        }

        [Fact]
        public async Task Report_MailedAgainAfterTheRecommendationIsDiscarded_IsBuiltAnewWithoutTheProduct()
        {
            using (var app = Start(out var recorder))
            {
                var (_, matching, _) = await SeedProductsAsync(app);
                var report = await ReportOfAFinishedSkinTourAsync(app);
                var dialog = await Recommend(app, recorder, report);
                dialog.CategoryProductGroups.SelectMany(c => c.Groups).First(g => g.Products.Contains(matching)).SelectProducts(new[] { matching });
                var taken = Changed(report, nameof(AnalysisReportViewModel.HasRecommendedProducts));
                dialog.AcceptCommand.Execute();
                await Guard(taken);
                report.EmailReportCommand.Execute();
                await Guard(recorder.Mailed.Task);
                Assert.Contains(recorder.Containers, c => c is ReportProductContainer);

                // Discarding asks for confirmation, which AnswerYes gives.
                app.User = AppHarness.AnswerYes;
                var discarded = Changed(report, nameof(AnalysisReportViewModel.HasRecommendedProducts));
                report.DiscardProductRecommendationCommand.Execute();
                await Guard(discarded);
                // Containers are cleared so only the rebuilt report is inspected; Mailed has
                // already completed and cannot signal again, so the closing busy dialog marks the
                // end of the rebuild.
                recorder.Containers.Clear();
                var rebuilt = recorder.BusyClosed();
                report.EmailReportCommand.Execute();
                await Guard(rebuilt);

                // NotEmpty makes sure a report was actually rebuilt before checking that no
                // product container is in it.
                Assert.NotEmpty(recorder.Containers);
                Assert.DoesNotContain(recorder.Containers, c => c is ReportProductContainer);
            }
        }

        [Fact]
        public async Task StoredReport_MailedAndThenSaved_IsWrittenToTheChosenFile()
        {
            using (var app = Start(out var recorder))
            {
                await ReportOfAFinishedSkinTourAsync(app);
                var inventory = app.Ioc.Resolve<AnalysisSessionInventory>();
                var repositories = app.Ioc.Resolve<IMainDatabaseService>().RepositoryFactory;
                repositories.SubjectRepository.SaveOrUpdate(inventory.CurrentCustomer.ESubject);
                inventory.FinalizeAllCurrentSessions();
                Assert.True(await inventory.SaveAllFinalizedSessionsAsync());
                // The session must be stored before the stored-report dialog can be opened for it.
                var session = (ESession)Assert.Single(repositories.SessionRepository.GetSessionsFromSubject(inventory.CurrentCustomer.ESubject));

                // Both waits are armed before navigating, because the dialog appears first and
                // finishes loading later behind a busy dialog.
                var loaded = recorder.BusyClosed();
                var shown = app.Showing<AnalysisReportDialogViewModel>();
                // The parameters name the analysis type, the stored session and its customer,
                // which is what lets the dialog rebuild the report from the database.
                await app.Ioc.Resolve<IMvxNavigationService>().Navigate<AnalysisReportDialogViewModel, AnalysisReportDialogVMParameters>(new AnalysisReportDialogVMParameters(AnalysisType.FacialSkinTour, session, inventory.CurrentCustomer.ESubject));
                var stored = await Guard(shown);
                await Guard(loaded);
                stored.EmailReportCommand.Execute();
                await Guard(recorder.Mailed.Task);

                recorder.SavePath = Path.Combine(FileStructureHelper.TempFolder, "Jane Doe stored.pdf");
                stored.SaveReportCommand.Execute();
                Assert.True(File.Exists(recorder.SavePath));
            }
        }

        [Fact]
        public void Moisture_MeasuredOnATakeLoadedWithItsPoints_ReportsTheProgress()
        {
            using (Start(out _))
            {
                // This take measures only the first point, with 20; a second view model is then
                // built over the same ETake with its measured point already present.
                var measured = new MoistureSkinTypeAnalysisETakeViewModel(new MoistureAnalysisETake(), BirthDate.ToAgeGroup());
                Measured(measured, measured.AppendAnalysisValueToCurrentMeasurePoint, 20);
                var loaded = new MoistureSkinTypeAnalysisETakeViewModel((MoistureAnalysisETake)measured.ETake, BirthDate.ToAgeGroup());
                int progressed = 0;
                // Counting progress events shows whether the loaded take reports progress when
                // measuring continues.
                loaded.AnalysisProgressChanged += (s, e) => progressed++;

                // Measured starts again at the first point, so both points are measured and the
                // take must end complete.
                Measured(loaded, loaded.AppendAnalysisValueToCurrentMeasurePoint, 20, 20);

                Assert.True(loaded.AnalysisComplete);
                Assert.NotEqual(0, progressed);
            }
        }

        /// <summary>
        /// The layout settings are set before anything is registered; the one Recorder is
        /// registered under all four interfaces, so mailing, saving and busy dialogs all report to
        /// the same instance.
        /// </summary>
        private static AppHarness Start(out Recorder recorder)
        {
            var app = new AppHarness();
            app.Settings[Setting.LayoutSettings] = SettingsHelper.GetDefaultLayoutSettings();
            app.RegisterDatabases();
            app.RegisterDomain();
            recorder = new Recorder();
            app.Ioc.RegisterSingleton<IReportingService>(recorder);
            app.Ioc.RegisterSingleton<IEmailService>(recorder);
            app.Ioc.RegisterSingleton<IFileDialogService>(recorder);
            app.Ioc.RegisterSingleton<ISCSDialogService>(recorder);
            return app;
        }

        /// <summary>
        /// The three ranges meet at the two separators, so for example TripleRange(30, 60) gives
        /// 0–30 dry, 30–60 slightly dry and 60–100 prevent loss.
        /// </summary>
        private static InterpretationValueTripleRangeViewModel TripleRange(double first, double second) => new InterpretationValueTripleRangeViewModel(
            new InterpretationValueRange<SkinTypeInterpretationRange>(0, first, SkinTypeInterpretationRange.MoistureDry),
            new InterpretationValueRange<SkinTypeInterpretationRange>(first, second, SkinTypeInterpretationRange.MoistureSlightlyDry),
            new InterpretationValueRange<SkinTypeInterpretationRange>(second, 100, SkinTypeInterpretationRange.MoisturePreventLoss));

        private static ESubject Customer() => new ESubject { FirstName = "Jane", LastName = "Doe", Email = "jane@example.org", BirthDate = BirthDate, Gender = Gender.Female };

        private static MeasurementInterpretationRange Moisture(double value, AgeGroup? ageGroup = null)
        {
            // Without an explicit group, the take uses the age group of the shared birth date.
            var take = new MoistureSkinTypeAnalysisETakeViewModel(new MoistureAnalysisETake(), ageGroup ?? BirthDate.ToAgeGroup());
            Measured(take, take.AppendAnalysisValueToCurrentMeasurePoint, value);
            // Single requires one interpretation from one measured moisture value; anything else
            // fails the calling test here.
            return take.CurrentInterpretations.Single().InterpretationRange;
        }

        /// <summary>Gives the take's measure points the values in turn, as the probe does, and shows the first again.</summary>
        private static void Measured(SkinAnalysisETakeViewModelBase take, Action<BasicAnalysisValueContainer> append, params double[] values)
        {
            // Value i goes to measure point i, so passing more values than the take has points
            // throws.
            for (int i = 0; i < values.Length; i++)
            {
                take.CurrentMeasurePoint = take.MeasurePoints[i];
                append(new BasicAnalysisValueContainer(values[i]));
            }
            // Returning to the first point leaves the take showing it, as it would after the probe
            // has finished.
            take.ResetToFirstMeasurePoint();
        }

        /// <summary>A brand with a day cream for dry skin and a day cream that dry skin must not get.</summary>
        private static async Task<(EBrand, EProduct, EProduct)> SeedProductsAsync(AppHarness app)
        {
            // Products live in the product database, separate from the main database that holds
            // customers and sessions.
            var repositories = app.Ioc.Resolve<IProductDatabaseService>().RepositoryFactory;
            var brand = new EBrand { Name = "Aqualis" };
            await repositories.BrandRepository.SaveAsync(brand);
            var moisture = new[] { SkinTypeInterpretationRange.MoistureDry };
            var matching = new EProduct { Name = "Hydra Day", Brand = brand, Categories = { ProductCategory.Daycare }, UsageConcerns = { SkinConcern.DryTensionFeeling } };
            // The matching product both uses dry moisture and names the tension concern that the
            // report selects.
            matching.UsageSelections.Add(new InterpretationSelection(ProfileInterpretation.Moisture, moisture, true));
            // The blocked product names no concern; its blocked selection for dry moisture is what
            // keeps it out of the brand's groups.
            var blocked = new EProduct { Name = "Matt Day", Brand = brand, Categories = { ProductCategory.Daycare } };
            blocked.BlockedSelections.Add(new InterpretationSelection(ProfileInterpretation.Moisture, moisture, true));
            await repositories.ProductRepository.SaveAsync(matching);
            await repositories.ProductRepository.SaveAsync(blocked);
            return (brand, matching, blocked);
        }

        /// <summary>A skin tour of a customer with dry skin and increased redness, measured at every point, and its report page.</summary>
        private static async Task<AnalysisReportViewModel> ReportOfAFinishedSkinTourAsync(AppHarness app)
        {
            var inventory = app.Ioc.Resolve<AnalysisSessionInventory>();
            var moisture = new MoistureSkinTypeAnalysisETakeViewModel(new MoistureAnalysisETake(), BirthDate.ToAgeGroup());
            // Two values measure both points of each take, which the assert below requires as
            // AnalysisComplete.
            Measured(moisture, moisture.AppendAnalysisValueToCurrentMeasurePoint, 20, 20);
            var redness = new RednessSkinTypeAnalysisETakeViewModel(new RednessAnalysisETake(), BirthDate.ToAgeGroup());
            Measured(redness, redness.AppendAnalysisValueToCurrentMeasurePoint, 80, 80);
            Assert.True(moisture.AnalysisComplete && redness.AnalysisComplete);
            // Customer, analysis type, concerns and takes are all set on the shared inventory
            // before navigating, because the report is built from it.
            inventory.SetCustomer(Customer());
            inventory.SetCurrentAnalysis(AnalysisType.FacialSkinTour);
            inventory.SetSelectedSkinConcerns(new[] { SkinConcern.DryTensionFeeling });
            inventory.SetSkinTypeAnalysisTakes(new SkinAnalysisETakeViewModelBase[] { moisture, redness });

            // Showing is armed before Navigate so the report view model is caught when it appears.
            var report = app.Showing<AnalysisReportViewModel>();
            await app.Ioc.Resolve<IMvxNavigationService>().Navigate<AnalysisReportViewModel>();
            return await report;
        }

        /// <summary>Opens the product tab of the report, which shows the recommendation dialog, and gives the dialog once it has evaluated the products.</summary>
        private static async Task<ProductRecommendationDialogViewModel> Recommend(AppHarness app, Recorder recorder, AnalysisReportViewModel report)
        {
            // RunContinuationsAsynchronously keeps the awaiting test from continuing on the thread
            // that completes the source.
            var evaluated = new TaskCompletionSource<ProductRecommendationDialogViewModel>(TaskCreationOptions.RunContinuationsAsynchronously);
            // The dialog evaluates its products only once ViewAppeared is called, and finishes by
            // closing the busy dialog; the close wait is armed before that call.
            app.User = vm => vm is ProductRecommendationDialogViewModel dialog && Answer(async () =>
            {
                var closed = recorder.BusyClosed();
                dialog.ViewAppeared();
                await closed;
                evaluated.TrySetResult(dialog);
            });
            // Switching the report to its product tab is what shows the recommendation dialog.
            report.CurrentReportSelection = AnalysisReportSelection.ProductRecommendation;
            return await Guard(evaluated.Task);
        }

        private static void Fill(ProductFormDialogViewModel form, string name)
        {
            form.Product.Name = name;
            // Single requires the product database to hold exactly one brand.
            form.Product.SetBrand(form.Brands.Single());
            form.Product.Categories = new List<ProductCategory> { ProductCategory.Daycare };
            form.Accept();
        }

        private static string Describe(ReportContainerBase container)
        {
            // Each interpretation is written as identifier, value and range, for example "Moisture
            // 20 MoistureDry", joined with ", ".
            string Interpreted(IEnumerable<CALLAREL.Standard.ViewModels.Serializables.MeasurementInterpretation.MeasurementInterpretationRangeViewModel> all)
                => string.Join(", ", all.Select(i => $"{i.Identifier} {i.Value} {i.CurrentInterpretation}"));
            // Containers without a case fall back to their type name, so an unexpected container
            // still shows up readably in a failed comparison.
            return container switch
            {
                ReportTitleContainer title => "Title " + title.Title,
                ReportHeaderContainer header => "Customer " + header.Customer.FirstName + " " + header.Customer.LastName,
                ReportSummaryContainer summary => "Summary " + Interpreted(summary.Interpretations.Interpretations),
                ReportConcernsContainer concerns => "Concerns " + string.Join(", ", concerns.Concerns),
                ReportDetailsContainer details => "Take " + Interpreted(((SkinAnalysisETakeViewModelBase)details.Take).CurrentInterpretations),
                ReportProductContainer product => "Product " + product.Title + " " + product.Product.Name,
                _ => container.GetType().Name,
            };
        }

        /// <summary>Acts for the user while the dialog stays open: the presenter's task ends when the dialog closes itself.</summary>
        private static bool Answer(Action act)
        {
            // Task.Run lets the presenter's callback return at once while the action drives the
            // open dialog; returning true marks the view model as handled.
            Task.Run(act);
            return true;
        }

        /// <summary>
        /// With this overload an async lambda is run as a Func&lt;Task&gt;, so Task.Run follows its
        /// task rather than an async void delegate.
        /// </summary>
        private static bool Answer(Func<Task> act)
        {
            Task.Run(act);
            return true;
        }

        /// <summary>Navigates, and completes when the view model shown has raised <paramref name="property"/> (the last step of its loading).</summary>
        private static async Task<T> Appeared<T>(AppHarness app, string property, Func<Task> navigate) where T : MvxViewModel
        {
            var loaded = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            // The handler is attached before navigate runs, and it subscribes only to view models
            // of type T; the first matching property change completes the source.
            app.ViewShown += vm =>
            {
                if (vm is T shown) shown.PropertyChanged += (s, e) => { if (e.PropertyName == property) loaded.TrySetResult(shown); };
            };
            await navigate();
            return await Guard(loaded.Task);
        }

        private static Task Changed(INotifyPropertyChanged source, string property)
        {
            var changed = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            source.PropertyChanged += (s, e) => { if (e.PropertyName == property) changed.TrySetResult(true); };
            return changed.Task;
        }

        private static async Task<T> Guard<T>(Task<T> task)
        {
            // The result is read only after the bounded wait, so a hang fails within 60 seconds
            // instead of blocking.
            await Guard((Task)task);
            return await task;
        }

        private static async Task Guard(Task task)
        {
            // WhenAny returns whichever task ends first; if the delay wins, Assert.Same fails, and
            // the following await rethrows any exception from the task itself.
            Assert.Same(task, await Task.WhenAny(task, Task.Delay(TimeSpan.FromSeconds(60))));
            await task;
        }

        /// <summary>
        /// The WPF-side services of the report: records what the reporting and e-mail services are
        /// handed; the busy dialog tells when the screen behind it has finished its work.
        /// </summary>
        private class Recorder : IReportingService, IEmailService, IFileDialogService, ISCSDialogService
        {
            /// <summary>
            /// Containers from every report built are appended here until a test clears the list.
            /// </summary>
            public readonly List<ReportContainerBase> Containers = new List<ReportContainerBase>();
            /// <summary>
            /// A TaskCompletionSource completes only once, so a second mailing does not signal
            /// again; later TrySetResult calls are ignored.
            /// </summary>
            public readonly TaskCompletionSource<List<string>> Mailed = new TaskCompletionSource<List<string>>(TaskCreationOptions.RunContinuationsAsynchronously);
            public string PdfPath, MailedTo, SavePath;
            /// <summary>
            /// It stays null until BusyClosed is called, so a busy dialog closed before that
            /// signals nothing.
            /// </summary>
            private TaskCompletionSource<bool> busyClosed;

            public Task BusyClosed() => (busyClosed = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously)).Task;

            public Task CreatePdfAsync(IEnumerable<ReportContainerBase> containers, string filePath)
            {
                Containers.AddRange(containers);
                PdfPath = filePath;
                // A short file is written so the PDF path exists for later steps such as saving.
                File.WriteAllText(filePath, "%PDF");
                return Task.CompletedTask;
            }

            public void PrintPdf(string filePath) { }

            public string LastError => null;

            public bool OpenLocalEmailClient(string to, string subject = null, string body = null, List<string> attachements = null)
            {
                MailedTo = to;
                Mailed.TrySetResult(attachements);
                return true;
            }

            public FileDialogPath OpenFileDialog(string title, string initialDirectory = null, List<FileDialogFilter> filters = null) => null;
            public List<FileDialogPath> OpenMultiFileDialog(string title, string initialDirectory = null, List<FileDialogFilter> filters = null) => null;
            /// <summary>
            /// The save dialog answers with whatever SavePath the test has set.
            /// </summary>
            public FileDialogPath SaveFileDialog(string title, string initialDirectory = null, string fileName = null, List<FileDialogFilter> filters = null) => SavePath == null ? null : new FileDialogPath(SavePath);

            public void ShowBusyDialog(string title = null, string subtext = null, double? progressPercentage = null, System.Windows.Input.ICommand cancelCommand = null, CancellationTokenSource cancellationTokenSource = null) { }
            public void CloseBusyDialog() => busyClosed?.TrySetResult(true);
            public void UpdateBusyDialogTitle(string title) { }
            public void UpdateBusyDialogSubtext(string subtext) { }
            public void UpdateBusyDialogProgress(double progressPercentage) { }
        }
    }
}
