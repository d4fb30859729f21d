// Stand-in for the data-sync host's models, not the real library.
namespace Caltevia.Velsatro.DataClient.Shared.Model;

public class Setting
{
    public string Name { get; set; }
    public string Value { get; set; }
}

public class FeatureTreeElement
{
    public string Id { get; set; }
    public string Name { get; set; }
    public string ParentId { get; set; }
    public int Version { get; set; }
    public bool IsEnabled { get; set; }
}

public class FeatureFilterOptions
{
    public bool IncludeDisabled { get; set; }
}
