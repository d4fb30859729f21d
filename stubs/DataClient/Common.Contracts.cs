// Stand-in for the data-sync host's location contracts, not the real library.
using System.IO;
using caltevia.velsatro.DataClient.Common.Contracts.ServerConfiguration;

namespace caltevia.velsatro.DataClient.Common.Contracts;

public interface IApplicationInfo
{
    string GetApplicationDataPath(bool machineWideApplicationDataPath);
}

public interface IRegistryAccessor
{
}

public interface IApplicationPathProvider
{
}

public interface IConfigurationFilePathProvider
{
    string GetConfigurationFilePath();
}

public interface ISyncDataLocationProvider
{
    string GetSyncDirectory(string applicationDataPath, IServerEndpoint serverEndpoint);
}

public class RegistryAccessor : IRegistryAccessor
{
}

public class ApplicationPathProvider : IApplicationPathProvider
{
}

public class ConfigurationFilePathProvider : IConfigurationFilePathProvider
{
    private readonly IApplicationInfo _applicationInfo;

    public ConfigurationFilePathProvider(IApplicationInfo applicationInfo)
    {
        _applicationInfo = applicationInfo;
    }

    public string GetConfigurationFilePath() =>
        Path.Combine(_applicationInfo.GetApplicationDataPath(false), "ServerConfiguration.xml");
}

public class SyncDataLocationProvider : ISyncDataLocationProvider
{
    public string GetSyncDirectory(string applicationDataPath, IServerEndpoint serverEndpoint) =>
        Path.Combine(applicationDataPath, "Sync", serverEndpoint.ServerName);
}
