/*
 * Runs the presentation export into the absolute form of the output path and logs its progress. It
 * returns exit code 0 on success, and any exception is logged and turned into exit code -1.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Threading.Tasks;

using caltevia.Common.Core.Logging;

using Spectre.Console.Cli;

namespace caltevia.velsatro.DataClient.CommandLine.Commands.PresentationExport;

[Description("Syncs the current default endpoint and exports its presentations into a folder tree.")]
public class PresentationExportCommand : AsyncCommand<PresentationExportSettings>
{
    private readonly ILogWrapper _logWrapper;

    public PresentationExportCommand(ILogWrapper logWrapper)
    {
        _logWrapper = logWrapper;
    }

    public override async Task<int> ExecuteAsync(CommandContext context, PresentationExportSettings settings)
    {
        try
        {
            // A relative path is resolved against the current directory. For example, "out" run
            // from /home/u becomes /home/u/out, which is the path both the export and the final
            // log message use.
            var fullOutputPath = Path.GetFullPath(settings.OutputPath);

            _logWrapper.Info("Exporting presentations. This may take a while...");

            await CliSync.RunPresentationExport(fullOutputPath);

            _logWrapper.Info("Presentations have been exported to {0}.", fullOutputPath);
            return 0;
        }
        catch (Exception ex)
        {
            // The exception is logged with an empty message and is not rethrown, so only the exit
            // code tells the caller that the export failed.
            _logWrapper.Error(ex, "");
            return -1;
        }
    }
}
