// Stand-in for the data-sync host's library enums, not the real library.
namespace Caltevia.Velsatro.DataClient.Shared.Enums.Library;

public enum SyncBinaryDataMode
{
    None,
    All
}

public enum SpecialFolderType
{
    None,
    Favorites
}
