// Stand-in for the data-sync host's REST access, not the real library.
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Caltevia.Velsatro.DataClient.RESTAccess.Token;
using Caltevia.Velsatro.DataClient.Shared.Contract;
using Newtonsoft.Json;

namespace Caltevia.Velsatro.DataClient.AccessContracts;

public interface IRestClientAccessor
{
    Task<T> GetJson<T>(string resource);
    Task<byte[]> GetBytes(string resource);
}

/// <summary>
/// GETs &lt;SyncUrl&gt;/&lt;ServerRoute&gt;/&lt;resource&gt; of the active endpoint, with the stored token as bearer.
/// </summary>
public class RestClientAccessor : IRestClientAccessor
{
    private static readonly HttpClient HttpClient = new();
    private readonly IServiceConfiguration _serviceConfiguration;
    private readonly ITokenService _tokenService;

    public RestClientAccessor(IServiceConfiguration serviceConfiguration, ITokenService tokenService)
    {
        _serviceConfiguration = serviceConfiguration;
        _tokenService = tokenService;
    }

    public async Task<T> GetJson<T>(string resource) =>
        JsonConvert.DeserializeObject<T>(Encoding.UTF8.GetString(await GetBytes(resource)));

    public async Task<byte[]> GetBytes(string resource)
    {
        var endpoint = _serviceConfiguration.ActiveServerEndpoint
                       ?? throw new InvalidOperationException("No server endpoint is configured.");
        using var request = new HttpRequestMessage(HttpMethod.Get, $"{endpoint.SyncUrl.TrimEnd('/')}/{endpoint.ServerRoute}/{resource}");
        var token = _tokenService.GetToken();
        if (token != null)
        {
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
        }

        using var response = await HttpClient.SendAsync(request);
        response.EnsureSuccessStatusCode();
        return await response.Content.ReadAsByteArrayAsync();
    }
}
