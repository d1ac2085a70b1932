/*
 * Configures application startup on the MvvmCross WPF setup. It first points
 * Microsoft.Extensions.Logging at a Serilog file logger, then registers services into the IoC
 * container in a fixed order and ends the process when the license or a database version check
 * fails. InitializeFirstChance drives that order: settings exist before licensing reads its retry
 * flag, the main database is created and migrated before its context is registered, and each
 * database context is registered before its metadata repository is resolved for the version check.
 * Versions are compared as dot-separated strings part by part, and a migration result overwrites a
 * backup copy of the database file before the new version is stamped. The stored accent color,
 * culture and optional REST client are applied last, followed by the FFmpeg folder for
 * Unosquare.FFME.
 */
using System;
using System.Collections.Generic;

using JALDATIX.Standard.Reporting;
using JALDATIX.Standard.Services;

using JALDATIX.Wpf.UI;

using MvvmCross.IoC;

using CALLAREL.Standard.Definitions.Enums;
using CALLAREL.Standard.Services;
using CALLAREL.Standard.ViewModels;
using JALDATIX.Wpf.UI.Handy;
using CALLAREL.Wpf.Factories;
using CALLAREL.Standard.Helpers;
using MvvmCross.Platforms.Wpf.Core;
using JALDATIX.ProbeFramework;
using CALLAREL.Wpf.Services;
using CALLAREL.Standard.Managers;
using CALLAREL.DataModel.Serializables;
using CALLAREL.DataModel.Services;
using CALLAREL.DataModel.Serializables.Settings;
using CALLAREL.Standard.Inventories;
using CALLAREL.Standard.REST;
using JALDATIX.Wpf.UI.Mvx.Services;
using JALDATIX.IP.Services;
using JALDATIX.Wpf.UI.Mvx.Setups;
using CALLAREL.DB.Migrations;
using JALDATIX.Standard.Helpers;
using System.IO;
using CALLAREL.Standard.Definitions.Constants;
using JALDATIX.Wpf.Documents.Helpers;
using CALLAREL.Standard;
using Unosquare.FFME;
using JALDATIX.Wpf.Documents.Pdf;
using CALLAREL.DataModel;
using JALDATIX.Standard;
using Microsoft.Extensions.Logging;
using Serilog;
using System.Windows;
using System.Globalization;

namespace CALLAREL.Wpf
{
    public class Setup : HandyMvxWpfSetup<CALLAREL.Standard.App>
    {
        /// <summary>
        /// Resolved in InitializeFirstChance and used by the license and database checks to show a
        /// message before the process ends.
        /// </summary>
        private IMessageBoxService messageBoxService;
        /// <summary>
        /// Resolved together with the message box service; written to when the license check fails.
        /// </summary>
        private ILogger<Setup> logger;

        #region Logging
        protected override Microsoft.Extensions.Logging.ILoggerProvider CreateLogProvider()
        {
            // Passing null makes the provider use the static Serilog.Log.Logger configured in
            // CreateLogFactory, and false leaves disposal of that logger to Serilog.
            return new Serilog.Extensions.Logging.SerilogLoggerProvider(null, false);
        }
        protected override Microsoft.Extensions.Logging.ILoggerFactory CreateLogFactory()
        {
            string template = Constants.LOG_FILE_OUTPUT_TEMPLATE;
            // The global logger keeps Error and above in a file that rolls daily, with each file
            // capped at 1 GiB (1024 * 1024 * 1024 bytes) and at most 31 files kept.
            Serilog.Log.Logger = new Serilog.LoggerConfiguration()
                .MinimumLevel.Error()
                .WriteTo.File(FileStructureHelper.ErrorLogFilePathName,
                    outputTemplate: template,
                    fileSizeLimitBytes: (long)1024 * 1024 * 1024,
                    restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose,
                    retainedFileCountLimit: 31,
                    rollingInterval: Serilog.RollingInterval.Day)
                .CreateLogger();

            // This factory also wraps the static logger, so the assignment above has to come
            // first; false means the factory does not dispose it.
            return new Serilog.Extensions.Logging.SerilogLoggerFactory(null,false, null);
        }
        #endregion

        protected override void InitializeFirstChance(IMvxIoCProvider iocProvider)
        {
            // Base initialization runs first so the message box service and the logger can be
            // resolved from the container.
            base.InitializeFirstChance(iocProvider);
            messageBoxService = iocProvider.Resolve<IMessageBoxService>();
            logger = iocProvider.Resolve<ILogger<Setup>>();

            // Archive and settings services are registered first because RegisterSettings and
            // RegisterLicense both resolve ISettingsService.
            RegisterCoreRynoInstances(iocProvider);
            RegisterSettings(iocProvider);
            RegisterLicense(iocProvider);
            // Creates and migrates the main database file before any context opens it.
            RegisterDatabase();
            RegisterMainDatabaseService(iocProvider);
            // Ends the process if the stored main database version is missing or unusable; a
            // migration result backs up the file and stamps the required version.
            CheckMainDatabaseVersion(iocProvider.Resolve<IMainDatabaseService>().RepositoryFactory.MetadataRepository);
            RegisterProductDatabaseService(iocProvider);
            CheckProductDatabaseVersion(iocProvider.Resolve<IProductDatabaseService>().RepositoryFactory.MetadataRepository);
            RegisterServices(iocProvider);
            RegisterLoaders(iocProvider);
            RegisterDomain(iocProvider);
            // Runs after RegisterServices because it resolves IUIService and ICultureService.
            ApplyUserPreferences(iocProvider);
            SetFFmpegDirectory();
        }

        private void RegisterLicense(IMvxIoCProvider iocProvider)
        {
            // Registers the licensing service, checks the license and ends the process when
            // neither checked module is authenticated.
            iocProvider.RegisterSingleton<ILicensingService<AuthenticatedModules>>(new LicensingService<AuthenticatedModules> ());
            var licensingService = iocProvider.Resolve<ILicensingService<AuthenticatedModules>> ();
            var settingsService=iocProvider.Resolve<ISettingsService>();

            var isRetry = false;
            // A stored ResetLicenseEvaluation of true is used once: it is set back to false before
            // the check, so only this start passes isRetry as true. Any value that is not a bool
            // counts as false.
            var retryTrial = settingsService.GetSetting(Setting.ResetLicenseEvaluation);

            if (retryTrial is bool && (bool)retryTrial)
            {
                isRetry = true;
                settingsService.SetSetting(Setting.ResetLicenseEvaluation, false);
            }

            licensingService.CheckLicense(false, 
                FileStructureHelper.LicenseFolder, 
                FileStructureHelper.LogFolder, 
                ApplicationConstants.LICENSE_PARAMETERS,
                ApplicationConstants.MUTEX_NAME,
                ApplicationConstants.PUBLIC_KEY,culture:null,isRetry:isRetry);

            var cmip = licensingService.IsModuleAuthenticated(AuthenticatedModules.Evaluation);
            var tlint = licensingService.IsModuleAuthenticated(AuthenticatedModules.Base);
            // Either module is enough; for example Evaluation authenticated and Base not still
            // grants access.
            var accessGranted = cmip || tlint;

            if (!accessGranted)
            {
                logger.LogError($"License error: {licensingService.Output} | Checked Modules:Cm825={cmip}, TM300={tlint}");
                messageBoxService.ShowOkMessageBox("You don't have a valid license. Please contact support");
                App.Current.Shutdown();
                // Environment.Exit stops the process here so the remaining setup steps do not run;
                // the exit code is 0 even on this failure.
                Environment.Exit(0);
            }
            //Reload the license label in the splash screen
            LicenseHelper.InitializeLicense();
        }

        private void RegisterDatabase()
        {
            // The file is ensured before the migrations run against the same path through the
            // connection string.
            DB.BootStrapper.EnsureDatabaseExists(FileStructureHelper.MainDatabaseFilePathName);

            // The main database path is formatted into CONNECTION_STRING.
            string connectionString = string.Format(Constants.CONNECTION_STRING, FileStructureHelper.MainDatabaseFilePathName);
            MigrationRunner.Migrate(connectionString);
        }

        private void RegisterMainDatabaseService(IMvxIoCProvider iocProvider)
        {
            iocProvider.RegisterSingleton<IMainDatabaseService>(new DB.DBContext(FileStructureHelper.MainDatabaseFilePathName));
        }

        private void RegisterProductDatabaseService(IMvxIoCProvider iocProvider)
        {
            var productDatabaseNameInSettingsFolder = Path.Combine(FileStructureHelper.VariantSettingsFolder, Constants.PRODUCT_DATABASE_NAME);

            // A product database found in the variant settings folder is moved into DataBaseFolder
            // only when no file exists yet at ProductDatabaseFilePathName, so an existing database
            // there is not replaced. The context below is created for ProductDatabaseFilePathName
            // whether or not the move happens.
            if(File.Exists(productDatabaseNameInSettingsFolder) && !File.Exists(FileStructureHelper.ProductDatabaseFilePathName))
            {
                FileHelper.TryMoveFile(productDatabaseNameInSettingsFolder, FileStructureHelper.DataBaseFolder, out string movedFilePath);
            }

            iocProvider.RegisterSingleton<IProductDatabaseService>(new DB.Products.DBContext(FileStructureHelper.ProductDatabaseFilePathName));
        }

        private void CheckMainDatabaseVersion(DataModel.Repositories.IMetadataRepository metadataRepository)
        {
            // A false result ends the process before any further services are registered.
            if (!CheckDBVersion(metadataRepository, Constants.CALLAREL_MAIN_DB_VERSION, FileStructureHelper.MainDatabaseFilePathName, FileStructureHelper.MainDatabaseBackupFileName))
            {
                App.Current.Shutdown();
                Environment.Exit(0);
            }
        }

        private void CheckProductDatabaseVersion(DataModel.Repositories.IMetadataRepository metadataRepository)
        {
            if(!CheckDBVersion(metadataRepository, Constants.PRODUCT_DATABASE_VERSION, FileStructureHelper.ProductDatabaseFilePathName, FileStructureHelper.ProductDatabaseBackupFileName))
            {
                App.Current.Shutdown();
                Environment.Exit(0);
            }
        }

        private void RegisterServices(IMvxIoCProvider iocProvider)
        {
            // Registers the UI, dialog, culture, email, reporting and other application services
            // as singletons, plus view model services as a type.
            iocProvider.RegisterSingleton<IUIService>(new UIService());
            iocProvider.RegisterSingleton<ISCSDialogService>(new CALLARELDialogService());
            iocProvider.RegisterSingleton<ICultureService>(new CultureService());
            iocProvider.RegisterSingleton<JALDATIX.Standard.Services.IDataMigrationService>(new DataMigrationService());
            iocProvider.RegisterSingleton<IEmailService>(new EmailService());
            iocProvider.RegisterSingleton<ISystemInterfaceService>(new SystemInterfaceService());

            iocProvider.RegisterSingleton<IImageAnalyzerService>(new ImageAnalyzerService());

            // Reports are created through PdfCreator with a page size of 1400 by 2071 and an
            // element margin of 40, with temporary files in TempFolder.
            iocProvider.RegisterSingleton<IReportingService>(new ReportingService(new PdfCreator(), ReportControlFactory.ControlByContainer,
            new ReportingOptions()
            {
                TempDirectory = FileStructureHelper.TempFolder,
                PageSize=new PageSize(1400,2071),
                ElementMargin=40
            }
            ));

            // IoCConstruct builds the instance by resolving its constructor parameters from the
            // container at this point, so those have to be registered already.
            iocProvider.RegisterSingleton<IProductUpdateService>(iocProvider.IoCConstruct<ProductUpdateService>());
            //View models
            iocProvider.RegisterType<IViewModelServices, ViewModelServices>(); 
        }

        private void RegisterCoreRynoInstances(IMvxIoCProvider iocProvider)
        {
            iocProvider.RegisterSingleton<IArchiveService>(new ArchiveService());
            iocProvider.RegisterSingleton<ISettingsService>(new SettingsService());
        }

        private void RegisterDomain(IMvxIoCProvider iocProvider)
        {
            // Maps each probe name constant to the DTO type of its measurement events, for
            // MeasurementTcpClient. Two equal constants would make this initializer throw on the
            // duplicate key.
            var probeNameWithType = new Dictionary<string, Type>
            {
                { Constants.PROBE_CM825, typeof(JALDATIX.ProbeFramework.Serializables.DTO.CM825MeasurementEventArgsDTO) },
                { Constants.PROBE_TM300, typeof(JALDATIX.ProbeFramework.Serializables.DTO.TM300MeasurementEventArgsDTO) },
                { Constants.PROBE_ST500, typeof(JALDATIX.ProbeFramework.Serializables.DTO.ST500MeasurementEventArgsDTO) },
                { Constants.PROBE_PH905, typeof(JALDATIX.ProbeFramework.Serializables.DTO.PH905MeasurementEventArgsDTO) },
                { Constants.PROBE_MX18, typeof(JALDATIX.ProbeFramework.Serializables.DTO.MX18MeasurementEventArgsDTO) },
                { Constants.PROBE_SM815, typeof(JALDATIX.ProbeFramework.Serializables.DTO.SM815MeasurementEventArgsDTO) },
                { Constants.PROBE_CT_MINI, typeof(JALDATIX.ProbeFramework.Serializables.DTO.CTMiniMeasurementEventArgsDTO) },
            };

            iocProvider.RegisterSingleton(new ProbeFrameworkManagement());
            iocProvider.RegisterSingleton(new MeasurementTcpClient(probeNameWithType));
            iocProvider.RegisterSingleton(new ImagingTcpClient());
            iocProvider.RegisterSingleton(new UserManager());
            // DeviceManager is constructed through the container, so its dependencies have to be
            // registered by this point.
            iocProvider.RegisterSingleton(iocProvider.IoCConstruct<DeviceManager>());
            iocProvider.RegisterSingleton(new InterpretationsManager());
            iocProvider.RegisterSingleton(new AnalysisSessionInventory());
        }

        private void RegisterLoaders(IMvxIoCProvider iocProvider)
        {
            // Registered as a type, not a singleton, so each resolve creates a new instance.
            iocProvider.RegisterType<ILandmarkDetectorService, LandmarkDetectorService>();
        }

        private void RegisterSettings(IMvxIoCProvider iocProvider)
        {
            var settingsService = iocProvider.Resolve<ISettingsService>();
            // Stored settings are upgraded first; each group is then checked for an object of its
            // expected type and replaced by defaults where it has none.
            settingsService.UpgradeSettings();
            var resetAnalysisSettings = settingsService.GetSetting(Setting.ResetAnalysisSettings);

            // A true ResetAnalysisSettings saves default analysis settings through SettingsHelper
            // and clears the flag, so the reset happens once.
            if(resetAnalysisSettings is bool && (bool)resetAnalysisSettings)
            {
                var analysisSettings = SettingsHelper.GetDefaultAnalysisSettings();
                SettingsHelper.SaveApplicationSetting(analysisSettings);
                settingsService.SetSetting(Setting.ResetAnalysisSettings,false);
            }

            var generalSettings = settingsService.GetSetting(Setting.GeneralSettings);

            // The same rule holds for each group below: a null or differently typed value is
            // replaced by the defaults, and a value of the right type is kept.
            if (generalSettings is not GeneralSettings)
            {
                settingsService.SetSetting(Setting.GeneralSettings, SettingsHelper.GetDefaultGeneralSettings());
            }

            var concernSettings = settingsService.GetSetting(Setting.ConcernSettings);

            if (concernSettings is not ConcernSettings)
            {
                settingsService.SetSetting(Setting.ConcernSettings, SettingsHelper.GetDefaultConcernSettings());
            }

            var layoutSettings = settingsService.GetSetting(Setting.LayoutSettings);

            if (layoutSettings is not LayoutSettings)
            {
                settingsService.SetSetting(Setting.LayoutSettings, SettingsHelper.GetDefaultLayoutSettings());
            }
            var deviceSettings = settingsService.GetSetting(Setting.DeviceSettings);

            if (deviceSettings is not DeviceSettings)
            {
                settingsService.SetSetting(Setting.DeviceSettings, SettingsHelper.GetDefaultDeviceSettings());
            }

            var storedAnalysisSettings = settingsService.GetSetting(Setting.AnalysisSettings);

            if(storedAnalysisSettings is not AnalysisSettings)
            {
                settingsService.SetSetting(Setting.AnalysisSettings, SettingsHelper.GetDefaultAnalysisSettings());
            }

            var interpretationSettings = settingsService.GetSetting(Setting.InterpretationSettings);

            if (interpretationSettings is not InterpretationSettings)
            {
                settingsService.SetSetting(Setting.InterpretationSettings, SettingsHelper.GetDefaultInterpretationSettings());
            }
            
            var productSettings = settingsService.GetSetting(Setting.ProductSettings);

            if (productSettings is not ProductSettings)
            {
                settingsService.SetSetting(Setting.ProductSettings, SettingsHelper.GetDefaultProductSettings());
            }
        }

        private void ApplyUserPreferences(IMvxIoCProvider iocProvider)
        {
            // Applies the stored accent color, UI culture and optional REST client; it relies on
            // the settings written by RegisterSettings.
            var settingsService = iocProvider.Resolve<ISettingsService>();
            var layoutSettings = SettingsHelper.LoadApplicationSetting<LayoutSettings>();
            var uiService = iocProvider.Resolve<IUIService>();
            uiService.ChangeUIColor(layoutSettings.AccentColorCode);

            // The Language setting is read as text and turned into a CultureInfo for the UI
            // culture.
            var cultureName = settingsService.GetSetting(Setting.Language).ToString();
            iocProvider.Resolve<ICultureService>().ChangeUICulture(new CultureInfo(cultureName));

            var useRestApi = settingsService.GetSetting(Setting.IsRestApiConfigured);

            // A REST client is registered only when the flag is a true bool and the stored
            // configuration is a RestApiConfiguration; otherwise ISCSRestClient stays
            // unregistered.
            if (useRestApi is bool && (bool)useRestApi)
            {
                var restApiConfiguration = settingsService.GetSetting(Setting.RestApiConfiguration) as RestApiConfiguration;

                if (restApiConfiguration != null)
                {
                    iocProvider.RegisterSingleton<ISCSRestClient>(new CALLARELRestClient(restApiConfiguration));
                }
            }
        }

        private void SetFFmpegDirectory()
        {
            // Sets the static FFmpeg folder used by Unosquare.FFME.
            Unosquare.FFME.Library.FFmpegDirectory = Constants.FFMPEG_DIRECTORY;
        }

        /// <summary>
        /// Returns false when startup should stop. On a migration result the checked database file is
        /// copied over its previous backup, then the required version is stamped.
        /// </summary>
        private bool CheckDBVersion(DataModel.Repositories.IMetadataRepository metadataRepository,string dbModelVersion, string databaseFile, string backupFile)
        {
            var currentDBversion = metadataRepository.GetDataVersion();

            // An empty or missing stored version returns false before any comparison.
            if (string.IsNullOrEmpty(currentDBversion))
            {
                messageBoxService.ShowOkMessageBox("Fatal exception: Db data version not found, cannot proceed");
                return false;
            }

            var result = GetDataVersionComparison(currentDBversion, dbModelVersion);

            // Matching versions reach the default case and return true with no backup and no new
            // stamp.
            switch (result)
            {
                case DataVersionComparison.INVALID_DB_VERSION:
                    messageBoxService.ShowOkMessageBox($"The application have an invalid data version ({currentDBversion}) which cannot be used in this version (Required:{dbModelVersion}).");
                    return false;
                case DataVersionComparison.INCOMPATIBLE_DB_MIGRATION:
                    // The copy replaces any earlier backup and is taken before the version is
                    // stamped, so the backup holds the file under its old version stamp.
                    File.Copy(databaseFile, backupFile, true);
                    metadataRepository.SaveDatabaseVersion(dbModelVersion);
                    return true;
                case DataVersionComparison.COMPATIBLE_DB_MIGRATION:
                    File.Copy(databaseFile, backupFile, true);
                    metadataRepository.SaveDatabaseVersion(dbModelVersion);
                    return true;
                case DataVersionComparison.USE_LOWER_VERSION:
                    messageBoxService.ShowOkMessageBox("Please contact CALLAREL for possible data issues, this app version does not support this data version");
                    return false;
                default: return true;
            }
        }

        /// <summary>
        /// Compares a stored version with the required one, part by part from the left, and stops
        /// at the first differing numeric part.
        /// </summary>
        private DataVersionComparison GetDataVersionComparison(string dbVersion, string modelVersion)
        {
            // This starting value is returned for an empty version, for padding that stays short,
            // and when no part pair parses as numbers.
            var resultComparison = DataVersionComparison.INVALID_DB_VERSION;

            if (string.IsNullOrEmpty(dbVersion))
            {
                return resultComparison;
            }

            // The number of dot-separated parts decides here. A stored version with more parts
            // returns USE_LOWER_VERSION without its numbers being compared. For example, "1.2.3.1"
            // against "1.2.3" gives USE_LOWER_VERSION.
            if (dbVersion.Split('.').Length != modelVersion.Split('.').Length)
            {
                if (dbVersion.Split('.').Length > modelVersion.Split('.').Length)
                {
                    return DataVersionComparison.USE_LOWER_VERSION;
                }

                // A shorter version is padded with ".0" segments, at most three of them, until it
                // has as many parts. For example, "1.2" against "1.2.3" becomes "1.2.0". If it
                // is still shorter after three, it is invalid.
                for (int x = 0; x < 3; x++)
                {
                    dbVersion += ".0";
                    if (dbVersion.Split('.').Length >= modelVersion.Split('.').Length)
                    {
                        break;
                    }
                }

                if (dbVersion.Split('.').Length < modelVersion.Split('.').Length)
                {
                    return resultComparison;
                }
            }

            var splittedDbVersion = dbVersion.Split('.');
            var splittedModelVersion = modelVersion.Split('.');

            // After padding both arrays have the same length, so indexing the stored parts by the
            // model count stays in range.
            for (int x = 0; x < splittedModelVersion.Length; x++)
            {
                // A pair where either part fails to parse is skipped and keeps the previous
                // result; for example "1.x.3" against "1.2.3" returns VERSIONS_ARE_MATCHING.
                if (int.TryParse(splittedDbVersion[x], out int dbv) && int.TryParse(splittedModelVersion[x], out int mv))
                {
                    if (dbv == mv)
                    {
                        resultComparison = DataVersionComparison.VERSIONS_ARE_MATCHING;
                        continue;
                    }

                    // A lower part at index 2 or later gives INCOMPATIBLE_DB_MIGRATION, so "1.2.3"
                    // against "1.2.4" returns it.
                    if (dbv < mv && x >= 2)
                    {
                        resultComparison = DataVersionComparison.INCOMPATIBLE_DB_MIGRATION;
                        break;
                    }

                    // A lower first or second part gives COMPATIBLE_DB_MIGRATION and ends the
                    // loop, so "1.1.9" against "1.2.0" returns it.
                    if (dbv < mv && x < 2)
                    {
                        resultComparison = DataVersionComparison.COMPATIBLE_DB_MIGRATION;
                        break;
                    }

                    // The first higher part decides regardless of later parts, so "1.3.0" against
                    // "1.2.9" returns USE_LOWER_VERSION.
                    if (dbv > mv)
                    {
                        resultComparison = DataVersionComparison.USE_LOWER_VERSION;
                        break;
                    }
                }
            }

            return resultComparison;
        }

        /// <summary>
        /// CheckDBVersion stops startup on INVALID_DB_VERSION and USE_LOWER_VERSION, and backs up
        /// and stamps on either migration value.
        /// </summary>
        internal enum DataVersionComparison
        {
            INVALID_DB_VERSION = 0,
            VERSIONS_ARE_MATCHING = 1,
            INCOMPATIBLE_DB_MIGRATION = 2,
            COMPATIBLE_DB_MIGRATION = 3,
            USE_LOWER_VERSION = 4,
        }
    }
}
