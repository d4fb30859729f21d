/*
 * Plain data shapes that Newtonsoft.Json fills from the branding configuration. A profile carries
 * a name, feature on/off states keyed by Id, name/value setting pairs, and the replacement first
 * name, last name and login name for users. The branding REST clients read these through the
 * selected profile.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

namespace caltevia.velsatro.DataClient.CommandLine.Branding;

public class BrandingConfigurationFeatureState
{
    [JsonProperty]
    public string Id { get; set; }
    [JsonProperty]
    public bool Enabled { get; set; }
}

public class BrandingConfigurationSetting
{
    [JsonProperty]
    public string Name { get; set; }
    [JsonProperty]
    public string Value { get; set; }
}

public class BrandingConfigurationUserAnonymizationValues
{
    [JsonProperty]
    public string FirstName { get; set; }
    [JsonProperty]
    public string LastName { get; set; }
    [JsonProperty]
    public string LoginName { get; set; }
}

/// <summary>
/// Any of FeatureStates, Settings or AnonymizedUser left out of the JSON stays null. The branding
/// REST clients use these members without a null check, so a profile used with them needs all three
/// present.
/// </summary>
public class BrandingProfile
{
    [JsonProperty]
    public string Name { get; set; }
    [JsonProperty]
    public IEnumerable<BrandingConfigurationFeatureState> FeatureStates { get; set; }
    [JsonProperty]
    public IEnumerable<BrandingConfigurationSetting> Settings { get; set; }
    [JsonProperty]
    public BrandingConfigurationUserAnonymizationValues AnonymizedUser { get; set; }
}
