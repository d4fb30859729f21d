// Stand-in for the data-sync host's server configuration, not the real library.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using caltevia.velsatro.DataClient.Common.Contracts.ServerConfiguration;

namespace caltevia.velsatro.DataClient.Common.ServerConfiguration;

public class ServerEndpoint : IServerEndpoint
{
    public string SyncUrl { get; set; }
    public string ServerRoute { get; set; }
    public string ServerName { get; set; }
}

public class ServerEndpointConfiguration : IServerEndpointConfiguration
{
    public IEnumerable<IServerEndpoint> ServerEndpoints { get; set; }
    public IServerEndpoint ActiveServerEndpoint { get; set; }
}

/// <summary>
/// Reads &lt;serverEndpoints active="NAME"&gt;&lt;serverEndpoint name=".." syncUrl=".." route=".."/&gt;&lt;/serverEndpoints&gt;.
/// A missing file gives no endpoints.
/// </summary>
public class XmlConfigurationManager : IConfigurationManager
{
    public IServerEndpointConfiguration GetServerEndpoints(string configurationFilePath)
    {
        if (!File.Exists(configurationFilePath))
        {
            return new ServerEndpointConfiguration { ServerEndpoints = [] };
        }

        var root = XDocument.Load(configurationFilePath).Root;
        var endpoints = root.Elements("serverEndpoint").Select(e => new ServerEndpoint
        {
            ServerName = (string)e.Attribute("name"),
            SyncUrl = (string)e.Attribute("syncUrl"),
            ServerRoute = (string)e.Attribute("route")
        }).ToList();

        return new ServerEndpointConfiguration
        {
            ServerEndpoints = endpoints,
            ActiveServerEndpoint = endpoints.FirstOrDefault(e => e.ServerName == (string)root.Attribute("active"))
        };
    }
}
