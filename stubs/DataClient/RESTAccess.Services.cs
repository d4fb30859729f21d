// Stand-in for the data-sync host's REST clients, not the real library: each reads one JSON
// resource of the stand-in server and filters it here.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AutoMapper;
using caltevia.velsatro.DataClient.AccessContracts.Rest;
using caltevia.velsatro.DataClient.Common.Model;
using Caltevia.Velsatro.DataClient.AccessContracts;
using Caltevia.Velsatro.DataClient.Shared.Contract;
using Caltevia.Velsatro.DataClient.Shared.Contract.Exceptions;
using Caltevia.Velsatro.DataClient.Shared.Enums.Library;
using Caltevia.Velsatro.DataClient.Shared.Model;
using Caltevia.Velsatro.DataClient.Shared.Model.Library;
using Caltevia.Velsatro.DataClient.Shared.Model.Principal;

namespace Caltevia.Velsatro.DataClient.RESTAccess.Services;

public class SettingsRestClient : ISettingsRestClient
{
    private readonly IRestClientAccessor _restClientAccessor;

    public SettingsRestClient(IRestClientAccessor restClientAccessor)
    {
        _restClientAccessor = restClientAccessor;
    }

    public virtual async Task<IEnumerable<Setting>> GetAllSettings() =>
        await _restClientAccessor.GetJson<List<Setting>>("settings.json");
}

public class UserRestClient : IUserRestClient
{
    private readonly IRestClientAccessor _restClientAccessor;

    public UserRestClient(IRestClientAccessor restClientAccessor, IManifestConfigurationProvider manifestConfigurationProvider)
    {
        _restClientAccessor = restClientAccessor;
    }

    public virtual Task<List<User>> GetAllUsersAsync() => _restClientAccessor.GetJson<List<User>>("users.json");

    public virtual Task<List<MyUser>> GetMyUserAsync() => _restClientAccessor.GetJson<List<MyUser>>("myuser.json");

    public virtual async Task<User> GetUserByIdAsync(Guid userId) =>
        (await GetAllUsersAsync()).FirstOrDefault(u => u.Id == userId);

    public virtual async Task<List<User>> GetUserByTimeInterval(DateTime from, DateTime to) =>
        (await GetAllUsersAsync()).Where(u => u.ModifiedAt >= from && u.ModifiedAt <= to).ToList();

    public virtual async Task<IEnumerable<User>> GetUsersByIdsAsync(IEnumerable<Guid> ids) =>
        (await GetAllUsersAsync()).Where(u => ids.Contains(u.Id)).ToList();
}

public class FeatureRestClient : IFeatureRestClient
{
    private readonly IRestClientAccessor _restClientAccessor;

    public FeatureRestClient(IRestClientAccessor restClientAccessor)
    {
        _restClientAccessor = restClientAccessor;
    }

    /// <summary>
    /// Keeps the given tree version (all when null) and drops disabled features unless asked for.
    /// </summary>
    public virtual async Task<IEnumerable<FeatureTreeElement>> GetAllFeatures(int? version, FeatureFilterOptions filterOptions) =>
        (await _restClientAccessor.GetJson<List<FeatureTreeElement>>("features.json"))
        .Where(f => (version == null || f.Version == version) && (f.IsEnabled || filterOptions.IncludeDisabled)).ToList();
}

public class FolderRestClient : IFolderRestClient
{
    private readonly IRestClientAccessor _restClientAccessor;

    public FolderRestClient(IRestClientAccessor restClientAccessor, IExceptionTransformer exceptionTransformer, IMapper mapper)
    {
        _restClientAccessor = restClientAccessor;
    }

    public virtual async Task<IEnumerable<Folder>> GetAllFolders() =>
        await _restClientAccessor.GetJson<List<Folder>>("folders.json");

    public virtual async Task<Folder> GetFolderById(PrefixId folderId) =>
        (await GetAllFolders()).FirstOrDefault(f => f.Id == folderId);

    public virtual Task<IEnumerable<Folder>> GetFolderByProductIds(IEnumerable<string> productIds) =>
        Where(f => f.ProductIds.Intersect(productIds).Any());

    public virtual Task<IEnumerable<Folder>> GetFoldersByIds(IEnumerable<PrefixId> ids) =>
        Where(f => ids.Contains(f.Id));

    public virtual Task<IEnumerable<Folder>> GetFoldersByIds(IEnumerable<PrefixId> ids, IEnumerable<string> productIds) =>
        Where(f => ids.Contains(f.Id) && f.ProductIds.Intersect(productIds).Any());

    /// <summary>
    /// The folders of those ids and every folder below them.
    /// </summary>
    public virtual async Task<IEnumerable<Folder>> GetFoldersByIdsWithChildren(IEnumerable<PrefixId> ids)
    {
        var allFolders = (await GetAllFolders()).ToList();
        var found = allFolders.Where(f => ids.Contains(f.Id)).ToList();
        for (var i = 0; i < found.Count; i++)
        {
            found.AddRange(allFolders.Where(f => f.ParentId == found[i].Id));
        }

        return found;
    }

    public virtual async Task<IEnumerable<Folder>> GetFoldersByIdsWithChildren(IEnumerable<PrefixId> ids, IEnumerable<string> productIds) =>
        (await GetFoldersByIdsWithChildren(ids)).Where(f => f.ProductIds.Intersect(productIds).Any()).ToList();

    public virtual Task<IEnumerable<Folder>> GetFolderByParentIds(IEnumerable<PrefixId> parentIds) =>
        Where(f => parentIds.Contains(f.ParentId));

    public virtual Task<IEnumerable<Folder>> GetFolderByParentIds(IEnumerable<PrefixId> parentIds, IEnumerable<string> productIds) =>
        Where(f => parentIds.Contains(f.ParentId) && f.ProductIds.Intersect(productIds).Any());

    public virtual Task<IEnumerable<Folder>> GetFoldersBySpecialFolderType(IEnumerable<SpecialFolderType> specialFolderTypes) =>
        Where(f => specialFolderTypes.Contains(f.SpecialFolderType));

    public virtual Task<IEnumerable<Folder>> GetFoldersWithDefinedCorporateDesign() =>
        Where(f => f.HasCorporateDesign);

    private async Task<IEnumerable<Folder>> Where(Func<Folder, bool> predicate) =>
        (await GetAllFolders()).Where(predicate).ToList();
}

public class ThumbnailsRestClient : IThumbnailsRestClient
{
    private readonly IRestClientAccessor _restClientAccessor;

    public ThumbnailsRestClient(IRestClientAccessor restClientAccessor)
    {
        _restClientAccessor = restClientAccessor;
    }

    public Task<byte[]> GetThumbnail(string elementId) => _restClientAccessor.GetBytes($"thumbnails/{elementId}.png");
}
