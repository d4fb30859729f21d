/*
 * Defines the options shared by the sync commands. Spectre binds the options and then calls
 * Validate, which copies each option into the static CliSync.Options, where the sync code reads
 * them. Subclasses run their own checks first and call base.Validate only when those pass. As a
 * result, the shared options are copied only for settings that are valid as a whole.
 */
using System.ComponentModel;

using caltevia.Common.Core.Logging;

using Spectre.Console;
using Spectre.Console.Cli;

namespace caltevia.velsatro.DataClient.CommandLine.Commands;

/// <summary>
/// The options every sync command shares. Validation hands them to CliSync.Options.
/// </summary>
public class BaseCommandSettings : CommandSettings
{
    public BaseCommandSettings(ILogWrapper logWrapper)
    {
    }

    [Description("Allows the sync to run while another instance is running.")]
    [CommandOption("--allowMultipleInstances")]
    public bool AllowMultipleInstances { get; set; }

    [Description("Reads the server endpoints from this configuration file.")]
    [CommandOption("--redirectedConfigurationFilePath <FILE>")]
    public string RedirectedConfigurationFilePath { get; set; }

    [Description("Keeps the application data, such as sync data and tokens, in this directory.")]
    [CommandOption("--redirectedApplicationDataPath <DIRECTORY>")]
    public string RedirectedApplicationDataPath { get; set; }

    [Description("Reads the manifests from this directory.")]
    [CommandOption("--redirectedManifestPath <DIRECTORY>")]
    public string RedirectedManifestPath { get; set; }

    [Description("The directory for temporary work data. Defaults to the system temp path.")]
    [CommandOption("--workingDirectory <DIRECTORY>")]
    public string WorkingDirectory { get; set; }

    [Description("Neither reads nor writes the stored authentication token.")]
    [CommandOption("--bypassTokenStore")]
    public bool BypassTokenStore { get; set; }

    [Description("The URL of the server endpoint to sync with, for example https://server/api.")]
    [CommandOption("--endpointUrl <URL>")]
    public string EndpointUrl { get; set; }

    /// <summary>
    /// Validate never rejects a value here. An option left off the command line is copied as null
    /// or false, and it overwrites whatever CliSync.Options held before.
    /// </summary>
    public override ValidationResult Validate()
    {
        // The copy happens only inside Validate, so settings that are never validated leave
        // CliSync.Options unchanged.
        CliSync.Options.AllowMultipleInstances = AllowMultipleInstances;
        CliSync.Options.RedirectedConfigurationFilePath = RedirectedConfigurationFilePath;
        CliSync.Options.RedirectedApplicationDataPath = RedirectedApplicationDataPath;
        CliSync.Options.RedirectedManifestPath = RedirectedManifestPath;
        CliSync.Options.WorkingDirectory = WorkingDirectory;
        CliSync.Options.BypassTokenStore = BypassTokenStore;
        CliSync.Options.EndpointUrl = EndpointUrl;

        return ValidationResult.Success();
    }
}
