/*
 * Drives app startup and one settings view model through a test harness that records each view
 * model it shows. The first test registers databases, an update service and domain services, and
 * sets the language before App is built. It then calls Initialize and StartAsync and checks
 * navigation, culture and device state. The second test toggles a concern setting, restores the
 * backup, moves the backup, and then resets to defaults with the harness user set to AnswerYes.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CALLAREL.DataModel.Serializables.Settings;
using CALLAREL.Standard.Definitions.Enums;
using CALLAREL.Standard.Helpers;
using CALLAREL.Standard.Services;
using CALLAREL.Standard.ViewModels;
using CALLAREL.Standard.ViewModels.Serializables.Settings;
using MvvmCross.ViewModels;
using Xunit;

namespace CALLAREL.Standard.Tests
{
    public class StartTests
    {
        [Fact]
        public async Task Start_ShowsSplashThenHome_WithNoDeviceConnected()
        {
            using (var app = new AppHarness())
            {
                app.RegisterDatabases();
                // ProductUpdateService is built through the container with IoCConstruct, so its
                // own dependencies come from what is already registered, including the databases
                // registered just before.
                app.Ioc.RegisterSingleton<IProductUpdateService>(app.Ioc.IoCConstruct<ProductUpdateService>());
                app.RegisterDomain();
                app.Settings[Setting.Language] = "de-DE";
                Directory.CreateDirectory(FileStructureHelper.VariantSettingsFolder);
                var application = new App();
                app.Ioc.RegisterSingleton<IMvxApplication>(application);

                application.Initialize();
                // The Showing task is taken before StartAsync, so it already exists when the home
                // view model appears.
                var home = app.Showing<HomeViewModel>();
                await app.Ioc.Resolve<IMvxAppStart>().StartAsync();

                // Task.WhenAny returns whichever task finishes first. If the 60-second delay wins,
                // Assert.Same fails instead of the test hanging.
                Assert.Same(home, await Task.WhenAny(home, Task.Delay(TimeSpan.FromSeconds(60))));
                Assert.Equal(new[] { typeof(SplashViewModel), typeof(HomeViewModel) }, app.Shown.Select(vm => vm.GetType()));
                Assert.Equal("de-DE", app.UICulture.Name);
                // No probe device is attached during the test, so the splash's device manager must
                // report none connected.
                Assert.False(app.Shown.OfType<SplashViewModel>().Single().DeviceManager.IsProbeDeviceConnected);
            }
        }

        [Fact]
        public async Task SettingsViewModel_SeesAChange_RestoresTheBackup_AndResetsToDefault()
        {
            using (var app = new AppHarness { User = AppHarness.AnswerYes })
            {
                var concerns = new ConcernSettingsViewModel(SettingsHelper.GetDefaultConcernSettings());
                bool original = concerns.UseConcerns;

                concerns.UseConcerns = !original;
                Assert.True(concerns.IsChanged);
                // RestoreBackup(false) puts back the backed-up value, which also clears IsChanged.
                concerns.RestoreBackup(false);
                Assert.Equal(original, concerns.UseConcerns);
                Assert.False(concerns.IsChanged);

                // Changing Settings directly and then calling UpdateBackup makes the flipped value
                // the backup, so the default now differs from it.
                concerns.Settings.UseConcerns = !original;
                concerns.UpdateBackup();
                var restored = new TaskCompletionSource<bool>();
                // ResetToDefault ends by raising DefaultRestoredEvent. The TaskCompletionSource
                // turns that event into something the test can await.
                concerns.DefaultRestoredEvent += (s, e) => restored.TrySetResult(true);
                concerns.ResetToDefault();
                await restored.Task;
                Assert.Equal(original, concerns.UseConcerns);
                // The default differs from the backup taken at step 58, so after the reset the
                // view model counts as changed.
                Assert.True(concerns.IsChanged);
            }
        }
    }
}
