/*
 * Sets up the command-line app on Spectre.Console.Cli. It maps six case-insensitive command names
 * to their command classes and registers the logger and the settings types with the container.
 * Logging is initialized inside ConfigureServices, so the same wrapper is both registered and
 * handed to CliSync.
 */
using Spectre.Console.Cli;
using caltevia.velsatro.DataClient.CommandLine.Commands;
using caltevia.velsatro.DataClient.CommandLine.Commands.BrandingPackage;
using caltevia.Common.Core.Logging;
using caltevia.velsatro.DataClient.CommandLine.Commands.SynclessPackage;
using caltevia.Common.Logging.NLog;
using caltevia.velsatro.DataClient.CommandLine.Commands.PresentationExport;
using caltevia.velsatro.DataClient.CommandLine.Commands.ListBrandingProfiles;
using caltevia.velsatro.DataClient.CommandLine.Commands.GetSettings;
using caltevia.velsatro.DataClient.CommandLine.Commands.ExportTreeMapping;

namespace caltevia.velsatro.DataClient.CommandLine
{
    public class Startup : StartupBase
    {
        public override IConfigurator ConfigureCommands(IConfigurator config)
        {
            config
                .CaseSensitivity(Spectre.Console.Cli.CaseSensitivity.None)
                .SetApplicationName("caltevia.velsatro.DataClient.CommandLine")
                .ValidateExamples();

            // Because case sensitivity is off, "PresentationExport" also matches this command.
            config.AddCommand<BrandingPackageCommand>("brandingpackage");
            config.AddCommand<SynclessPackageCommand>("synclesspackage");
            config.AddCommand<PresentationExportCommand>("presentationexport");
            config.AddCommand<ListBrandingProfilesCommand>("brandingprofiles");
            config.AddCommand<GetSettingsCommand>("getsettings");
            config.AddCommand<ExportTreeMappingCommand>("exporttreemapping");

            return config;
        }

        public override void ConfigureServices(ITypeRegistrar registrar)
        {
            ILogWrapper logWrapper = InitializeLogging();
            // Registered as a single existing instance, so every resolution gets this same
            // wrapper.
            registrar.RegisterInstance(typeof(ILogWrapper), logWrapper);
            registrar.Register(typeof(BrandingPackageCommandSettings), typeof(BrandingPackageCommandSettings));
            registrar.Register(typeof(SynclessPackageCommandSettings), typeof(SynclessPackageCommandSettings));
            // Binds the interface to its implementation, while the other registrations map
            // settings types to themselves.
            registrar.Register(typeof(ISettingsProfileSelector), typeof(SettingProfileSelector));
            registrar.Register(typeof(GetSettingsCommandSettings), typeof(GetSettingsCommandSettings));
            registrar.Register(typeof(ExportTreeMappingCommandSettings), typeof(ExportTreeMappingCommandSettings));
            registrar.Register(typeof(PresentationExportSettings), typeof(PresentationExportSettings));
        }

        private static ILogWrapper InitializeLogging()
        {
            NLogHelper.InitLoggerFromConfigurationFile("NLogSyncCli.config", false);
            var logWrapper = new NLogWrapper();
            // CliSync gets the same wrapper the container hands out, so both log through one
            // logger.
            CliSync.SetLogger(logWrapper);
            return logWrapper;
        }
    }

    /// <summary>
    /// Contract for the two setup hooks: one registers services, the other configures commands.
    /// </summary>
    public abstract class StartupBase
    {
        public abstract void ConfigureServices(ITypeRegistrar registrar);
        public abstract IConfigurator ConfigureCommands(IConfigurator config);
    }
}
