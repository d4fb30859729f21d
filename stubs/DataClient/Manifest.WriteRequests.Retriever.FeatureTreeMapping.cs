// Stand-in for the data-sync host's feature tree mapping, not the real library.
using System.Collections.Generic;
using System.Linq;
using Caltevia.Velsatro.DataClient.Shared.Model;

namespace caltevia.Velsatro.DataClient.Manifest.WriteRequests.Retriever.FeatureTreeMapping;

public interface IFeatureTreeMappingCreator
{
    IReadOnlyDictionary<string, string> CreateFeatureTreeMappingFrom(IEnumerable<FeatureTreeElement> features);
}

/// <summary>
/// Maps each feature id to its path of names from the root, following ParentId within the given features.
/// </summary>
public class FeatureTreeMappingCreator : IFeatureTreeMappingCreator
{
    public IReadOnlyDictionary<string, string> CreateFeatureTreeMappingFrom(IEnumerable<FeatureTreeElement> features)
    {
        var featuresById = features.ToDictionary(f => f.Id);
        return featuresById.Values.ToDictionary(f => f.Id, f => GetPath(f, featuresById));
    }

    private static string GetPath(FeatureTreeElement feature, Dictionary<string, FeatureTreeElement> featuresById) =>
        feature.ParentId != null && featuresById.TryGetValue(feature.ParentId, out var parent)
            ? GetPath(parent, featuresById) + "/" + feature.Name
            : feature.Name;
}
