// Stand-in for the data-sync host's server configuration contracts, not the real library.
using System.Collections.Generic;

namespace caltevia.velsatro.DataClient.Common.Contracts.ServerConfiguration;

public interface IConfigurationManager
{
    IServerEndpointConfiguration GetServerEndpoints(string configurationFilePath);
}

public interface IServerEndpointConfiguration
{
    IEnumerable<IServerEndpoint> ServerEndpoints { get; }
    IServerEndpoint ActiveServerEndpoint { get; }
}

public interface IServerEndpoint
{
    string SyncUrl { get; }
    string ServerRoute { get; }
    string ServerName { get; }
}
