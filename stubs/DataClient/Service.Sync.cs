// Stand-in for the data-sync host's sync, not the real library: it fetches every resource of the
// stand-in server in six phases and stores it in the active sync directory.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Threading.Tasks;
using caltevia.Common.Core.Helper;
using caltevia.Common.Core.Logging;
using caltevia.velsatro.DataClient.AccessContracts.Rest;
using caltevia.velsatro.DataClient.Common.Contracts.Enums;
using caltevia.Velsatro.DataClient.Manifest;
using caltevia.Velsatro.DataClient.Manifest.WriteRequests.Retriever.FeatureTreeMapping;
using caltevia.Velsatro.DataClient.Manifest.WriteRequests.WriteStrategies.Contracts;
using Caltevia.Velsatro.DataClient.AccessContracts;
using Caltevia.Velsatro.DataClient.AccessContracts.Caches;
using Caltevia.Velsatro.DataClient.AccessContracts.LocalRepositories;
using Caltevia.Velsatro.DataClient.RESTAccess.SyncQueuing;
using Caltevia.Velsatro.DataClient.Service.Contracts.Sync;
using Caltevia.Velsatro.DataClient.Shared.Contract;
using Caltevia.Velsatro.DataClient.Shared.Enums;
using Caltevia.Velsatro.DataClient.Shared.Enums.Library;
using Caltevia.Velsatro.DataClient.Shared.Model;
using Caltevia.Velsatro.DataClient.Shared.Model.Principal;
using Caltevia.Velsatro.DataClient.Shared.Model.SyncState;
using Caltevia.Velsatro.DataClient.Shared.SyncState;
using Newtonsoft.Json;

namespace Caltevia.Velsatro.DataClient.Service.Sync;

/// <summary>
/// Downloads the thumbnail of each stored element that the cache lacks to &lt;sync directory&gt;/Thumbnails.
/// </summary>
public class CoreThumbnailSync : IThumbnailSync
{
    private readonly IThumbnailsRestClient _thumbnailsRestClient;
    private readonly IThumbnailsCache _thumbnailsCache;
    private readonly Func<DbFileProviderType, IElementLocalRepository> _createElementLocalRepository;
    private readonly IServiceConfiguration _serviceConfiguration;
    private bool _localThumbnailInformationCollected;

    public CoreThumbnailSync(IThumbnailsRestClient thumbnailsRestClient, IThumbnailsCache thumbnailsCache, Func<DbFileProviderType, IElementLocalRepository> createElementLocalRepository,
        ILogWrapper logWrapper, IFileSystem fileSystem, IServiceConfiguration serviceConfiguration, IAlwaysSyncFolderProvider alwaysSyncFolderProvider,
        Func<DbFileProviderType, IPresentationElementLocalRepository> createPresentationElementLocalRepository, IFileOperationHandler fileOperationHandler,
        Func<DbFileProviderType, IFolderLocalRepository> createFolderLocalRepository, IStringAnonymizer stringAnonymizer)
    {
        _thumbnailsRestClient = thumbnailsRestClient;
        _thumbnailsCache = thumbnailsCache;
        _createElementLocalRepository = createElementLocalRepository;
        _serviceConfiguration = serviceConfiguration;
    }

    private string ThumbnailDirectory => Path.Combine(_serviceConfiguration.ActiveServerSyncDirectory, "Thumbnails");

    public virtual async Task SyncAllMissingThumbnails(ISyncPhaseProgressReporter progressReporter)
    {
        CollectLocalThumbnailInformationIfNeeded();
        var missingIds = _createElementLocalRepository(DbFileProviderType.LiteDb).GetAll()
            .Select(e => e.Id).Distinct().Where(id => !_thumbnailsCache.Contains(id)).ToList();
        Directory.CreateDirectory(ThumbnailDirectory);
        for (var i = 0; i < missingIds.Count; i++)
        {
            var thumbnail = await _thumbnailsRestClient.GetThumbnail(missingIds[i]);
            await File.WriteAllBytesAsync(Path.Combine(ThumbnailDirectory, missingIds[i] + ".png"), thumbnail);
            _thumbnailsCache.Add(missingIds[i]);
            progressReporter.ReportProgress((i + 1.0) / missingIds.Count, missingIds[i]);
        }
    }

    /// <summary>
    /// Fills the cache once from the thumbnails already on disk.
    /// </summary>
    protected void CollectLocalThumbnailInformationIfNeeded()
    {
        if (_localThumbnailInformationCollected || !Directory.Exists(ThumbnailDirectory))
        {
            return;
        }

        foreach (var file in Directory.GetFiles(ThumbnailDirectory, "*.png"))
        {
            _thumbnailsCache.Add(Path.GetFileNameWithoutExtension(file));
        }

        _localThumbnailInformationCollected = true;
    }
}

public class SyncService : ISyncService, ISyncPhaseProgressReporter
{
    private const int PHASE_COUNT = 6;
    private readonly IRaiseSyncStateEvents _syncStateEvents;
    private readonly ITicketHandler _ticketHandler;
    private readonly IServiceConfiguration _serviceConfiguration;
    private readonly IRestClientAccessor _restClientAccessor;
    private readonly ISettingsRestClient _settingsRestClient;
    private readonly IUserRestClient _userRestClient;
    private readonly IFeatureRestClient _featureRestClient;
    private readonly IFolderRestClient _folderRestClient;
    private readonly IThumbnailSync _thumbnailSync;
    private readonly ISettingsLocalRepository _settingsLocalRepository;
    private readonly IFolderLocalRepository _folderLocalRepository;
    private readonly IPresentationElementLocalRepository _presentationElementLocalRepository;
    private readonly IFeatureTreeMappingCreator _featureTreeMappingCreator;
    private readonly IEnumerable<IFeatureTreeMappingWriteStrategy> _featureTreeMappingWriteStrategies;
    private readonly IManifestPathProvider _manifestPathProvider;
    private SyncProgressEventArgs _currentPhase;

    public SyncService(IRaiseSyncStateEvents syncStateEvents, ITicketHandler ticketHandler, IServiceConfiguration serviceConfiguration,
        IRestClientAccessor restClientAccessor, ISettingsRestClient settingsRestClient, IUserRestClient userRestClient,
        IFeatureRestClient featureRestClient, IFolderRestClient folderRestClient, IThumbnailSync thumbnailSync,
        ISettingsLocalRepository settingsLocalRepository, IFolderLocalRepository folderLocalRepository,
        IPresentationElementLocalRepository presentationElementLocalRepository, IFeatureTreeMappingCreator featureTreeMappingCreator,
        IEnumerable<IFeatureTreeMappingWriteStrategy> featureTreeMappingWriteStrategies, IManifestPathProvider manifestPathProvider)
    {
        _syncStateEvents = syncStateEvents;
        _ticketHandler = ticketHandler;
        _serviceConfiguration = serviceConfiguration;
        _restClientAccessor = restClientAccessor;
        _settingsRestClient = settingsRestClient;
        _userRestClient = userRestClient;
        _featureRestClient = featureRestClient;
        _folderRestClient = folderRestClient;
        _thumbnailSync = thumbnailSync;
        _settingsLocalRepository = settingsLocalRepository;
        _folderLocalRepository = folderLocalRepository;
        _presentationElementLocalRepository = presentationElementLocalRepository;
        _featureTreeMappingCreator = featureTreeMappingCreator;
        _featureTreeMappingWriteStrategies = featureTreeMappingWriteStrategies;
        _manifestPathProvider = manifestPathProvider;
    }

    /// <summary>
    /// A failure is raised as SyncFailed and state Error, not rethrown.
    /// </summary>
    public async Task StartSync(SyncStartSource source)
    {
        await _ticketHandler.RequestTicket(TicketCategory.Sync);
        try
        {
            _syncStateEvents.RaiseSyncStarted();
            _syncStateEvents.RaiseSyncStateChanged(SyncState.Syncing);

            StartPhase("Settings", 1);
            var settings = (await _settingsRestClient.GetAllSettings()).ToList();
            _settingsLocalRepository.SaveAll(settings);

            StartPhase("Users", 2);
            new JsonFileRepository<User>(_serviceConfiguration).SaveAll(await _userRestClient.GetAllUsersAsync());
            var myUser = await _userRestClient.GetMyUserAsync();
            new JsonFileRepository<MyUser>(_serviceConfiguration).SaveAll(myUser);

            StartPhase("Features", 3);
            var features = (await _featureRestClient.GetAllFeatures(null, new FeatureFilterOptions { IncludeDisabled = true })).ToList();
            new JsonFileRepository<FeatureTreeElement>(_serviceConfiguration).SaveAll(features);

            StartPhase("Folders", 4);
            var folders = (await _folderRestClient.GetAllFolders()).ToList();
            foreach (var presentation in folders.Where(f => f.SyncBinaryData != SyncBinaryDataMode.None).SelectMany(f => f.Presentations))
            {
                presentation.FilePath = Path.Combine("Files", presentation.Id + ".pptx");
                var file = Path.Combine(_serviceConfiguration.ActiveServerSyncDirectory, presentation.FilePath);
                if (!File.Exists(file))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(file));
                    await File.WriteAllBytesAsync(file, await _restClientAccessor.GetBytes($"files/{presentation.Id}.pptx"));
                }
            }

            _folderLocalRepository.SaveAll(folders);
            _presentationElementLocalRepository.SaveAll(folders.SelectMany(f => f.Presentations));

            StartPhase("Thumbnails", 5);
            await _thumbnailSync.SyncAllMissingThumbnails(this);

            StartPhase("Manifests", 6);
            await WriteManifests(settings, myUser, features);

            _syncStateEvents.RaiseSyncStateChanged(SyncState.Synced);
            _syncStateEvents.RaiseSyncFinished();
        }
        catch (Exception ex)
        {
            _syncStateEvents.RaiseSyncFailed(ex);
            _syncStateEvents.RaiseSyncStateChanged(SyncState.Error);
        }
        finally
        {
            await _ticketHandler.ReleaseTicket();
        }
    }

    public void ReportProgress(double elementsInPhaseProgress, string progressDetailValue)
    {
        _currentPhase.ElementsInPhaseProgress = elementsInPhaseProgress;
        _currentPhase.ProgressDetailValue = progressDetailValue;
        _syncStateEvents.RaiseSyncProgress(_currentPhase);
    }

    private void StartPhase(string phase, int number)
    {
        _currentPhase = new SyncProgressEventArgs { SyncPhase = phase, SyncPhaseProgress = (double)number / PHASE_COUNT, SubPhaseType = "Started" };
        _syncStateEvents.RaiseSyncProgress(_currentPhase);
    }

    private async Task WriteManifests(List<Setting> settings, List<MyUser> myUser, List<FeatureTreeElement> features)
    {
        var manifestDirectory = ManifestAliasExpander.ExpandAliasVariables(ManifestAliasExpander.VelsatroManifestDataAlias);
        Directory.CreateDirectory(manifestDirectory);
        await File.WriteAllTextAsync(Path.Combine(manifestDirectory, "settings.json"), JsonConvert.SerializeObject(settings, Formatting.Indented));
        await File.WriteAllTextAsync(Path.Combine(manifestDirectory, "user.json"), JsonConvert.SerializeObject(myUser, Formatting.Indented));
        await _featureTreeMappingWriteStrategies.First().WriteFeatureTreeMapping(Path.Combine(manifestDirectory, "featureTreeMapping.json"),
            _featureTreeMappingCreator.CreateFeatureTreeMappingFrom(features.Where(f => f.IsEnabled)));

        foreach (var directory in _manifestPathProvider.GetPossibleManifestDirectories().Where(Directory.Exists))
        {
            foreach (var file in Directory.GetFiles(directory))
            {
                File.Copy(file, Path.Combine(manifestDirectory, Path.GetFileName(file)), true);
            }
        }
    }
}
