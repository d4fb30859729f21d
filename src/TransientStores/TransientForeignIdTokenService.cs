/*
 * Keeps the foreign-id token only in a field of this instance, never in the token store passed to
 * the base. The token is null until SetToken is called.
 */
using Caltevia.Velsatro.DataClient.Sync.Token;
using caltevia.velsatro.DataClient.Plugins.Contracts.Services;

namespace caltevia.velsatro.DataClient.CommandLine.TransientStores
{
    internal class TransientForeignIdTokenService : ForeignIdTokenService
    {
        private string _transientToken;

        public TransientForeignIdTokenService(IEncryptedFileTokenStore tokenStore) : base(tokenStore)
        {
            _transientToken = null;
        }

        public override string GetToken()
        {
            return _transientToken;
        }

        public override void SetToken(string token)
        {
            _transientToken = token;
        }

        /// <summary>
        /// After this, GetToken returns null.
        /// </summary>
        public override void DeleteToken()
        {
            _transientToken = null;
        }
    }
}
