// Stand-in for the data-sync host's service configuration, not the real library.
using System.IO.Abstractions;
using caltevia.Common.Core.Logging;
using caltevia.velsatro.DataClient.Common.Contracts;
using caltevia.velsatro.DataClient.Common.Contracts.ServerConfiguration;
using Caltevia.Velsatro.DataClient.Shared.Contract;
using Caltevia.Velsatro.DataClient.Shared.SyncState;

namespace Caltevia.Velsatro.DataClient.Shared.Implementation;

/// <summary>
/// The active endpoint of the server configuration file, and the sync directory that belongs to it.
/// </summary>
public class ServiceConfiguration : IServiceConfiguration
{
    private readonly IConfigurationFilePathProvider _configurationFilePathProvider;

    public IServerEndpoint ActiveServerEndpoint { get; }

    public string ActiveServerSyncDirectory { get; }

    public ServiceConfiguration(IApplicationInfo applicationInfo, IConfigurationManager xmlConfigurationManager, IFileSystem fileSystem,
        ISyncDataLocationProvider syncDataLocationProvider, IRaiseSyncStateEvents raiseSyncStateEvents,
        IConfigurationFilePathProvider configurationFilePathProvider, ILogWrapper logWrapper)
    {
        _configurationFilePathProvider = configurationFilePathProvider;
        var configurationFilePath = GetConfigurationFilePath();
        if (!fileSystem.File.Exists(configurationFilePath))
        {
            logWrapper.Info("The server configuration file could not be found: {0}", configurationFilePath);
        }

        ActiveServerEndpoint = xmlConfigurationManager.GetServerEndpoints(configurationFilePath).ActiveServerEndpoint;
        if (ActiveServerEndpoint != null)
        {
            ActiveServerSyncDirectory = syncDataLocationProvider.GetSyncDirectory(applicationInfo.GetApplicationDataPath(false), ActiveServerEndpoint);
        }
    }

    protected virtual string GetConfigurationFilePath() => _configurationFilePathProvider.GetConfigurationFilePath();
}
