// Stand-in for eBay's REST calls that eBayAPIManagerType makes with the user's bearer token: the Key
// Management API's signing keys (and the checking of the digital signature they make), the
// Taxonomy API (default category tree id, the tree, a category's item aspects) and the Sell Feed
// API's task result files, answered from the data file.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Signers;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;

namespace eBayServer
{
    public partial class eBayServerStandIn
    {
        /// <summary>
        /// A signing key lasts three years, as eBay's do.
        /// </summary>
        private const int SigningKeyLifetimeInDays = 3 * 365;

        /// <summary>
        /// The components that a signature must cover, in this order.
        /// </summary>
        private const string SignedComponents = "(\"x-ebay-signature-key\" \"@method\" \"@path\" \"@authority\")";

        private const string TaxonomyPath = "/commerce/taxonomy/v1/";

        /// <summary>
        /// Headers the answer to the request being answered adds.
        /// </summary>
        private readonly NameValueCollection _answerHeaders = new NameValueCollection();

        /// <summary>
        /// The REST calls made for a user, who is found by the bearer token.
        /// </summary>
        private (int, string, string) AnswerApiCall(HttpListenerRequest request, string body)
        {
            string path = request.Url.AbsolutePath;
            string authorization = request.Headers["Authorization"] ?? "";
            UserDataType user;
            try
            {
                user = Authenticate(authorization.StartsWith("Bearer ") ? authorization.Substring(7) : null);
            }
            catch (eBayErrorException ex)
            {
                return RestError(401, 1001, ex.Message);
            }

            if (request.HttpMethod == "POST" && path == "/developer/key_management/v1/signing_key")
            {
                return CreateSigningKey(body);
            }
            if (request.HttpMethod == "GET" && path == TaxonomyPath + "get_default_category_tree_id")
            {
                SiteDataType site = Data.Sites.FirstOrDefault(candidate => candidate.MarketplaceId != null && candidate.MarketplaceId == request.Headers["X-EBAY-C-MARKETPLACE-ID"]);
                return site == null
                    ? RestError(400, 62001, "The marketplace " + request.Headers["X-EBAY-C-MARKETPLACE-ID"] + " is not supported.")
                    : (200, "application/json", JsonConvert.SerializeObject(new { categoryTreeId = site.ID.ToString() }));
            }
            string[] segments = path.StartsWith(TaxonomyPath + "category_tree/") ? path.Substring(TaxonomyPath.Length).Split('/') : new string[0];
            if (request.HttpMethod == "GET" && (segments.Length == 2 || segments.Length == 3))
            {
                SiteDataType site = Data.Sites.FirstOrDefault(candidate => candidate.ID.ToString() == segments[1]);
                if (site == null)
                {
                    return RestError(404, 62004, "The category tree " + segments[1] + " was not found.");
                }
                return segments.Length == 2 ? AnswerCategoryTree(site) : segments[2] == "get_item_aspects_for_category" ? AnswerAspects(site, request.QueryString["category_id"]) : RestNotFound(request);
            }
            if (request.HttpMethod == "GET" && path.StartsWith("/sell/feed/v1/task/") && path.EndsWith("/download_result_file"))
            {
                return AnswerResultFile(user, path.Split('/')[5]);
            }

            return RestNotFound(request);
        }

        private static (int, string, string) RestError(int status, int errorId, string message)
        {
            return (status, "application/json", JsonConvert.SerializeObject(new { errors = new[] { new { errorId, message } } }));
        }

        private static (int, string, string) RestNotFound(HttpListenerRequest request)
        {
            return RestError(404, 2002, "Resource not found: " + request.HttpMethod + " " + request.Url.AbsolutePath);
        }

        #region Taxonomy

        /// <summary>
        /// The site's categories as a tree below eBay's root category (id 0).
        /// </summary>
        private (int, string, string) AnswerCategoryTree(SiteDataType site)
        {
            object Node(string categoryID, string categoryName, int level, bool isLeaf)
            {
                var children = site.Categories.Where(category => (category.CategoryParentID ?? "0") == categoryID && category.CategoryID != categoryID)
                    .Select(child => Node(child.CategoryID, child.CategoryName, level + 1, child.LeafCategory)).ToArray();
                return new { category = new { categoryId = categoryID, categoryName }, categoryTreeNodeLevel = level, leafCategoryTreeNode = isLeaf, childCategoryTreeNodes = children.Length == 0 ? null : children };
            }

            return (200, "application/json", JsonConvert.SerializeObject(new
            {
                categoryTreeId = site.ID.ToString(),
                applicableMarketplaceIds = new[] { site.MarketplaceId },
                rootCategoryNode = Node("0", "Root", 0, false)
            }, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }));
        }

        /// <summary>
        /// The item aspects of a leaf category of the tree.
        /// </summary>
        private (int, string, string) AnswerAspects(SiteDataType site, string categoryID)
        {
            CategoryDataType category = site.Categories.FirstOrDefault(candidate => candidate.CategoryID == categoryID);
            if (category == null || !category.LeafCategory)
            {
                return RestError(400, 62005, "The category " + categoryID + " is not a leaf category of the tree.");
            }

            return (200, "application/json", JsonConvert.SerializeObject(new
            {
                aspects = category.Aspects.Select(aspect => new
                {
                    localizedAspectName = aspect.Name,
                    aspectConstraint = new { aspectDataType = "STRING", aspectMode = aspect.Mode, aspectRequired = aspect.Required, itemToAspectCardinality = aspect.Cardinality },
                    aspectValues = aspect.Values.Select(value => new { localizedValue = value })
                })
            }));
        }

        #endregion

        /// <summary>
        /// The result file of one of the user's feed tasks, as an attachment.
        /// </summary>
        private (int, string, string) AnswerResultFile(UserDataType user, string taskId)
        {
            FeedTaskDataType task = user.FeedTasks.FirstOrDefault(candidate => candidate.TaskId == taskId);
            if (task == null)
            {
                return RestError(404, 160022, "The task " + taskId + " was not found.");
            }

            _answerHeaders["Content-Disposition"] = "attachment; filename=" + task.FileName;
            return (200, "application/octet-stream", task.Content ?? "");
        }

        #region Digital signatures

        /// <summary>
        /// A new Ed25519 key pair. Its jwe stands for eBay's encrypted public key: the public key and
        /// expiry, sealed with the application's Cert ID, so that any stand-in holding the same
        /// application verifies the signatures made with it.
        /// </summary>
        private (int, string, string) CreateSigningKey(string body)
        {
            var keyRequest = JsonConvert.DeserializeAnonymousType(body, new { signingKeyCipher = "" });
            if (keyRequest?.signingKeyCipher != "ED25519")
            {
                return RestError(400, 230015, "Only the ED25519 cipher is supported.");
            }

            var generator = new Ed25519KeyPairGenerator();
            generator.Init(new Ed25519KeyGenerationParameters(new SecureRandom()));
            AsymmetricCipherKeyPair keyPair = generator.GenerateKeyPair();
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            long expirationTime = now + SigningKeyLifetimeInDays * 86400L;
            string sealedKey = Convert.ToBase64String(((Ed25519PublicKeyParameters)keyPair.Public).GetEncoded()) + "." + expirationTime;
            return (200, "application/json", JsonConvert.SerializeObject(new
            {
                signingKeyId = Guid.NewGuid().ToString("N"),
                signingKeyCipher = "ED25519",
                creationTime = now,
                expirationTime,
                jwe = sealedKey + "." + Seal(sealedKey),
                privateKey = Convert.ToBase64String(PrivateKeyInfoFactory.CreatePrivateKeyInfo(keyPair.Private).GetEncoded()),
                publicKey = Convert.ToBase64String(SubjectPublicKeyInfoFactory.CreateSubjectPublicKeyInfo(keyPair.Public).GetEncoded())
            }));
        }

        private string Seal(string text)
        {
            using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(Data.Application.CertId)))
            {
                return Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(text)));
            }
        }

        /// <summary>
        /// Checks the call's digital signature (RFC 9421): the Signature of the x-ebay-signature-key,
        /// method, path and authority, made with the private key of a signing key this application
        /// was given and that has not expired.
        /// </summary>
        private void VerifySignature(CallContextType call)
        {
            NameValueCollection headers = call.Request.Headers;
            string key = headers["x-ebay-signature-key"] ?? "";
            string signatureInput = headers["Signature-Input"] ?? "";
            string signature = headers["Signature"] ?? "";
            string[] keyParts = key.Split('.');
            if (keyParts.Length != 3 || Seal(keyParts[0] + "." + keyParts[1]) != keyParts[2] || long.Parse(keyParts[1]) <= DateTimeOffset.UtcNow.ToUnixTimeSeconds())
            {
                throw new eBayErrorException("215001", "The x-ebay-signature-key header is missing, not valid or expired.");
            }
            if (!signatureInput.StartsWith("sig1=" + SignedComponents + ";") || !signature.StartsWith("sig1=:") || !signature.EndsWith(":"))
            {
                throw new eBayErrorException("215002", "The Signature-Input or Signature header is missing or not valid.");
            }

            string signatureBase = "\"x-ebay-signature-key\": " + key + "\n"
                + "\"@method\": " + call.Request.HttpMethod + "\n"
                + "\"@path\": " + call.Request.Url.AbsolutePath + "\n"
                + "\"@authority\": " + call.Request.Url.Authority + "\n"
                + "\"@signature-params\": " + signatureInput.Substring("sig1=".Length);
            var verifier = new Ed25519Signer();
            verifier.Init(false, new Ed25519PublicKeyParameters(Convert.FromBase64String(keyParts[0]), 0));
            byte[] signatureBaseBytes = Encoding.UTF8.GetBytes(signatureBase);
            verifier.BlockUpdate(signatureBaseBytes, 0, signatureBaseBytes.Length);
            if (!verifier.VerifySignature(Convert.FromBase64String(signature.Substring(6, signature.Length - 7))))
            {
                throw new eBayErrorException("215003", "Signature validation failed.");
            }
        }

        #endregion
    }
}
