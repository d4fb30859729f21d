using System;
using System.Linq;

using caltevia.velsatro.DataClient.CommandLine.Branding;

namespace caltevia.velsatro.DataClient.CommandLine.Commands;

/// <summary>
/// Selects the profile of the embedded branding configuration with the given name, ignoring case.
/// </summary>
public class SettingProfileSelector : ISettingsProfileSelector
{
    public void SelectBrandingProfile(string profile)
    {
        var brandingProfile = BrandingConfiguration.Current.Profiles
            .FirstOrDefault(x => string.Equals(x.Name, profile, StringComparison.InvariantCultureIgnoreCase));

        if (brandingProfile == null)
        {
            throw new GracefulCommandlineException($"The branding profile '{profile}' does not exist.");
        }

        BrandingConfiguration.SelectProfile(brandingProfile);
    }
}
