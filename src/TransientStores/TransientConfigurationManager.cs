/*
 * Supplies server endpoints from memory instead of from a configuration file. It builds a single
 * endpoint from static URL and name properties, which must be set before construction. The path
 * arguments of the interface methods are ignored, and nothing is persisted.
 */
using caltevia.velsatro.DataClient.Common.Contracts.ServerConfiguration;
using caltevia.velsatro.DataClient.Common.ServerConfiguration;
using System;
using System.Linq;

namespace caltevia.velsatro.DataClient.CommandLine.TransientStores
{
    internal class TransientConfigurationManager : IConfigurationManager
    {
        private const string DEFAULT_ENDPOINT_NAME = "velsatro";
        private readonly ServerEndpointConfiguration _endpointConfiguration;

        internal static string ActiveEndpointUrl { get; set; }
        /// <summary>
        /// Used as the server name unless it is set before construction.
        /// </summary>
        internal static string ActiveEndpointName { get; set; } = DEFAULT_ENDPOINT_NAME;

        public TransientConfigurationManager()
        {
            // new Uri throws if ActiveEndpointUrl is null or not an absolute URI.
            _endpointConfiguration = BuildEndpointConfiguration(ActiveEndpointUrl, ActiveEndpointName);
        }

        public IServerEndpointConfiguration GetServerEndpoints(string configurationFilePath)
        {
            return _endpointConfiguration;
        }

        public bool SetActiveServerEndpoint(IServerEndpoint activeServerEndpoint, string configurationFilePath)
        {
            // Only the single built endpoint can pass this check, or one that the endpoint type's
            // equality treats as equal to it.
            if (!_endpointConfiguration.ServerEndpoints.Contains(activeServerEndpoint))
                return false;

            _endpointConfiguration.ActiveServerEndpoint = activeServerEndpoint;
            return true;
        }

        public string GetMachineSyncPackagePath(string configurationFilePath)
        {
            // Always null, since no machine sync package path exists here.
            return null;
        }

        private ServerEndpointConfiguration BuildEndpointConfiguration(string url, string name)
        {
            var (syncUrl, route) = SplitSyncUrlIntoBaseAndRoute(url);

            var serverEndpoint = new ServerEndpoint
            {
                SyncUrl = syncUrl,
                ServerRoute = route,
                ServerName = name
            };

            var configuration = new ServerEndpointConfiguration
            {
                ServerEndpoints = new[] { serverEndpoint },
                ActiveServerEndpoint = serverEndpoint
            };

            return configuration;
        }

        private (string ServerBaseUrl, string ServerRoute) SplitSyncUrlIntoBaseAndRoute(string url)
        {
            var uri = new Uri(url);

            var path = string.Empty;
            var route = uri.AbsolutePath.Trim('/');
            if (route.Contains('/'))
            {
                var fullRoute = route;
                route = fullRoute.Substring(fullRoute.LastIndexOf('/') + 1);
                path = "/" + fullRoute.Substring(0, fullRoute.Length - route.Length - 1);
            }

            var baseUrl = $"{uri.Scheme}://{uri.Host}{(uri.IsDefaultPort ? string.Empty : $":{uri.Port}")}{path}";

            return (baseUrl, route);
        }
    }
}
