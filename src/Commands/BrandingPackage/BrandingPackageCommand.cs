/*
 * Builds a branding package. It selects the requested branding profile, records setting overrides,
 * and runs a branding sync that yields a staging folder. It then zips that folder to the target
 * path and, if asked, deletes it. Any exception is logged and gives exit code -1, and success
 * gives 0.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Threading.Tasks;

using caltevia.velsatro.DataClient.CommandLine.Branding;
using caltevia.velsatro.DataClient.CommandLine.Helpers;

using caltevia.Common.Core.Logging;

using Spectre.Console.Cli;

namespace caltevia.velsatro.DataClient.CommandLine.Commands.BrandingPackage;

[Description("Creates a branding package from the current default endpoint.")]
public class BrandingPackageCommand : AsyncCommand<BrandingPackageCommandSettings>
{
    private readonly ILogWrapper _logWrapper;
    private readonly ISettingsProfileSelector _settingsProfileSelector;

    public BrandingPackageCommand(ILogWrapper logWrapper, ISettingsProfileSelector settingsProfileSelector)
    {
        _logWrapper = logWrapper;
        _settingsProfileSelector = settingsProfileSelector;
    }

    public override async Task<int> ExecuteAsync(CommandContext context, BrandingPackageCommandSettings brandingPackageCommandSettings)
    {
        try
        {
            // Profile and overrides are set before the sync because the branding REST clients read
            // CurrentProfile and the override map when they fetch data. Overrides go into the
            // shared static configuration, so names set by an earlier call keep their first
            // values.
            _settingsProfileSelector.SelectBrandingProfile(brandingPackageCommandSettings.Profile);
            BrandingConfiguration.Current.SetSettingOverrides(brandingPackageCommandSettings.Settings);
            // The path is made absolute against the current directory, so the final log line shows
            // the full location.
            var fullPackageTargetPath = Path.GetFullPath(brandingPackageCommandSettings.Package);

            _logWrapper.Info("Creating branding package. This may take a while...");

            var stagingFolder = await CliSync.RunBrandingSync();

            _logWrapper.Info("Creating branding package archive...");

            ZipHelper.ZipDirectory(stagingFolder, fullPackageTargetPath, "Branding", _logWrapper);

            if (brandingPackageCommandSettings.ClearDataAfterwards)
            {
                _logWrapper.Info("Clearing sync data...");
                // The recursive delete runs only after zipping succeeded. If zipping throws, the
                // staging folder is left in place.
                Directory.Delete(stagingFolder, true);
                _logWrapper.Info("Sync data cleared.");
            }

            _logWrapper.Info("Branding package has been successfully created at {0}.", fullPackageTargetPath);
            return 0;
        }
        catch (Exception ex)
        {
            // The exception is logged with an empty message text.
            _logWrapper.Error(ex, "");
            return -1;
        }
    }
}
