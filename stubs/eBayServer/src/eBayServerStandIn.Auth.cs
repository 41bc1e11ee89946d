// Stand-in for eBay's sign-in (the Auth'n'Auth flow: GetSessionID, the sign-in page, FetchToken),
// its OAuth token endpoint (/identity/v1/oauth2/token, refresh_token grant) and its checking of the
// token that each Trading call carries.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Security;
using System.Text;
using System.Web;
using System.Xml;
using eBayAPIManager.ebaySvc;
using Newtonsoft.Json;

namespace eBayServer
{
    public partial class eBayServerStandIn
    {
        /// <summary>
        /// An OAuth access token lasts two hours, as eBay's do.
        /// </summary>
        private const int AccessTokenLifetimeInSeconds = 7200;

        private class TokenDataType
        {
            public UserDataType User;
            public bool IsOAuth;
            public DateTime ExpiresAt;
        }

        private readonly Dictionary<string, TokenDataType> _tokens = new Dictionary<string, TokenDataType>();

        /// <summary>
        /// Each session id GetSessionID gave, with the user who signed in with it (null until then).
        /// </summary>
        private readonly Dictionary<string, UserDataType> _sessions = new Dictionary<string, UserDataType>();

        private void LoadTokens()
        {
            foreach (UserDataType user in Data.Users)
            {
                if (!string.IsNullOrEmpty(user.eBayAuthToken))
                {
                    _tokens[user.eBayAuthToken] = new TokenDataType { User = user, ExpiresAt = DateTime.MaxValue };
                }
                if (!string.IsNullOrEmpty(user.AccessToken))
                {
                    DateTime expiresAt = user.AccessTokenExpiresAt == DateTime.MaxValue ? DateTime.MaxValue : user.AccessTokenExpiresAt.ToUniversalTime();
                    _tokens[user.AccessToken] = new TokenDataType { User = user, IsOAuth = true, ExpiresAt = expiresAt };
                }
            }
        }

        /// <summary>
        /// Finds the call's site by its siteid, and its user by the OAuth token in the
        /// X-EBAY-API-IAF-TOKEN header or else the Auth'n'Auth token of RequesterCredentials. The
        /// sign-in calls carry no token: their application keys are checked instead.
        /// </summary>
        private void PrepareTradingCall(CallContextType call, HttpListenerRequest request, string callName)
        {
            string siteId = request.QueryString["siteid"] ?? request.Headers["X-EBAY-API-SITEID"];
            call.Site = Data.Sites.FirstOrDefault(site => site.ID.ToString() == siteId)
                ?? throw eBayErrorException.InvalidInput("siteid", "The site " + siteId + " is not known.");

            XmlElement credentialsElement = call.SoapHeader?.GetElementsByTagName("RequesterCredentials", eBayNamespace).OfType<XmlElement>().FirstOrDefault();
            var credentials = credentialsElement == null ? null : (CustomSecurityHeaderType)Deserialize(typeof(CustomSecurityHeaderType), credentialsElement);
            if (callName == "GetSessionID" || callName == "FetchToken")
            {
                UserIdPasswordType keys = credentials?.Credentials;
                if (keys == null || keys.AppId != Data.Application.AppId || keys.DevId != Data.Application.DevId || keys.AuthCert != Data.Application.CertId)
                {
                    throw new eBayErrorException("931", "Validation of the application's keys failed.");
                }
                return;
            }

            call.User = Authenticate(request.Headers["X-EBAY-API-IAF-TOKEN"] ?? credentials?.eBayAuthToken);
        }

        /// <summary>
        /// The user whose token it is, while the token lasts.
        /// </summary>
        private UserDataType Authenticate(string token)
        {
            if (string.IsNullOrEmpty(token) || !_tokens.TryGetValue(token, out TokenDataType tokenData))
            {
                throw new eBayErrorException("931", "Auth token is invalid. Validation of the authentication token in API request failed.");
            }
            if (tokenData.ExpiresAt <= DateTime.UtcNow)
            {
                throw tokenData.IsOAuth
                    ? new eBayErrorException("21917053", "The OAuth Token has expired.")
                    : new eBayErrorException("932", "Auth token is hard expired.");
            }
            return tokenData.User;
        }

        private GetSessionIDResponseType GetSessionID(GetSessionIDRequestType request, CallContextType call)
        {
            if (request.RuName != Data.Application.RuName)
            {
                throw eBayErrorException.InvalidInput("RuName");
            }

            string sessionID = Guid.NewGuid().ToString("N");
            _sessions.Add(sessionID, null);
            return new GetSessionIDResponseType { SessionID = sessionID };
        }

        /// <summary>
        /// Gives the user who signed in with the session a new Auth'n'Auth token; a session serves
        /// once.
        /// </summary>
        private FetchTokenResponseType FetchToken(FetchTokenRequestType request, CallContextType call)
        {
            if (request.SessionID == null || !_sessions.TryGetValue(request.SessionID, out UserDataType user))
            {
                throw eBayErrorException.InvalidInput("SessionID");
            }
            if (user == null)
            {
                throw new eBayErrorException("21916017", "The end user has not completed Auth & Auth sign in flow.");
            }

            _sessions.Remove(request.SessionID);
            string token = "AgAAAA" + Guid.NewGuid().ToString("N");
            _tokens[token] = new TokenDataType { User = user, ExpiresAt = DateTime.UtcNow.AddMonths(18) };
            return new FetchTokenResponseType { eBayAuthToken = token, HardExpirationTime = _tokens[token].ExpiresAt, HardExpirationTimeSpecified = true };
        }

        /// <summary>
        /// The sign-in page (SignInUrl) as the user's browser sends its form: with userid and pass,
        /// it ties the session to the user.
        /// </summary>
        private (int, string, string) AnswerSignIn(NameValueCollection query)
        {
            string sessionID = query["SessID"] ?? "";
            UserDataType user = Data.Users.FirstOrDefault(candidate => candidate.UserID == query["userid"] && candidate.Password == query["pass"]);
            string message;
            int status = 200;
            if (query["RuName"] != Data.Application.RuName || !_sessions.ContainsKey(sessionID))
            {
                (status, message) = (400, "This sign-in link is not valid.");
            }
            else if (user == null)
            {
                (status, message) = (403, "The user ID or password is wrong.");
            }
            else
            {
                _sessions[sessionID] = user;
                message = "You are signed in as " + user.UserID + ". You can close this window.";
            }

            return (status, "text/html; charset=utf-8", "<html><body><p>" + SecurityElement.Escape(message) + "</p></body></html>");
        }

        /// <summary>
        /// The token endpoint's refresh_token grant: with the application's keys in Basic
        /// authorization, a user's refresh token gets a new access token.
        /// </summary>
        private (int, string, string) AnswerTokenRequest(HttpListenerRequest request, string body)
        {
            string expectedAuthorization = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(Data.Application.AppId + ":" + Data.Application.CertId));
            if (request.Headers["Authorization"] != expectedAuthorization)
            {
                return (401, "application/json", JsonConvert.SerializeObject(new { error = "invalid_client", error_description = "client authentication failed" }));
            }

            NameValueCollection form = HttpUtility.ParseQueryString(body);
            UserDataType user = Data.Users.FirstOrDefault(candidate => !string.IsNullOrEmpty(candidate.RefreshToken) && candidate.RefreshToken == form["refresh_token"]);
            if (form["grant_type"] != "refresh_token" || user == null)
            {
                return (400, "application/json", JsonConvert.SerializeObject(new { error = "invalid_grant", error_description = "the provided authorization refresh token is invalid or was issued to another client" }));
            }

            string accessToken = "v^1.1#" + Guid.NewGuid().ToString("N");
            _tokens[accessToken] = new TokenDataType { User = user, IsOAuth = true, ExpiresAt = DateTime.UtcNow.AddSeconds(AccessTokenLifetimeInSeconds) };
            return (200, "application/json", JsonConvert.SerializeObject(new { access_token = accessToken, expires_in = AccessTokenLifetimeInSeconds, token_type = "User Access Token" }));
        }
    }
}
