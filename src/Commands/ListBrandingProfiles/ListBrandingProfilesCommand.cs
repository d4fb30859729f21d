/*
 * Lists the names of the branding profiles in the embedded configuration. Every path returns exit
 * code 0, including a missing configuration or profile list, which log an error instead of names.
 */
using System.ComponentModel;

using caltevia.velsatro.DataClient.CommandLine.Branding;

using caltevia.Common.Core.Logging;

using Spectre.Console.Cli;

namespace caltevia.velsatro.DataClient.CommandLine.Commands.ListBrandingProfiles;

[Description("Lists the available branding profiles.")]
public class ListBrandingProfilesCommand : Command
{
    private readonly ILogWrapper _logWrapper;

    public ListBrandingProfilesCommand(ILogWrapper logWrapper)
    {
        _logWrapper = logWrapper;
    }

    public override int Execute(CommandContext context)
    {
        // Current is null when the embedded JSON deserializes to nothing, such as an empty
        // document.
        if (BrandingConfiguration.Current == null)
        {
            _logWrapper.Error("No branding configuration available.");
            return 0;
        }

        if (BrandingConfiguration.Current.Profiles == null)
        {
            _logWrapper.Error("No branding profiles available.");
            return 0;
        }
        _logWrapper.Info("The following profiles are available:");

        foreach (BrandingProfile profile in BrandingConfiguration.Current.Profiles)
        {
            // Each name is indented by four spaces under the heading line.
            _logWrapper.Info("    {0}", profile.Name);
        }

        return 0;
    }
}
