/*
 * Holds the settings a caller fills in before a run; CliSync reads them when it initializes and
 * builds its container, and a blank string leaves the stock service in place.
 */
namespace caltevia.velsatro.DataClient.CommandLine
{
    internal class CliSyncOptions
    {
        internal bool AllowMultipleInstances { get; set; }

        internal string RedirectedConfigurationFilePath { get; set; }

        internal string RedirectedApplicationDataPath { get; set; }

        internal string RedirectedManifestPath { get; set; }

        internal string WorkingDirectory { get; set; }

        internal bool BypassTokenStore { get; set; }

        internal string EndpointUrl { get; set; }

        internal string EndpointName { get; set; }
    }
}
