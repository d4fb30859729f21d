// Stand-in for the data-sync host's enums, not the real library.
namespace Caltevia.Velsatro.DataClient.Shared.Enums;

public enum DbFileProviderType
{
    LiteDb
}
