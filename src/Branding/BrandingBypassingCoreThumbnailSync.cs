/*
 * Replaces the base class's bulk thumbnail download with a no-op that logs a skip message and
 * still collects local thumbnail information. Every constructor dependency is passed straight to
 * CoreThumbnailSync, so all other thumbnail behaviour stays inherited.
 */
using caltevia.Common.Core.Helper;
using caltevia.Common.Core.Logging;
using Caltevia.Velsatro.DataClient.AccessContracts.Caches;
using Caltevia.Velsatro.DataClient.AccessContracts.LocalRepositories;
using caltevia.velsatro.DataClient.AccessContracts.Rest;
using Caltevia.Velsatro.DataClient.Service.Contracts.Sync;
using Caltevia.Velsatro.DataClient.Service.Sync;
using Caltevia.Velsatro.DataClient.Shared.Contract;
using Caltevia.Velsatro.DataClient.Shared.Enums;
using System.IO.Abstractions;
using System.Threading.Tasks;

namespace caltevia.velsatro.DataClient.CommandLine.Branding;

internal class BrandingBypassingCoreThumbnailSync : CoreThumbnailSync, IThumbnailSync
{
    /// <summary>
    /// Same logger instance that is also passed to the base constructor; kept here so the override
    /// can log its skip message.
    /// </summary>
    private readonly ILogWrapper _logWrapper;

    public BrandingBypassingCoreThumbnailSync(IThumbnailsRestClient thumbnailsRestClient, IThumbnailsCache thumbnailsCache, System.Func<DbFileProviderType, IElementLocalRepository> createElementLocalRepository,
        ILogWrapper logWrapper, IFileSystem fileSystem, IServiceConfiguration serviceConfiguration, IAlwaysSyncFolderProvider alwaysSyncFolderProvider,
        System.Func<DbFileProviderType, IPresentationElementLocalRepository> createPresentationElementLocalRepository, IFileOperationHandler fileOperationHandler,
        System.Func<DbFileProviderType, IFolderLocalRepository> createFolderLocalRepository, IStringAnonymizer stringAnonymizer)
        : base(thumbnailsRestClient, thumbnailsCache, createElementLocalRepository, logWrapper, fileSystem, serviceConfiguration, alwaysSyncFolderProvider, createPresentationElementLocalRepository, fileOperationHandler, createFolderLocalRepository, stringAnonymizer)
    {
        _logWrapper = logWrapper;
    }

    /// <summary>
    /// Runs synchronously and returns an already-completed task. progressReporter is ignored, so
    /// callers see no progress for this phase.
    /// </summary>
    public override Task SyncAllMissingThumbnails(ISyncPhaseProgressReporter progressReporter)
    {
        _logWrapper.Info("Skipping thumbnail sync (not required / synced on demand in syncless package mode).");
        // Still called on the skip path so that the inherited helper can gather local thumbnail
        // information, even though nothing is downloaded.
        CollectLocalThumbnailInformationIfNeeded();
        return Task.CompletedTask;
    }
}
