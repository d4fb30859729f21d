// Stand-in for the data-sync host's plug-in token store contract, not the real library.
namespace caltevia.velsatro.DataClient.Plugins.Contracts.Services;

public interface IEncryptedFileTokenStore
{
    string ReadToken(string key);
    void WriteToken(string key, string token);
    void DeleteToken(string key);
}
