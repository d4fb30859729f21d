// Stand-in for the data-sync host's token services, not the real library.
using caltevia.velsatro.DataClient.Plugins.Contracts.Services;
using Caltevia.Velsatro.DataClient.RESTAccess.Token;
using Caltevia.Velsatro.DataClient.Shared.Contract;

namespace Caltevia.Velsatro.DataClient.Sync.Token;

/// <summary>
/// Keeps the token in the store under the active endpoint's name.
/// </summary>
public class WindowsCredentialsManagmentTokenService : ITokenService
{
    private readonly ITokenStore _tokenStore;
    private readonly IServiceConfiguration _serviceConfiguration;

    public WindowsCredentialsManagmentTokenService(ITokenStore tokenStore, IServiceConfiguration serviceConfiguration)
    {
        _tokenStore = tokenStore;
        _serviceConfiguration = serviceConfiguration;
    }

    private string Key => _serviceConfiguration.ActiveServerEndpoint.ServerName;

    public virtual string GetToken() => _tokenStore.ReadToken(Key);

    public virtual void SetToken(string token) => _tokenStore.WriteToken(Key, token);

    public virtual void DeleteToken() => _tokenStore.DeleteToken(Key);
}

public class ForeignIdTokenService : ITokenService
{
    private const string KEY = nameof(TokenRequestType.ForeignId);
    private readonly IEncryptedFileTokenStore _tokenStore;

    public ForeignIdTokenService(IEncryptedFileTokenStore tokenStore)
    {
        _tokenStore = tokenStore;
    }

    public virtual string GetToken() => _tokenStore.ReadToken(KEY);

    public virtual void SetToken(string token) => _tokenStore.WriteToken(KEY, token);

    public virtual void DeleteToken() => _tokenStore.DeleteToken(KEY);
}
