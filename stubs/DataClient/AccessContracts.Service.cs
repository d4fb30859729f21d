// Stand-in for the data-sync host's online services, not the real library.
using System.Collections.Generic;
using System.Threading.Tasks;
using caltevia.velsatro.DataClient.AccessContracts.Rest;
using Caltevia.Velsatro.DataClient.Shared.Model;

namespace caltevia.velsatro.DataClient.AccessContracts.Service;

public interface IOnlineFeatureService
{
    Task<IEnumerable<FeatureTreeElement>> GetAllFeatures(int treeVersion, FeatureFilterOptions filterOptions);
}

public class OnlineFeatureService : IOnlineFeatureService
{
    private readonly IFeatureRestClient _featureRestClient;

    public OnlineFeatureService(IFeatureRestClient featureRestClient)
    {
        _featureRestClient = featureRestClient;
    }

    public Task<IEnumerable<FeatureTreeElement>> GetAllFeatures(int treeVersion, FeatureFilterOptions filterOptions) =>
        _featureRestClient.GetAllFeatures(treeVersion, filterOptions);
}
