/*
 * Makes the service configuration read from a file path set through a static property, instead of
 * the location the base class would compute. The property must be set before construction.
 * Construction fails if no file exists there.
 */
using caltevia.Common.Core.Logging;
using caltevia.velsatro.DataClient.Common.Contracts;
using caltevia.velsatro.DataClient.Common.Contracts.ServerConfiguration;
using Caltevia.Velsatro.DataClient.Shared.Implementation;
using Caltevia.Velsatro.DataClient.Shared.SyncState;
using System.IO;
using System.IO.Abstractions;

namespace caltevia.velsatro.DataClient.CommandLine.Redirectors
{
    internal class RedirectingServiceConfiguration : ServiceConfiguration
    {
        internal static string RedirectedConfigurationFilePath { get; set; }
        /// <summary>
        /// C# runs field initializers before the base constructor, so this value is already in
        /// place if the base constructor calls GetConfigurationFilePath.
        /// </summary>
        private readonly string _redirectedConfigurationDataPath = RedirectedConfigurationFilePath;

        public RedirectingServiceConfiguration(
            IApplicationInfo applicationInfo,
            IConfigurationManager xmlConfigurationManager,
            IFileSystem fileSystem,
            ISyncDataLocationProvider syncDataLocationProvider,
            IRaiseSyncStateEvents raiseSyncStateEvents,
            IConfigurationFilePathProvider configurationFilePathProvider,
            ILogWrapper logWrapper) : base(applicationInfo, xmlConfigurationManager, fileSystem, syncDataLocationProvider, raiseSyncStateEvents, configurationFilePathProvider, logWrapper)
        {
            // This check runs after the base constructor finishes. File.Exists returns false for a
            // null path, so an unset property also throws here.
            if (!File.Exists(_redirectedConfigurationDataPath))
                throw new FileNotFoundException("Redirected service configuration file not found.");
        }

        protected override string GetConfigurationFilePath()
        {
            return _redirectedConfigurationDataPath;
        }
    }
}
