/*
 * Options for the settings listing: the source to read from and a name-prefix filter. This class
 * adds no validation of its own.
 */
using System.ComponentModel;
using System.Linq;

using caltevia.velsatro.DataClient.CommandLine.Branding;
using caltevia.velsatro.DataClient.CommandLine.Helpers;

using caltevia.Common.Core.Logging;

using Spectre.Console.Cli;

namespace caltevia.velsatro.DataClient.CommandLine.Commands.GetSettings;

public class GetSettingsCommandSettings : BaseCommandSettings
{
    public GetSettingsCommandSettings(ILogWrapper logWrapper) : base(logWrapper)
    {
    }

    [Description("Specifies whether to read settings from the local LiteDB (\"Local\") or from the remote backend (\"Remote\").")]
    [CommandOption("--source")]
    public SettingsSource Source  { get; set; }

    [Description("Specifies a filter. Settings will only be returned if the setting name equals or starts with the specified filter.")]
    [CommandOption("--filter")]
    public string Filter { get; set; }
}
