/*
 * Adds the options for building a package archive: the branding profile, the setting overrides,
 * the target archive and whether to clear the data afterwards. Validate checks --profile before
 * --package. If both are missing, only the profile error is reported.
 */
using System.ComponentModel;

using caltevia.Common.Core.Logging;

using Spectre.Console;
using Spectre.Console.Cli;

namespace caltevia.velsatro.DataClient.CommandLine.Commands;

/// <summary>
/// The options of the commands that build a package archive.
/// </summary>
public class PackageCreatorBaseCommandSettings : BaseCommandSettings
{
    public PackageCreatorBaseCommandSettings(ILogWrapper logWrapper) : base(logWrapper)
    {
    }

    [Description("The branding profile to apply.")]
    [CommandOption("--profile <PROFILE>")]
    public string Profile { get; set; }

    [Description("Setting values that win over the profile, for example Name=\"Value\";Other=null.")]
    [CommandOption("--settings <SETTINGS>")]
    public string Settings { get; set; }

    [Description("The package archive to create.")]
    [CommandOption("--package <PACKAGE_FILE>")]
    public string Package { get; set; }

    [Description("Deletes the sync data once the package is created.")]
    [CommandOption("--clearDataAfterwards")]
    public bool ClearDataAfterwards { get; set; }

    public override ValidationResult Validate()
    {
        // Null, empty and whitespace-only values are all rejected.
        if (string.IsNullOrWhiteSpace(Profile))
        {
            return ValidationResult.Error("--profile can not be empty");
        }

        if (string.IsNullOrWhiteSpace(Package))
        {
            return ValidationResult.Error("--package can not be empty");
        }

        // This is reached only when both checks pass. An invalid package command therefore never
        // copies its shared options into CliSync.Options.
        return base.Validate();
    }
}
