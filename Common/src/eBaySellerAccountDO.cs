using System;

namespace Common
{
    /// <summary>
    /// An eBay seller account as the API calls use it: the user id and the token to call with,
    /// and for an OAuth token the refresh token and both expiry times (UTC).
    /// </summary>
    public partial class eBaySellerAccountDO
    {
        public string eBayUserId { get; set; }

        /// <summary>
        /// The OAuth access token, or the Auth'n'Auth token when IsOAuth2Token is false.
        /// </summary>
        public string AccessToken { get; set; }

        public bool IsOAuth2Token { get; set; }

        public DateTime AccessTokenExpiresAt { get; set; }

        public string RefreshToken { get; set; }

        public DateTime RefreshTokenExpiresAt { get; set; }

        /// <summary>
        /// Set when the access token has been refreshed and not yet saved; cleared once it is.
        /// </summary>
        public bool IsAccessTokenRefreshed { get; set; }
    }
}
