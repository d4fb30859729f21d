/*
 * Wraps the settings REST client so that every setting from GetAllSettings is rewritten. A setting
 * first takes the selected profile's value for its name, and then a command-line override, which
 * wins. SelectProfile and SetSettingOverrides must run before this is read.
 */
using System.Linq;
using System.Threading.Tasks;

using Caltevia.Velsatro.DataClient.AccessContracts;
using Caltevia.Velsatro.DataClient.RESTAccess.Services;
using Caltevia.Velsatro.DataClient.Shared.Model;

namespace caltevia.velsatro.DataClient.CommandLine.Branding;

internal class BrandingSettingsMutatorRestClient : SettingsRestClient
{
    public BrandingSettingsMutatorRestClient(IRestClientAccessor restClientAccessor) : base(restClientAccessor)
    {
    }

    public override async Task<System.Collections.Generic.IEnumerable<Setting>> GetAllSettings()
    {
        // Without ToList, TransformSetting runs again each time the result is enumerated.
        return (await base.GetAllSettings()).Select(TransformSetting);
    }

    private Setting TransformSetting(Setting setting)
    {
        var brandingSetting = BrandingConfiguration.CurrentProfile.Settings.FirstOrDefault(x => x.Name == setting.Name);
        if (brandingSetting != null)
        {
            setting.Value = brandingSetting.Value;
        }

        // Example: if the profile sets X to 1 and the override map holds X -> null, X ends as
        // null. Names match case-sensitively.
        if (BrandingConfiguration.Current.SettingsOverrides.ContainsKey(setting.Name))
        {
            setting.Value = BrandingConfiguration.Current.SettingsOverrides[setting.Name];
        }

        return setting;
    }
}
