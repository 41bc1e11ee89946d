using Newtonsoft.Json;
using System;

namespace eBayAPIManager
{
    /// <summary>
    /// Raw token endpoint JSON. On failure only error and error_description are filled, so check
    /// Error before using the tokens.
    /// </summary>
    public class OAuthApiResponse
    {
        /// <summary>
        /// The unique OAuth token. This token should be persisted by the eBay Seller.
        /// </summary>

        [JsonProperty(PropertyName = "access_token")]
        public string AccessToken { get; set; }

        /// <summary>
        /// The number of seconds until the system generated application token returned in the access_token element
        /// expires. You do not receive an application refresh token and must get a new application token after this
        /// one expires.
        /// </summary>
        [JsonProperty(PropertyName = "expires_in")]
        public Int32 ExpiresIn { get; set; }

        /// <summary>
        /// Present only when a user token is granted, not for application tokens.
        /// </summary>
        [JsonProperty(PropertyName = "refresh_token")]
        public string RefreshToken { get; set; } // on success it will appear.

        /// <summary>
        /// The number of seconds until the refresh token expires. Currently, the value is 18 months.
        /// </summary>
        /// 
        [JsonProperty(PropertyName = "refresh_token_expires_in")]
        public Int32 RefreshTokenExpiresIn { get; set; } // on success it will appear.

        /// <summary>
        /// The string value Bearer. The seller or application should use an HTTP header of Authorization: Bearer [access_token value].
        /// </summary>
        [JsonProperty(PropertyName = "token_type")]
        public string TokenType { get; set; }

        /// <summary>
        /// Filled from the endpoint's error code when the request fails.
        /// </summary>
        [JsonProperty(PropertyName = "error")]
        public string Error { get; set; }

        [JsonProperty(PropertyName = "error_description")]
        public string ErrorMessage { get; set; }

        /// <summary>
        /// Not mapped from JSON; holds the unparsed body for diagnostics.
        /// </summary>
        public string RawResponse { get; set; }
    }

    #region classification of OAUTH response

    /// <summary>
    /// Parsed token result with expiry times made absolute. ErrorMessage is set instead of the
    /// tokens when the request failed.
    /// </summary>
    public class OAuthResponse
    {
        public OAuthToken AccessToken { get; set; }

        public OAuthToken RefreshToken { get; set; }

        public string ErrorMessage { get; set; }
    }

    public class OAuthToken
    {
        public string Token { get; set; }

        /// <summary>
        /// Absolute moment of expiry, worked out from expires_in seconds. For example, 7200 seconds
        /// after issue gives two hours later.
        /// </summary>
        public DateTime ExpiresOn { get; set; }

        public TokenType TokenType { get; set; }
    }

    #endregion classification of OAUTH response

}
