// Stand-in for the data-sync host's REST client contracts, not the real library.
using System.Collections.Generic;
using System.Threading.Tasks;
using Caltevia.Velsatro.DataClient.Shared.Model;
using Caltevia.Velsatro.DataClient.Shared.Model.Library;
using Caltevia.Velsatro.DataClient.Shared.Model.Principal;

namespace caltevia.velsatro.DataClient.AccessContracts.Rest;

public interface ISettingsRestClient
{
    Task<IEnumerable<Setting>> GetAllSettings();
}

public interface IUserRestClient
{
    Task<List<User>> GetAllUsersAsync();
    Task<List<MyUser>> GetMyUserAsync();
}

public interface IFeatureRestClient
{
    Task<IEnumerable<FeatureTreeElement>> GetAllFeatures(int? version, FeatureFilterOptions filterOptions);
}

public interface IFolderRestClient
{
    Task<IEnumerable<Folder>> GetAllFolders();
}

public interface IThumbnailsRestClient
{
    Task<byte[]> GetThumbnail(string elementId);
}
