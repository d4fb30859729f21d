// Stand-in for the data-sync host's sync events, not the real library.
using System;
using Caltevia.Velsatro.DataClient.Shared.Model.SyncState;
using State = caltevia.velsatro.DataClient.Common.Contracts.Enums.SyncState;

namespace Caltevia.Velsatro.DataClient.Shared.SyncState;

public interface IRegisterSyncStateEvents
{
    event EventHandler<SyncStateNotification> SyncStateChanged;
}

public interface IRegisterSyncProgressEvents
{
    event EventHandler SyncStarted;
    event EventHandler SyncFinished;
    event EventHandler<SyncFailedEventArgs> SyncFailed;
    event EventHandler<SyncProgressEventArgs> SyncProgress;
}

public interface IRaiseSyncStateEvents
{
    void RaiseSyncStateChanged(State syncState);
    void RaiseSyncStarted();
    void RaiseSyncFinished();
    void RaiseSyncFailed(Exception error);
    void RaiseSyncProgress(SyncProgressEventArgs progress);
}

public class SyncStateEvents : IRegisterSyncStateEvents, IRegisterSyncProgressEvents, IRaiseSyncStateEvents
{
    public event EventHandler<SyncStateNotification> SyncStateChanged;
    public event EventHandler SyncStarted;
    public event EventHandler SyncFinished;
    public event EventHandler<SyncFailedEventArgs> SyncFailed;
    public event EventHandler<SyncProgressEventArgs> SyncProgress;

    public void RaiseSyncStateChanged(State syncState) =>
        SyncStateChanged?.Invoke(this, new SyncStateNotification { SyncState = syncState });

    public void RaiseSyncStarted() => SyncStarted?.Invoke(this, EventArgs.Empty);

    public void RaiseSyncFinished() => SyncFinished?.Invoke(this, EventArgs.Empty);

    public void RaiseSyncFailed(Exception error) => SyncFailed?.Invoke(this, new SyncFailedEventArgs { Error = error });

    public void RaiseSyncProgress(SyncProgressEventArgs progress) => SyncProgress?.Invoke(this, progress);
}
