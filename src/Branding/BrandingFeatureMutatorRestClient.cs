/*
 * Wraps the feature REST client so that each returned feature list has its enabled flags set from
 * the selected branding profile. A feature whose Id appears in the profile's FeatureStates takes
 * the listed Enabled value, and any other feature keeps the server's value. SelectProfile must
 * have run first.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Caltevia.Velsatro.DataClient.AccessContracts;
using Caltevia.Velsatro.DataClient.RESTAccess.Services;
using Caltevia.Velsatro.DataClient.Shared.Model;

namespace caltevia.velsatro.DataClient.CommandLine.Branding;

internal class BrandingFeatureMutatorRestClient : FeatureRestClient
{
    public BrandingFeatureMutatorRestClient(IRestClientAccessor restClientAccessor) : base(restClientAccessor)
    {
    }

    public override async Task<IEnumerable<FeatureTreeElement>> GetAllFeatures(int? version, FeatureFilterOptions filterOptions)
    {
        // ToList runs the transform once, here, rather than on each enumeration.
        return (await base.GetAllFeatures(version, filterOptions)).Select(TransformFeatureElement).ToList();
    }

    private FeatureTreeElement TransformFeatureElement(FeatureTreeElement feature)
    {
        // The first state with an equal Id wins, compared case-sensitively. Later duplicates in
        // the profile are ignored.
        var featureState = BrandingConfiguration.CurrentProfile.FeatureStates.FirstOrDefault(x => x.Id == feature.Id);
        if (featureState != null)
        {
            feature.IsEnabled = featureState.Enabled;
        }

        return feature;
    }
}
