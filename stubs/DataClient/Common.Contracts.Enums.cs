// Stand-in for the data-sync host's enums, not the real library.
namespace caltevia.velsatro.DataClient.Common.Contracts.Enums;

public enum TicketCategory
{
    Sync,
    Manifest
}

public enum SyncState
{
    None,
    Synced,
    Syncing,
    Queued,
    Outdated,
    Paused,
    Error
}
