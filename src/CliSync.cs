/*
 * Runs the sync engine from the command line with no UI, using one shared Loader for every entry
 * point. Each entry point initializes the loader, may empty the sync folders, then runs a manual
 * sync or a one-off job and returns a path. Initialize builds the container through
 * GetAdditionalPopulateContainerAction, which swaps in redirecting, transient or branding services
 * based on the static Options and the chosen SyncMode. SetLogger must be called before any run,
 * because every path logs through Logger. Error states raised during a sync are collected in a
 * local flag and turned into a GracefulCommandlineException once the sync returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Autofac;
using caltevia.Velsatro.DataClient.Manifest;
using caltevia.Common.Core.Logging;
using caltevia.velsatro.DataClient.AccessContracts.Rest;
using caltevia.velsatro.DataClient.AccessContracts.Service;
using caltevia.velsatro.DataClient.CommandLine.Branding;
using caltevia.velsatro.DataClient.CommandLine.Helpers;
using caltevia.velsatro.DataClient.CommandLine.PresentationExport;
using caltevia.velsatro.DataClient.CommandLine.Redirectors;
using caltevia.velsatro.DataClient.CommandLine.TransientStores;
using caltevia.velsatro.DataClient.Common.Contracts;
using caltevia.velsatro.DataClient.Common.Contracts.Enums;
using caltevia.velsatro.DataClient.Common.Contracts.ServerConfiguration;
using caltevia.Velsatro.DataClient.Manifest.WriteRequests.Retriever.FeatureTreeMapping;
using caltevia.Velsatro.DataClient.Manifest.WriteRequests.WriteStrategies.Contracts;
using Caltevia.Velsatro.DataClient.RESTAccess.SyncQueuing;
using Caltevia.Velsatro.DataClient.RESTAccess.Token;
using Caltevia.Velsatro.DataClient.Service.Contracts.Sync;
using Caltevia.Velsatro.DataClient.Shared.Contract;
using Caltevia.Velsatro.DataClient.Shared.Model;
using Caltevia.Velsatro.DataClient.Shared.Model.SyncState;
using Caltevia.Velsatro.DataClient.Shared.SyncState;
using Caltevia.Velsatro.DataClient.Sync;
using NLog.Conditions;
using NLog.Filters;
using System.IO;
using System.IO.Abstractions;

namespace caltevia.velsatro.DataClient.CommandLine
{
    internal static class CliSync
    {
        /// <summary>
        /// Selects which container overrides Initialize applies: Default loads plugins and keeps
        /// the stock clients, while Branding and Syncless register the branding mutator REST
        /// clients and the transient token services.
        /// </summary>
        private enum SyncMode
        {
            Default = 0,
            Branding = 1,
            Syncless = 2
        }

        /// <summary>
        /// Assigned only through SetLogger and null until then, so calling any run method first
        /// fails at its first log call.
        /// </summary>
        internal static ILogWrapper Logger { get; private set; }

        /// <summary>
        /// One loader shared by all entry points and created once in the static constructor; its
        /// ComponentContainer is used only after Initialize has run.
        /// </summary>
        private static readonly Loader _loader;

        /// <summary>
        /// Read by Initialize, the container action and the NLog filter at the moment they run, so
        /// callers must fill it in before starting a run.
        /// </summary>
        internal static CliSyncOptions Options { get; }

        private const string CONSOLE_LOG_RULE_NAME = "console";

        static CliSync()
        {
            Options = new CliSyncOptions();
            _loader = new Loader();
        }

        internal static void SetLogger(ILogWrapper logWrapper)
        {
            Logger = logWrapper;
        }

        internal static Task<string> RunBrandingSync()
        {
            return RunPackageCreationSync(SyncMode.Branding);
        }

        internal static Task<string> RunSynclessPackageSync()
        {
            return RunPackageCreationSync(SyncMode.Syncless);
        }

        /// <summary>
        /// Runs a full sync into emptied folders and returns where the output landed. Branding
        /// returns the active server sync directory. Syncless returns the expanded manifest data
        /// alias, which points at the temp folder created below, after the data sync folder has
        /// been purged again.
        /// </summary>
        private static async Task<string> RunPackageCreationSync(SyncMode mode)
        {
            var modeName = mode.ToString();

            Logger.Info("Initializing sync for {0} package generation...", modeName.ToLowerInvariant());

            SetUpBrandingPackageGenerationNlogFilters();

            // The container action uses EndpointName only when EndpointUrl is set, so this names
            // the transient endpoint "Branding" or "Syncless".
            Options.EndpointName = modeName;

            // The manifest data path override happens before Initialize, so the loader and every
            // later alias expansion resolve to the new temp folder.
            if (mode == SyncMode.Syncless)
            {
                var tempManifestDataPath = CreateTempManifestDataPath();
                ManifestAliasExpander.OverrideManifestDataPath(tempManifestDataPath);
            }

            await Initialize(mode);

            // Captured by the handler below: any state that IsSyncStateError rejects during
            // RunSync sets it, and it is read only after the awaited sync returns.
            var errorOccurred = false;
            _loader.ComponentContainer.Resolve<IRegisterSyncStateEvents>()
                .SyncStateChanged += (sender, notification) =>
            {
                if (IsSyncStateError(notification.SyncState))
                {
                    errorOccurred = true;
                }
            };

            // Runs after Initialize because the data path comes from the resolved service
            // configuration; both the data and the manifest folders start empty.
            await PurgeSyncDirectories(purgeData: true, purgeManifests: true);

            Logger.Info("--- RUNNING FULL SYNC FOR {0} PACKAGE ---", modeName.ToUpperInvariant());

            await RunSync();

            if (errorOccurred)
            {
                Logger.Error("An error occurred during {0} sync.", modeName.ToLowerInvariant());

                throw new GracefulCommandlineException();
            }

            Logger.Info("--- FULL SYNC COMPLETED SUCCESSFULLY ---");

            Logger.Info("Stopping sync...");

            await Shutdown();

            switch (mode)
            {
                case SyncMode.Branding:
                    return _loader.ComponentContainer.Resolve<IServiceConfiguration>().ActiveServerSyncDirectory;
                case SyncMode.Syncless:
                    {
                        // Only the data sync folder is cleared here; the manifests stay, because
                        // the returned path points at them.
                        await PurgeSyncDirectories(purgeData: true, purgeManifests: false);
                        return ManifestAliasExpander.ExpandAliasVariables(ManifestAliasExpander.VelsatroManifestDataAlias);
                    }
                default:
                    // The two public callers pass only Branding or Syncless, so this branch is not
                    // reached from them.
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Follows the package runs but purges nothing, so the sync builds on what is already on
        /// disk. After shutdown it exports the sync directory to fullOutputPath and returns the
        /// sync directory, not the output path.
        /// </summary>
        internal static async Task<string> RunPresentationExport(string fullOutputPath)
        {
            Logger.Info("Initializing sync for presentation export ...");

            SetUpBrandingPackageGenerationNlogFilters();

            await Initialize(SyncMode.Default);

            var errorOccurred = false;
            // Same error capture as in RunPackageCreationSync.
            _loader.ComponentContainer.Resolve<IRegisterSyncStateEvents>()
                .SyncStateChanged += (sender, notification) =>
                {
                    if (IsSyncStateError(notification.SyncState))
                    {
                        errorOccurred = true;
                    }
                };

            Logger.Info("--- RUNNING INCREMENTAL SYNC FOR PRESENTATION EXPORT ---");

            await RunSync();

            if (errorOccurred)
            {
                Logger.Error("An error occurred during presentation export sync.");

                throw new GracefulCommandlineException();
            }

            Logger.Info("--- FULL SYNC COMPLETED SUCCESSFULLY ---");

            Logger.Info("Stopping sync...");

            await Shutdown();

            var syncDirectory = _loader.ComponentContainer.Resolve<IServiceConfiguration>().ActiveServerSyncDirectory;

            var exporter = _loader.ComponentContainer.Resolve<PresentationExporter>();
            await exporter.Export(syncDirectory, fullOutputPath);

            return syncDirectory;
        }

        /// <summary>
        /// Holds a Manifest ticket for the whole read; the finally block releases it even when the
        /// ticket request or the read throws.
        /// </summary>
        internal static async Task<IEnumerable<Setting>> GetAllSettings(SettingsSource source)
        {
            await Initialize(SyncMode.Default);

            var ticketHandler = _loader.ComponentContainer.Resolve<ITicketHandler>();

            try
            {
                await ticketHandler.RequestTicket(TicketCategory.Manifest);

                var settingsReader = new SettingsReader(Options, _loader);
                return await settingsReader.GetAllSettings(source);
            }
            finally
            {
                await ticketHandler.ReleaseTicket();
            }
        }

        /// <summary>
        /// Writes the mapping for treeVersion, with disabled features excluded, to
        /// featureTreeMapping.json in outputPath. It uses the write strategy whose FormatVersion
        /// equals formatVersion and returns the file path, or null when no strategy matches.
        /// </summary>
        internal static async Task<string> RunFeatureTreeMappingExport(string outputPath, int treeVersion, int formatVersion)
        {
            await Initialize(SyncMode.Default);

            var fileSystem = _loader.ComponentContainer.Resolve<IFileSystem>();
            var onlineFeatureService = _loader.ComponentContainer.Resolve<IOnlineFeatureService>();
            var ticketHandler = _loader.ComponentContainer.Resolve<ITicketHandler>();
            var featureTreeMappingCreator = _loader.ComponentContainer.Resolve<IFeatureTreeMappingCreator>();

            var writeStrategies = _loader.ComponentContainer.Resolve<IEnumerable<IFeatureTreeMappingWriteStrategy>>();
            // FirstOrDefault picks the first matching strategy. Example: if only versions 1 and 2
            // are registered, formatVersion 3 gives null, and the method logs and returns before
            // any ticket is requested.
            var writeStrategy = writeStrategies.FirstOrDefault(x => x.FormatVersion.Equals(formatVersion));

            if (writeStrategy is null)
            {
                Logger.Error("Could not write feature tree mapping! Output format version is not supported.");
                return null;
            }

            try
            {
                await ticketHandler.RequestTicket(TicketCategory.Manifest);

                var allFeatures = await onlineFeatureService.GetAllFeatures(treeVersion, new FeatureFilterOptions { IncludeDisabled = false });
                var outputFile = fileSystem.Path.Combine(outputPath, "featureTreeMapping.json");
                var featureTreeMapping = featureTreeMappingCreator.CreateFeatureTreeMappingFrom(allFeatures);
                await writeStrategy.WriteFeatureTreeMapping(outputFile, featureTreeMapping);

                // Shutdown sits inside the try, so the ticket is released only after the loader
                // has shut down.
                await Shutdown();

                return outputFile;
            }
            finally
            {
                await ticketHandler.ReleaseTicket();
            }
        }

        /// <summary>
        /// The six listed states count as healthy; every other SyncState value counts as an error.
        /// </summary>
        private static bool IsSyncStateError(SyncState state)
        {
            switch (state)
            {
                case SyncState.None:
                case SyncState.Synced:
                case SyncState.Syncing:
                case SyncState.Queued:
                case SyncState.Outdated:
                case SyncState.Paused:
                    return false;
                default:
                    return true;
            }
        }
        
        /// <summary>
        /// The order is fixed: PreInitialize, the single-instance lock, loader Initialize, progress
        /// handlers, then Start. The handlers are attached between Initialize and Start, once the
        /// container exists.
        /// </summary>
        private static async Task Initialize(SyncMode mode)
        {
            _loader.PreInitialize();

            // The lock is requested only when multiple instances are not allowed; if it cannot be
            // taken, the run stops with a graceful exception before the container is built.
            if (!Options.AllowMultipleInstances && !await _loader.AcquireSingleInstanceLock())
            {
                Logger.Error("Another instance of the velsatro sync is already running.");

                throw new GracefulCommandlineException();
            }

            // Headless profile: no UI, migrations, scheduler, uploads or local data service, and
            // asynchronous startup tasks are awaited. Plugins load only in Default mode.
            var startupOptions = new LoaderStartupOptions
            {
                UseUi = false,
                UseMigrations = false,
                UseInteractiveStartupErrors = false,
                UseLocalDataService = false,
                UseScheduler = false,
                UseUploads = false,
                WaitForAsynchronousStartupTasks = true,
                AdditionalPopulateContainerAction = GetAdditionalPopulateContainerAction(mode),
                IgnoreMissingConfigFile = true,
                SkipInitialManifestProcessing = true,
                InitializePlugins = mode == SyncMode.Default
            };

            await _loader.Initialize(startupOptions);

            var registerProgress = _loader.ComponentContainer.Resolve<IRegisterSyncProgressEvents>();
            registerProgress.SyncStarted += (sender, args) => Logger.Info("[SYNC PROGRESS] Sync started.");
            registerProgress.SyncFinished += (sender, args) => Logger.Info("[SYNC PROGRESS] Sync finished.");
            registerProgress.SyncFailed += (sender, args) => Logger.Error(args.Error, "[SYNC PROGRESS] Sync failed.");
            // A blank sub-phase name or detail value drops its ": " part, and both ratios use the
            // P format; for example, 0.5 prints as 50.00 % under the invariant culture.
            registerProgress.SyncProgress += (sender, args) => Logger.Info($"[SYNC PROGRESS] {args.SyncPhase}{(!string.IsNullOrWhiteSpace(args.SubPhaseName) ? ": " + args.SubPhaseName : string.Empty)} ({args.SyncPhaseProgress:P}) - {args.SubPhaseType}{(!string.IsNullOrWhiteSpace(args.ProgressDetailValue) ? ": " + args.ProgressDetailValue : string.Empty)} ({args.ElementsInPhaseProgress:P})");

            await _loader.Start(startupOptions);
        }

        private static async Task RunSync()
        {
            // Uses the Manual start source; callers read their error flags only after this task
            // completes.
            await _loader.ComponentContainer.Resolve<ISyncService>().StartSync(SyncStartSource.Manual);
        }

        /// <summary>
        /// Builds WorkingDirectory, or the system temp path when that is blank, plus clisyncwork
        /// and a 32-hex-digit GUID, so each call gets a new folder. CreateDirectory also creates
        /// any missing parent folders.
        /// </summary>
        private static string CreateTempManifestDataPath()
        {
            var path = Path.Combine(!string.IsNullOrWhiteSpace(Options.WorkingDirectory) ? Options.WorkingDirectory : Path.GetTempPath(),
                "clisyncwork", Guid.NewGuid().ToString("N"));

            Directory.CreateDirectory(path);

            return path;
        }

        /// <summary>
        /// Works synchronously despite returning a Task; PurgeDirectory skips any path that is
        /// empty or does not exist.
        /// </summary>
        private static Task PurgeSyncDirectories(bool purgeData, bool purgeManifests)
        {
            if(purgeData)
            {
                var dataSyncPath = _loader.ComponentContainer.Resolve<IServiceConfiguration>().ActiveServerSyncDirectory;
                PurgeDirectory(dataSyncPath);
            }

            if (purgeManifests)
            {
                var manifestSyncPath = ManifestAliasExpander.ExpandAliasVariables(ManifestAliasExpander.VelsatroManifestDataAlias);
                PurgeDirectory(manifestSyncPath);
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Deletes every file in the tree first, then each top-level subfolder recursively, and
        /// leaves the root folder itself in place.
        /// </summary>
        private static void PurgeDirectory(string path)
        {
            if (!string.IsNullOrEmpty(path) && Directory.Exists(path))
            {
                Logger.Info("Purging existing data in sync path '{0}'...", path);

                var files = Directory.GetFiles(path, "*.*", SearchOption.AllDirectories);
                foreach (var file in files)
                {
                    File.Delete(file);
                }

                foreach (var directory in Directory.GetDirectories(path))
                {
                    Directory.Delete(directory, true);
                }
            }
        }

        // ReSharper disable once UnusedMember.Local -- utility
        private static async Task PurgeToken()
        {
            Logger.Info("Purging authentication token...");

            await _loader.ComponentContainer.Resolve<ITokenHandler>().DeleteToken();
        }

        /// <summary>
        /// Returns the action the loader runs while populating its container. Each redirect sets a
        /// static property on its replacement type before registering it, so those values are
        /// process-wide. A registration applies only when its option is non-blank or the mode calls
        /// for it.
        /// </summary>
        private static Action<ContainerBuilder> GetAdditionalPopulateContainerAction(SyncMode mode)
        {
            return (builder) =>
            {
                if(!string.IsNullOrWhiteSpace(Options.RedirectedApplicationDataPath))
                {
                    RedirectingApplicationInfo.RedirectedApplicationDataPath = Options.RedirectedApplicationDataPath;

                    builder.RegisterType<RedirectingApplicationInfo>().As<IApplicationInfo>();
                }

                if (!string.IsNullOrWhiteSpace(Options.RedirectedConfigurationFilePath))
                {
                    RedirectingServiceConfiguration.RedirectedConfigurationFilePath =
                        Options.RedirectedConfigurationFilePath;

                    builder.RegisterType<RedirectingServiceConfiguration>().As<IServiceConfiguration>();
                }

                if (!string.IsNullOrWhiteSpace(Options.RedirectedManifestPath))
                {
                    BrandingRedirectingManifestPathProvider.RedirectedManifestPaths = new []
                    {
                        Options.RedirectedManifestPath
                    };

                    // The manifest path provider receives a one-element array holding the
                    // redirected path.
                    builder.RegisterType<BrandingRedirectingManifestPathProvider>().As<IManifestPathProvider>();
                }

                if (!string.IsNullOrWhiteSpace(Options.EndpointUrl))
                {
                    TransientConfigurationManager.ActiveEndpointUrl = Options.EndpointUrl;

                    if (!string.IsNullOrWhiteSpace(Options.EndpointName))
                    {
                        TransientConfigurationManager.ActiveEndpointName = Options.EndpointName;
                    }

                    builder.RegisterType<TransientConfigurationManager>().As<IConfigurationManager>();
                }

                // Transient token services replace the stored-token ones in both package modes or
                // whenever BypassTokenStore is set; the ForeignId service is registered under its
                // key.
                if (Options.BypassTokenStore || mode == SyncMode.Branding || mode == SyncMode.Syncless)
                {
                    builder.RegisterType<TransientWindowsCredentialsManagementTokenService>().As<ITokenService>();
                    builder.RegisterType<TransientForeignIdTokenService>().Keyed<ITokenService>(TokenRequestType.ForeignId);
                }

                if (mode == SyncMode.Branding || mode == SyncMode.Syncless)
                {
                    builder.RegisterType<BrandingSettingsMutatorRestClient>().As<ISettingsRestClient>();
                    builder.RegisterType<BrandingsUserMutatorRestClient>().As<IUserRestClient>();
                    builder.RegisterType<BrandingFeatureMutatorRestClient>().As<IFeatureRestClient>();
                }

                // The folder client override applies to Branding only; Syncless instead replaces
                // the thumbnail sync below.
                if (mode == SyncMode.Branding)
                {
                    builder.RegisterType<BrandingFolderMutatorRestClient>().As<IFolderRestClient>();
                }

                if (mode == SyncMode.Syncless)
                {
                    builder.RegisterType<BrandingBypassingCoreThumbnailSync>().As<IThumbnailSync>();
                }

                // Registered in every mode so that RunPresentationExport can resolve
                // PresentationExporter and its helpers.
                builder.RegisterType<ExportRenameHelper>().AsSelf();
                builder.RegisterType<PresentationFilePreparer>().AsSelf();
                builder.RegisterType<PresentationExporter>().AsSelf();
            };
        }

        /// <summary>
        /// Adds an ignore filter to the NLog rule named "console" and keeps that rule's default
        /// action at Log, so only matching messages are dropped. NLog's FindRuleByName returns null
        /// when no rule has that name, so the configuration must define it.
        /// </summary>
        private static void SetUpBrandingPackageGenerationNlogFilters()
        {
            var rule = NLog.LogManager.Configuration.FindRuleByName(CONSOLE_LOG_RULE_NAME);

            rule.FilterDefaultAction = FilterResult.Log;

            // Hides index-reader and Searcher messages from the searcher provider logger. When
            // EndpointUrl is set, it also hides messages about a missing configuration file and
            // about similarity search.
            rule.Filters.Add(new ConditionBasedFilter
            {
                Action = FilterResult.Ignore,
                Condition = "(starts-with('${logger}','caltevia.velsatro.SearchEngine.Searcher.IndexSearcherProvider') and " +
                            "(contains('${message}', 'index reader') or contains('${message}', 'Searcher')))" +
                            
                            (!string.IsNullOrWhiteSpace(Options.EndpointUrl) ? "or " +
                            "(contains('${message}', 'configuration file could not be found')) or " +
                            "(contains('${message}', 'similarity search'))" : string.Empty)
            });
        }

        /// <summary>
        /// Shuts the loader down synchronously and returns an already completed task.
        /// </summary>
        private static Task Shutdown()
        {
            // Mandatory cleanup

            _loader.Shutdown();

            return Task.CompletedTask;
        }
    }
}
