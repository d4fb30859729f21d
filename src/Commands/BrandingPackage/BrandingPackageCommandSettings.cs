/*
 * Settings for the branding package command. This class adds no options of its own; its options
 * and checks come from PackageCreatorBaseCommandSettings.
 */
using caltevia.Common.Core.Logging;

using Spectre.Console.Cli;

namespace caltevia.velsatro.DataClient.CommandLine.Commands.BrandingPackage;

public class BrandingPackageCommandSettings : PackageCreatorBaseCommandSettings
{
    public BrandingPackageCommandSettings(ILogWrapper logWrapper) : base(logWrapper)
    {
    }
}
