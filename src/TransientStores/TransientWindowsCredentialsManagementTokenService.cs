/*
 * Holds the token only in memory for the lifetime of this instance. None of the three overrides
 * calls base or uses the constructor's dependencies.
 */
using Caltevia.Velsatro.DataClient.RESTAccess.Token;
using Caltevia.Velsatro.DataClient.Shared.Contract;
using Caltevia.Velsatro.DataClient.Sync.Token;

namespace caltevia.velsatro.DataClient.CommandLine.TransientStores
{
    internal class TransientWindowsCredentialsManagementTokenService : WindowsCredentialsManagmentTokenService
    {
        private string _transientToken;
        /// <summary>
        /// Both dependencies go only to the base constructor.
        /// </summary>
        public TransientWindowsCredentialsManagementTokenService(ITokenStore tokenStore, IServiceConfiguration serviceConfiguration) : base(tokenStore, serviceConfiguration)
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

        public override void DeleteToken()
        {
            // Clears the token, so the next GetToken returns null.
            _transientToken = null;
        }
    }
}
