/*
 * Contract for choosing a branding profile by its string name.
 */
namespace caltevia.velsatro.DataClient.CommandLine.Commands;

public interface ISettingsProfileSelector
{
    void SelectBrandingProfile(string profile);
}
