// Stand-in for the data-sync host's sync event arguments, not the real library.
using System;

namespace Caltevia.Velsatro.DataClient.Shared.Model.SyncState;

public class SyncStateNotification
{
    public caltevia.velsatro.DataClient.Common.Contracts.Enums.SyncState SyncState { get; set; }
}

public class SyncFailedEventArgs : EventArgs
{
    public Exception Error { get; set; }
}

public class SyncProgressEventArgs : EventArgs
{
    public string SyncPhase { get; set; }
    public string SubPhaseName { get; set; }
    public double SyncPhaseProgress { get; set; }
    public string SubPhaseType { get; set; }
    public string ProgressDetailValue { get; set; }
    public double ElementsInPhaseProgress { get; set; }
}
