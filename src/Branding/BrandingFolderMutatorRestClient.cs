/*
 * Wraps the folder REST client so that every folder it returns, singly or in lists, has
 * SyncBinaryData set to None. Each read override awaits the base method, then passes the results
 * through TransformFolder, which changes and returns the same object. Lists are materialized with
 * ToList, so the change is applied once, when the method returns.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using AutoMapper;

using Caltevia.Velsatro.DataClient.AccessContracts;
using Caltevia.Velsatro.DataClient.RESTAccess.Services;
using Caltevia.Velsatro.DataClient.Shared.Contract.Exceptions;
using Caltevia.Velsatro.DataClient.Shared.Enums.Library;
using Caltevia.Velsatro.DataClient.Shared.Model.Library;

using caltevia.velsatro.DataClient.Common.Model;

namespace caltevia.velsatro.DataClient.CommandLine.Branding;

internal class BrandingFolderMutatorRestClient : FolderRestClient
{
    public BrandingFolderMutatorRestClient(IRestClientAccessor restClientAccessor, IExceptionTransformer exceptionTransformer, IMapper mapper) : base(restClientAccessor, exceptionTransformer, mapper)
    {
    }

    public override async Task<IEnumerable<Folder>> GetAllFolders()
    {
        // The same pattern holds for each list override below: await the base call, map each
        // element through TransformFolder, and materialize with ToList.
        return (await base.GetAllFolders()).Select(TransformFolder).ToList();
    }

    public override async Task<Folder> GetFolderById(PrefixId folderId)
    {
        var folder = await base.GetFolderById(folderId);

        // TransformFolder dereferences its argument, so this path expects the base call to return
        // a folder.
        return TransformFolder(folder);
    }

    public override async Task<IEnumerable<Folder>> GetFolderByProductIds(IEnumerable<string> productIds)
    {
        return (await base.GetFolderByProductIds(productIds)).Select(TransformFolder).ToList();
    }

    public override async Task<IEnumerable<Folder>> GetFoldersByIds(IEnumerable<PrefixId> ids)
    {
        return (await base.GetFoldersByIds(ids)).Select(TransformFolder).ToList();
    }

    /// <summary>
    /// The productIds argument goes straight to the base call. The override only alters the folders
    /// that come back.
    /// </summary>
    public override async Task<IEnumerable<Folder>> GetFoldersByIds(IEnumerable<PrefixId> ids, IEnumerable<string> productIds)
    {
        return (await base.GetFoldersByIds(ids, productIds)).Select(TransformFolder).ToList();
    }

    public override async Task<IEnumerable<Folder>> GetFoldersByIdsWithChildren(IEnumerable<PrefixId> ids)
    {
        return (await base.GetFoldersByIdsWithChildren(ids)).Select(TransformFolder).ToList();
    }

    public override async Task<IEnumerable<Folder>> GetFoldersByIdsWithChildren(IEnumerable<PrefixId> ids, IEnumerable<string> productIds)
    {
        return (await base.GetFoldersByIdsWithChildren(ids, productIds)).Select(TransformFolder).ToList();
    }

    public override async Task<IEnumerable<Folder>> GetFolderByParentIds(IEnumerable<PrefixId> parentIds)
    {
        return (await base.GetFolderByParentIds(parentIds)).Select(TransformFolder).ToList();
    }

    public override async Task<IEnumerable<Folder>> GetFolderByParentIds(IEnumerable<PrefixId> parentIds, IEnumerable<string> productIds)
    {
        return (await base.GetFolderByParentIds(parentIds, productIds)).Select(TransformFolder).ToList();
    }

    public override async Task<IEnumerable<Folder>> GetFoldersBySpecialFolderType(IEnumerable<SpecialFolderType> specialFolderTypes)
    {
        return (await base.GetFoldersBySpecialFolderType(specialFolderTypes)).Select(TransformFolder).ToList();
    }

    /// <summary>
    /// Folders with a corporate design get the same treatment, and nothing here touches the design
    /// data itself.
    /// </summary>
    public override async Task<IEnumerable<Folder>> GetFoldersWithDefinedCorporateDesign()
    {
        return (await base.GetFoldersWithDefinedCorporateDesign()).Select(TransformFolder).ToList();
    }

    /// <summary>
    /// Changes the instance the base client returned rather than building a new one. All fields
    /// other than SyncBinaryData keep what the server sent.
    /// </summary>
    private Folder TransformFolder(Folder folder)
    {
        // Overwrites whatever mode the server sent, whatever its value.
        folder.SyncBinaryData = SyncBinaryDataMode.None;

        return folder;
    }
}
