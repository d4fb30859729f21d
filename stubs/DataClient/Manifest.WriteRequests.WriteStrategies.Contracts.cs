// Stand-in for the data-sync host's feature tree mapping writers, not the real library.
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace caltevia.Velsatro.DataClient.Manifest.WriteRequests.WriteStrategies.Contracts;

public interface IFeatureTreeMappingWriteStrategy
{
    int FormatVersion { get; }

    Task WriteFeatureTreeMapping(string outputFile, IReadOnlyDictionary<string, string> featureTreeMapping);
}

/// <summary>
/// Format version 1: the mapping as indented JSON, replacing the file.
/// </summary>
public class JsonFeatureTreeMappingWriteStrategy : IFeatureTreeMappingWriteStrategy
{
    public int FormatVersion => 1;

    public Task WriteFeatureTreeMapping(string outputFile, IReadOnlyDictionary<string, string> featureTreeMapping) =>
        File.WriteAllTextAsync(outputFile, JsonConvert.SerializeObject(featureTreeMapping, Formatting.Indented));
}
