// Stand-in for the data-sync host's sync contracts, not the real library.
using System.Threading.Tasks;

namespace Caltevia.Velsatro.DataClient.Service.Contracts.Sync;

public enum SyncStartSource
{
    Manual
}

public interface ISyncService
{
    Task StartSync(SyncStartSource source);
}

public interface IThumbnailSync
{
    Task SyncAllMissingThumbnails(ISyncPhaseProgressReporter progressReporter);
}

public interface ISyncPhaseProgressReporter
{
    void ReportProgress(double elementsInPhaseProgress, string progressDetailValue);
}
