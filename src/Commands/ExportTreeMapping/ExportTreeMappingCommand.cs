/*
 * Exports one feature tree version to a mapping file in an existing output directory. The path is
 * made absolute and checked, and a missing directory logs a message and returns -1 without
 * exporting. Otherwise the export runs with the requested tree and format versions, and the file
 * path is logged when the export returns one.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Threading.Tasks;

using caltevia.Common.Core.Logging;
using caltevia.velsatro.DataClient.CommandLine.Helpers;

using Spectre.Console.Cli;

namespace caltevia.velsatro.DataClient.CommandLine.Commands.ExportTreeMapping;

[Description("Exports the desired feature tree version into a feature tree mapping file.")]
public class ExportTreeMappingCommand : AsyncCommand<ExportTreeMappingCommandSettings>
{
    private readonly ILogWrapper _logWrapper;
    public ExportTreeMappingCommand(ILogWrapper logWrapper)
    {
        _logWrapper = logWrapper;
    }

    public override async Task<int> ExecuteAsync(CommandContext context, ExportTreeMappingCommandSettings settings)
    {
        try
        {
            var outputPath = Path.GetFullPath(settings.OutputPath);
            if (!Directory.Exists(outputPath))
            {
                // This is logged at Info level even though the command exits with -1.
                _logWrapper.Info($"Output path {outputPath} does not exist. Please choose a valid path.");
                return -1;
            }
            var mappingFile = await CliSync.RunFeatureTreeMappingExport(outputPath, settings.TreeVersion, settings.FormatVersion);
            // A null result still returns 0, just without the success message.
            if (mappingFile != null)
            {
                _logWrapper.Info($"Exported feature tree mapping to '{mappingFile}'");
            }

            return 0;
        }
        catch(Exception ex)
        {
            // The inner exception's message is logged where there is one, else the exception's own.
            _logWrapper.Error("An error occurred while exporting feature tree mapping. {0}", (ex.InnerException ?? ex).Message);
            return -1;
        }
    }
}
