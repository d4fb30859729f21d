// Stand-in for the data-sync host's token handling, not the real library: tokens are plain files.
using System.IO;
using System.Threading.Tasks;
using caltevia.velsatro.DataClient.Common.Contracts;
using caltevia.velsatro.DataClient.Plugins.Contracts.Services;

namespace Caltevia.Velsatro.DataClient.RESTAccess.Token;

public interface ITokenService
{
    string GetToken();
    void SetToken(string token);
    void DeleteToken();
}

public interface ITokenHandler
{
    Task DeleteToken();
}

public enum TokenRequestType
{
    Default,
    ForeignId
}

public interface ITokenStore : IEncryptedFileTokenStore
{
}

public class TokenHandler : ITokenHandler
{
    private readonly ITokenService _tokenService;

    public TokenHandler(ITokenService tokenService)
    {
        _tokenService = tokenService;
    }

    public Task DeleteToken()
    {
        _tokenService.DeleteToken();
        return Task.CompletedTask;
    }
}

/// <summary>
/// Keeps each token in &lt;application data&gt;/Tokens/&lt;key&gt;.
/// </summary>
public class FileTokenStore : ITokenStore
{
    private readonly IApplicationInfo _applicationInfo;

    public FileTokenStore(IApplicationInfo applicationInfo)
    {
        _applicationInfo = applicationInfo;
    }

    private string GetTokenFile(string key) => Path.Combine(_applicationInfo.GetApplicationDataPath(false), "Tokens", key);

    public string ReadToken(string key) => File.Exists(GetTokenFile(key)) ? File.ReadAllText(GetTokenFile(key)) : null;

    public void WriteToken(string key, string token)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(GetTokenFile(key)));
        File.WriteAllText(GetTokenFile(key), token);
    }

    public void DeleteToken(string key) => File.Delete(GetTokenFile(key));
}
