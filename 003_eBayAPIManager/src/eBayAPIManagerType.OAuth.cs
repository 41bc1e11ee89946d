using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using Common;
using Common.MessageTypes;
using CommunityToolkit.Mvvm.Messaging;
using eBayAPIManager.ebaySvc;
using Newtonsoft.Json;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Signers;
using Org.BouncyCastle.Security;

namespace eBayAPIManager
{
    public partial class eBayAPIManagerType
    {
        /// <summary>
        /// An access token this close to its expiry is refreshed before a call, so that it does not
        /// expire on the way.
        /// </summary>
        private static readonly TimeSpan AccessTokenRefreshMargin = TimeSpan.FromMinutes(5);

        private static readonly HttpClient restApiHttpClient = new HttpClient();

        /// <summary>
        /// The application's signing key for the signed calls; created on first use.
        /// </summary>
        private static SigningKey signingKey;
        private static readonly object _signingKeyLock = new object();

        #region OAuth

        /// <summary>
        /// Refreshes the seller account's OAuth access token at the token endpoint when it has
        /// expired or is about to (or always, with force), stores the new token and its expiry on
        /// the account, marks it refreshed and sends AccessTokenUpdatedMessage so that the database
        /// manager saves it. An Auth'n'Auth token, or an account without a refresh token, is left
        /// as it is. A refusal (for example invalid_grant, when the seller must sign in again) is
        /// thrown with the endpoint's answer.
        /// </summary>
        private void RefreshAccessToken(bool force = false)
        {
            eBaySellerAccountDO sellerAccount = SellerAccount;
            if (sellerAccount == null || !sellerAccount.IsOAuth2Token || string.IsNullOrWhiteSpace(sellerAccount.RefreshToken))
            {
                return;
            }

            // Under _lock, so that of several managers of one account only the first refreshes
            // and the others find the new token.
            lock (_lock)
            {
                if (!force && sellerAccount.AccessTokenExpiresAt > DateTime.UtcNow.Add(AccessTokenRefreshMargin))
                {
                    return;
                }

                string requestURL = IsNotInProductionEnvironment() ? ApiNonUIConstants.SBOX_ACCESS_TOKEN_ENDPOINT : ApiNonUIConstants.PROD_ACCESS_TOKEN_ENDPOINT;
                OAuthApiResponse tokenResponse;
                using (var request = new HttpRequestMessage(HttpMethod.Post, GetRestApiUri(requestURL)))
                {
                    request.Headers.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(encoding.GetBytes(eBayAppId + ":" + eBayCertId)));
                    request.Content = new FormUrlEncodedContent(new Dictionary<string, string>
                    {
                        { "grant_type", "refresh_token" },
                        { "refresh_token", sellerAccount.RefreshToken },
                        { "scope", string.Join(" ", listOfScopes) }
                    });
                    (byte[] responseBody, _) = SendRestApiRequest(request);
                    tokenResponse = JsonConvert.DeserializeObject<OAuthApiResponse>(encoding.GetString(responseBody));
                }

                if (string.IsNullOrWhiteSpace(tokenResponse?.AccessToken))
                {
                    throw new InvalidOperationException("No access token came back for " + sellerAccount.eBayUserId + ": " + tokenResponse?.Error + " " + tokenResponse?.ErrorMessage);
                }

                DateTime now = DateTime.UtcNow;
                sellerAccount.AccessToken = tokenResponse.AccessToken;
                sellerAccount.AccessTokenExpiresAt = now.AddSeconds(tokenResponse.ExpiresIn);
                if (!string.IsNullOrWhiteSpace(tokenResponse.RefreshToken))
                {
                    sellerAccount.RefreshToken = tokenResponse.RefreshToken;
                    sellerAccount.RefreshTokenExpiresAt = now.AddSeconds(tokenResponse.RefreshTokenExpiresIn);
                }
                sellerAccount.IsAccessTokenRefreshed = true;
            }

            LogManagerType.LogAPICalls(LogManager, "Access token refreshed for " + sellerAccount.eBayUserId + ".");
            WeakReferenceMessenger.Default.Send(new AccessTokenUpdatedMessage(sellerAccount));
        }

        #endregion

        #region REST calls

        /// <summary>
        /// Makes a REST call and returns the response body as text (JSON for the eBay REST APIs).
        /// See ExecuteRestApiCallReturningRawResponseNew.
        /// </summary>
        private string ExecuteRestApiCallNew(SiteCodeType? siteCode, string requestURL, HttpMethodEnum httpMethod, object requestBody = null, Dictionary<string, string> requestHeaders = null)
        {
            (byte[] responseBody, _) = ExecuteRestApiCallReturningRawResponseNew(siteCode, requestURL, httpMethod, requestBody, requestHeaders);
            return encoding.GetString(responseBody);
        }

        /// <summary>
        /// Makes a REST call on behalf of the seller account, whose OAuth token is refreshed first if
        /// need be and sent as the bearer token. The site, when given, goes in
        /// X-EBAY-C-MARKETPLACE-ID; a body that is not a string is sent as JSON; the caller's
        /// headers are added last and win. The call goes to the REST base address of the settings
        /// when one is set. A status other than 2xx is thrown with the response body.
        /// </summary>
        /// <returns>the response body and headers, the header names in lower case</returns>
        private (byte[], Dictionary<string, string>) ExecuteRestApiCallReturningRawResponseNew(SiteCodeType? siteCode, string requestURL, HttpMethodEnum httpMethod, object requestBody = null, Dictionary<string, string> requestHeaders = null)
        {
            RefreshAccessToken();

            using (var request = new HttpRequestMessage(new HttpMethod(httpMethod.ToString()), GetRestApiUri(requestURL)))
            {
                if (SellerAccount != null)
                {
                    request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", SellerAccount.AccessToken);
                }

                if (siteCode.HasValue)
                {
                    request.Headers.Add("X-EBAY-C-MARKETPLACE-ID", GetMarketplaceId(siteCode.Value));
                }

                if (requestBody != null)
                {
                    request.Content = new StringContent(requestBody as string ?? JsonConvert.SerializeObject(requestBody), encoding, "application/json");
                }

                if (requestHeaders != null)
                {
                    foreach (KeyValuePair<string, string> header in requestHeaders)
                    {
                        // Content headers belong to the body; a request without one has none.
                        if (header.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
                        {
                            request.Content?.Headers.Remove(header.Key);
                            request.Content?.Headers.TryAddWithoutValidation(header.Key, header.Value);
                        }
                        else
                        {
                            request.Headers.Remove(header.Key);
                            request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                        }
                    }
                }

                return SendRestApiRequest(request);
            }
        }

        /// <summary>
        /// The URL itself, or, when the settings name a REST base address, the URL's path and query
        /// on that address.
        /// </summary>
        private Uri GetRestApiUri(string requestURL)
        {
            if (string.IsNullOrWhiteSpace(eBayRestApiBaseAddress))
            {
                return new Uri(requestURL);
            }

            return new Uri(eBayRestApiBaseAddress.TrimEnd('/') + new Uri(requestURL).PathAndQuery);
        }

        private static (byte[], Dictionary<string, string>) SendRestApiRequest(HttpRequestMessage request)
        {
            using (HttpResponseMessage response = restApiHttpClient.SendAsync(request).GetAwaiter().GetResult())
            {
                byte[] responseBody = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                if (!response.IsSuccessStatusCode)
                {
                    throw new HttpRequestException(request.Method + " " + request.RequestUri.AbsolutePath + " returned " + (int)response.StatusCode + " " + response.ReasonPhrase + ": " + encoding.GetString(responseBody));
                }

                Dictionary<string, string> responseHeaders = response.Headers.Concat(response.Content.Headers)
                    .ToDictionary(header => header.Key.ToLowerInvariant(), header => string.Join(",", header.Value));
                return (responseBody, responseHeaders);
            }
        }

        #endregion

        #region Digital signature

        /// <summary>
        /// Signs the GetAccount call as eBay asks of calls made for EU and UK sellers (eBay ignores
        /// the signature for the others): the x-ebay-signature-key, Signature-Input and Signature
        /// headers, an Ed25519 signature (RFC 9421) over the key, method, path and authority. The
        /// application's signing key is created through the Key Management API on first use and
        /// kept for later calls.
        /// </summary>
        /// <returns>the signing key when this call created it, otherwise null</returns>
        private SigningKey AddSignatureHeaders(eBayAPIInterfaceServiceEx clientService, GetAccountRequestType apiRequest, SiteCodeType eBaySiteId)
        {
            SigningKey createdSigningKey = null;
            SigningKey key;
            lock (_signingKeyLock)
            {
                if (signingKey == null || signingKey.ExpirationTime <= DateTimeOffset.UtcNow.ToUnixTimeSeconds())
                {
                    string requestURL = $"https://apiz.{(IsNotInProductionEnvironment() ? "sandbox." : "")}ebay.com/developer/key_management/v1/signing_key";
                    string container = ExecuteRestApiCallNew(null, requestURL, HttpMethodEnum.POST, new CreateSigningKeyRequest { SigningKeyCipher = "ED25519" });
                    signingKey = createdSigningKey = JsonConvert.DeserializeObject<SigningKey>(container);
                }
                key = signingKey;
            }

            // SOAP calls are always POSTed; the request object does not know it yet.
            Uri requestUri = clientService.request.RequestUri;
            string signatureParams = "(\"x-ebay-signature-key\" \"@method\" \"@path\" \"@authority\");created=" + DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            string signatureBase = "\"x-ebay-signature-key\": " + key.Jwe + "\n"
                + "\"@method\": POST\n"
                + "\"@path\": " + requestUri.AbsolutePath + "\n"
                + "\"@authority\": " + requestUri.Authority + "\n"
                + "\"@signature-params\": " + signatureParams;

            // The private key is PKCS#8, in base64, possibly with PEM armour.
            string privateKeyBase64 = string.Concat(key.PrivateKey.Split('\n').Where(line => !line.StartsWith("-----")).Select(line => line.Trim()));
            AsymmetricKeyParameter privateKey = PrivateKeyFactory.CreateKey(Convert.FromBase64String(privateKeyBase64));
            var signer = new Ed25519Signer();
            signer.Init(true, privateKey);
            byte[] signatureBaseBytes = encoding.GetBytes(signatureBase);
            signer.BlockUpdate(signatureBaseBytes, 0, signatureBaseBytes.Length);

            clientService.SetHeader("x-ebay-signature-key", key.Jwe);
            clientService.SetHeader("Signature-Input", "sig1=" + signatureParams);
            clientService.SetHeader("Signature", "sig1=:" + Convert.ToBase64String(signer.GenerateSignature()) + ":");
            return createdSigningKey;
        }

        #endregion
    }
}
