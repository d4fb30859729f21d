/*
 * Adds no options of its own. The syncless package command uses the package-creator options and
 * their validation unchanged.
 */
using caltevia.Common.Core.Logging;

namespace caltevia.velsatro.DataClient.CommandLine.Commands.SynclessPackage;

public class SynclessPackageCommandSettings : PackageCreatorBaseCommandSettings
{
    public SynclessPackageCommandSettings(ILogWrapper logWrapper) : base(logWrapper)
    {
    }
}
