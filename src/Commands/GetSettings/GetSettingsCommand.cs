/*
 * Prints settings read from the local database or the remote backend, one per line as
 * Name="Value". The list can be limited to names that start with a filter. Errors are logged with
 * the inner exception's message where there is one and give exit code -1.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;

using caltevia.Common.Core.Logging;
using caltevia.velsatro.DataClient.CommandLine.Helpers;

using Spectre.Console.Cli;

namespace caltevia.velsatro.DataClient.CommandLine.Commands.GetSettings;

[Description("Lists current settings from the local database or remote backend.")]
public class GetSettingsCommand : AsyncCommand<GetSettingsCommandSettings>
{
    private readonly ILogWrapper _logWrapper;

    public GetSettingsCommand(ILogWrapper logWrapper)
    {
        _logWrapper = logWrapper;
    }

    public override async Task<int> ExecuteAsync(CommandContext context, GetSettingsCommandSettings settings)
    {
        try
        {
            var allSettings = await CliSync.GetAllSettings(settings.Source);

            foreach (var setting in allSettings)
            {
                // With no filter, every setting is printed. With a filter, the prefix match
                // ignores case and settings with a blank name are skipped. Example: the filter ui
                // matches UI.Theme but not MyUi.
                if (string.IsNullOrWhiteSpace(settings.Filter) ||
                    (!string.IsNullOrWhiteSpace(setting.Name)
                     && setting.Name.StartsWith(settings.Filter, StringComparison.InvariantCultureIgnoreCase)))
                {        
                    // A null value prints as empty quotes.
                    _logWrapper.Info(setting.Name + "=\"" + setting.Value + "\"");
                }
            }
            return 0;
        }
        catch (Exception ex)
        {
            // The inner exception's message is logged where there is one, else the exception's own.
            _logWrapper.Error("An error occurred while reading settings. {0}", (ex.InnerException ?? ex).Message);
            return -1;
        }
    }
}
