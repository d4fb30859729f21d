/*
 * Points the application data path at a fixed directory set through a static property, and creates
 * that directory when an instance is built. The property must be set before construction, because
 * each instance copies it once.
 */
using caltevia.velsatro.DataClient.Common.Contracts;
using caltevia.velsatro.DataClient.Common.Info;
using System.IO;
using System.IO.Abstractions;

namespace caltevia.velsatro.DataClient.CommandLine.Redirectors
{
    internal class RedirectingApplicationInfo : ApplicationInfo
    {
        internal static string RedirectedApplicationDataPath { get; set; }
        /// <summary>
        /// Captured at construction, so later changes to the static property do not affect existing
        /// instances.
        /// </summary>
        private readonly string _redirectedApplicationDataPath = RedirectedApplicationDataPath;

        public RedirectingApplicationInfo(IFileSystem fileSystem, IRegistryAccessor registryAccessor, IApplicationPathProvider applicationPathProvider) 
            : base(fileSystem, registryAccessor, applicationPathProvider)
        {
            Directory.CreateDirectory(_redirectedApplicationDataPath);
        }

        /// <summary>
        /// Ignores the machine-wide flag and always returns the redirected directory.
        /// </summary>
        public override string GetApplicationDataPath(bool machineWideApplicationDataPath)
        {
            return _redirectedApplicationDataPath;
        }
    }
}
