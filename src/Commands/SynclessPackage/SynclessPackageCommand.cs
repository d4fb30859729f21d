/*
 * Builds a syncless package. The command selects the branding profile, applies the setting
 * overrides, and then runs the syncless sync, which returns a manifest data folder. That folder is
 * zipped under the root name "Syncless" into the package path and can optionally be deleted
 * afterwards. The profile and overrides are set before the sync starts. Any exception, including
 * an unknown profile from the selector, is logged and gives exit code -1.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Threading.Tasks;

using caltevia.velsatro.DataClient.CommandLine.Branding;
using caltevia.velsatro.DataClient.CommandLine.Helpers;

using caltevia.Common.Core.Logging;

using Spectre.Console.Cli;

namespace caltevia.velsatro.DataClient.CommandLine.Commands.SynclessPackage;

[Description("Creates a syncless package holding the manifest data of the current default endpoint.")]
public class SynclessPackageCommand : AsyncCommand<SynclessPackageCommandSettings>
{
    private readonly ILogWrapper _logWrapper;
    private readonly ISettingsProfileSelector _settingsProfileSelector;

    public SynclessPackageCommand(ILogWrapper logWrapper, ISettingsProfileSelector settingsProfileSelector)
    {
        _logWrapper = logWrapper;
        _settingsProfileSelector = settingsProfileSelector;
    }

    public override async Task<int> ExecuteAsync(CommandContext context, SynclessPackageCommandSettings synclessPackageCommandSettings)
    {
        try
        {
            // An unknown name throws here, before any sync work starts.
            _settingsProfileSelector.SelectBrandingProfile(synclessPackageCommandSettings.Profile);
            // Overrides are applied only after the profile is selected. Validation never checks
            // Settings, so this may receive null.
            BrandingConfiguration.Current.SetSettingOverrides(synclessPackageCommandSettings.Settings);
            // The path is resolved against the current directory, for example "pkg.zip" run from
            // /work becomes /work/pkg.zip.
            var fullPackageTargetPath = Path.GetFullPath(synclessPackageCommandSettings.Package);

            _logWrapper.Info("Creating syncless package. This may take a while...");

            // The sync returns the temporary manifest data folder; the synced data is already
            // cleared.
            var manifestDataFolder = await CliSync.RunSynclessPackageSync();

            _logWrapper.Info("Creating syncless package archive...");

            // An existing archive at this path is replaced. Entries are named Syncless/relative
            // path.
            ZipHelper.ZipDirectory(manifestDataFolder, fullPackageTargetPath, "Syncless", _logWrapper);

            if (synclessPackageCommandSettings.ClearDataAfterwards)
            {
                _logWrapper.Info("Clearing sync data...");
                // The whole manifest folder is deleted recursively, and only after the archive was
                // written. If zipping throws, the folder is kept.
                Directory.Delete(manifestDataFolder, true);
                _logWrapper.Info("Sync data cleared.");
            }

            _logWrapper.Info("Syncless package has been successfully created at {0}.", fullPackageTargetPath);
            return 0;
        }
        catch (Exception ex)
        {
            _logWrapper.Error(ex, "");
            return -1;
        }
    }
}
