/*
 * Export settings that reject a null, empty or whitespace-only output path before the shared
 * options are validated and copied.
 */
using System.ComponentModel;

using caltevia.Common.Core.Logging;

using Spectre.Console;
using Spectre.Console.Cli;

namespace caltevia.velsatro.DataClient.CommandLine.Commands.PresentationExport;

public class PresentationExportSettings : BaseCommandSettings
{
    public PresentationExportSettings(ILogWrapper logWrapper) : base(logWrapper)
    {
    }

    [Description("The output path for the exported presentations.")]
    [CommandOption("-o|--outputPath <OUTPUT_DIRECTORY>")]
    public string OutputPath { get; set; }

    public override ValidationResult Validate()
    {
        if (string.IsNullOrWhiteSpace(OutputPath))
        {
            return ValidationResult.Error("--outputPath can not be empty");
        }

        return base.Validate();
    }
}
