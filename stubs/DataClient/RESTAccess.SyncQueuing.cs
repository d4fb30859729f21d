// Stand-in for the data-sync host's ticket queue, not the real library.
using System.Threading;
using System.Threading.Tasks;
using caltevia.velsatro.DataClient.Common.Contracts.Enums;

namespace Caltevia.Velsatro.DataClient.RESTAccess.SyncQueuing;

public interface ITicketHandler
{
    Task RequestTicket(TicketCategory category);
    Task ReleaseTicket();
}

/// <summary>
/// One ticket at a time, whatever its category.
/// </summary>
public class TicketHandler : ITicketHandler
{
    private readonly SemaphoreSlim _ticket = new(1, 1);

    public Task RequestTicket(TicketCategory category) => _ticket.WaitAsync();

    public Task ReleaseTicket()
    {
        _ticket.Release();
        return Task.CompletedTask;
    }
}
