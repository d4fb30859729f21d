/*
 * Command-line options for the tree mapping export: output directory, tree version and format
 * version. Validate rejects an empty or blank output path before it runs the base class checks.
 */
using System.ComponentModel;

using caltevia.Common.Core.Logging;

using Spectre.Console;
using Spectre.Console.Cli;

namespace caltevia.velsatro.DataClient.CommandLine.Commands.ExportTreeMapping;

public class ExportTreeMappingCommandSettings : BaseCommandSettings
{
    public ExportTreeMappingCommandSettings(ILogWrapper logWrapper) : base(logWrapper)
    {
    }

    [Description("The output path for the feature tree mapping.")]
    [CommandOption("-o|--outputPath <OUTPUT_DIRECTORY>")]
    public string OutputPath { get; set; }

    [Description("Specifies the feature tree version.")]
    [CommandOption("-v|--treeVersion <TREE_VERSION>")]
    public int TreeVersion { get; set; }

    [Description("Specifies the output file format version.")]
    [CommandOption("-f|--formatVersion <FORMAT_VERSION>")]
    public int FormatVersion { get; set; }

    public override ValidationResult Validate()
    {
        // Only emptiness is checked here. The command checks later whether the directory exists.
        if (string.IsNullOrWhiteSpace(OutputPath))
        {
            return ValidationResult.Error("--outputPath can not be empty");
        }

        return base.Validate();
    }
}
