using IdentityModel.Client;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web;

namespace SydeBex.Wpf.Helpers
{
    /// <summary>
    /// Calls to an external identity server (dRofus sign-in): its discovery document and the
    /// exchange of an authorization code for an access token.
    /// </summary>
    public static class IdentityServerHelper
    {
        private static readonly HttpClient Client = new HttpClient();

        public static async Task<DiscoveryDocumentResponse> GetDiscoveryDocument(string authority)
        {
            return await Client.GetDiscoveryDocumentAsync(authority);
        }

        /// <summary>
        /// Reads the code from the redirect query under codeParam, sends the token request with it
        /// and returns the access token, or null when the server gives none.
        /// </summary>
        public static async Task<string> GetTokenFromRedirectUrl(string query, string codeParam, AuthorizationCodeTokenRequest request)
        {
            request.Code = HttpUtility.ParseQueryString(query)[codeParam];
            TokenResponse response = await Client.RequestAuthorizationCodeTokenAsync(request);
            return response.AccessToken;
        }
    }
}
