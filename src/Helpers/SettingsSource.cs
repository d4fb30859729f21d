/*
 * Two-valued choice of where settings are taken from: local or remote.
 */
namespace caltevia.velsatro.DataClient.CommandLine.Helpers;

public enum SettingsSource
{
    Local,
    Remote
}
