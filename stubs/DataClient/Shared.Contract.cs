// Stand-in for the data-sync host's shared contracts, not the real library.
using System.Collections.Generic;
using System.IO;
using caltevia.velsatro.DataClient.Common.Contracts;
using caltevia.velsatro.DataClient.Common.Contracts.ServerConfiguration;

namespace Caltevia.Velsatro.DataClient.Shared.Contract;

public interface IServiceConfiguration
{
    IServerEndpoint ActiveServerEndpoint { get; }
    string ActiveServerSyncDirectory { get; }
}

public interface IManifestPathProvider
{
    IEnumerable<string> GetPossibleManifestDirectories();
}

public interface IManifestConfigurationProvider
{
}

public interface IAlwaysSyncFolderProvider
{
}

public interface IFileOperationHandler
{
}

/// <summary>
/// Manifests are read from &lt;application data&gt;/Manifests.
/// </summary>
public class ManifestPathProvider : IManifestPathProvider
{
    private readonly IApplicationInfo _applicationInfo;

    public ManifestPathProvider(IApplicationInfo applicationInfo)
    {
        _applicationInfo = applicationInfo;
    }

    public IEnumerable<string> GetPossibleManifestDirectories() => [Path.Combine(_applicationInfo.GetApplicationDataPath(false), "Manifests")];
}

public class ManifestConfigurationProvider : IManifestConfigurationProvider
{
}

public class AlwaysSyncFolderProvider : IAlwaysSyncFolderProvider
{
}

public class FileOperationHandler : IFileOperationHandler
{
}
