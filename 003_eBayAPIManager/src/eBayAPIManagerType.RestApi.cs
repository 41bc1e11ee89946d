/*
 * Holds the REST side of eBayAPIManagerType and the static state shared by the whole partial
 * class. Each REST method builds an api.ebay.com URL, adding "sandbox." when
 * IsNotInProductionEnvironment returns true. It sends the request through ExecuteRestApiCallNew or
 * ExecuteRestApiCallReturningRawResponseNew. It then parses the returned text as JSON into a
 * model, or, for feed results, writes the raw bytes to a file. The static fields serve every
 * instance: lookup maps, OAuth scopes, call-name enums, locks, messages and download constants.
 * The trailing classes are Json.NET models for signing keys.
 */
using CommunityToolkit.Mvvm.Messaging;
using Newtonsoft.Json;
using Org.BouncyCastle.Utilities;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Security;
using System.Text;
using Common;
using Common.eBayRestApiModels;
using eBayAPIManager.ebaySvc;
using Newtonsoft.Json.Linq;

namespace eBayAPIManager
{
    /// <summary>
    /// eBayAPIManager implements wrappers for eBay API functions.
    /// </summary>
    public partial class eBayAPIManagerType
    {


        #region OAuth API methods for Sell Feed Api

        /// <summary>
        ///  This method retrieves the result of an operation that results in an output file, such as reportUserProgram, subscribe, and so on. You can retrieve data from any type of feed task as long as it produces a result file.
        ///  For feed tasks that use one of the bulk OAuth calls, such as bulkUpdatePriceQuantity, bulkMigrateListing and bulkCreateOffer, you can download results, which
        ///  include error output, successful output, and summary output. One or several of these result output files might be available depending on the output of the input feed.
        /// </summary>
        /// <param name="taskId">The identifier of the target task. Supply the taskId value as a URI path parameter. Max length: 50</param>
        public string DownloadResultFile(string taskId)
        {
            string requestURL = $"https://api.{(IsNotInProductionEnvironment() ? "sandbox." : "")}ebay.com/sell/feed/v1/task/{taskId}/download_result_file";
            // Asks for a binary body, since the result file comes back as raw bytes rather than
            // JSON.
            Dictionary<string, string> dictionaryOfRequestHeaders = new Dictionary<string, string>()
            {
                { "Accept", "application/octet-stream" }
            };
            (byte[] responseBody, Dictionary<string, string> responseHeaders) = ExecuteRestApiCallReturningRawResponseNew(null, requestURL, HttpMethodEnum.GET, null, dictionaryOfRequestHeaders);
            // Files go to a fixed Jobs folder under the user profile; the trailing backslash lets
            // the file name be appended below by plain concatenation.
            string workingDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), @"DordaNix\Jobs\");
            // CreateDirectory also creates any missing parent folders.
            if (!Directory.Exists(workingDirectory))
            {
                Directory.CreateDirectory(workingDirectory);
            }
            string downloadedFileName = null;
            // Matches only the exact lowercase key, unless the returned dictionary uses a
            // case-insensitive comparer; with no match, the name falls back to test.zip.
            if (responseHeaders.ContainsKey(ContentDisposition))
            {
                string contentDisposition = responseHeaders[ContentDisposition];
                int index = contentDisposition.IndexOf(FilenameEquals);
                if (index != -1)
                {
                    // Takes everything after "filename=" up to the end of the header, so any later
                    // parameters come along too; for example, attachment; filename=report.zip
                    // gives report.zip.
                    downloadedFileName = contentDisposition.Substring(index + FilenameEquals.Length);
                }
            }
            if (downloadedFileName == null)
            {
                downloadedFileName = "test.zip";
            }
            // Every character reported by Path.GetInvalidFileNameChars becomes '_', path
            // separators included; on Windows, a quoted name such as "a.zip" becomes _a.zip_.
            downloadedFileName = SanitizeFilename(downloadedFileName);
            downloadedFileName = workingDirectory + downloadedFileName;
            // WriteAllBytes overwrites any existing file with the same name in that folder.
            File.WriteAllBytes(downloadedFileName, responseBody);
            return downloadedFileName;
        }

        // Helper method to sanitize filenames
        private static string SanitizeFilename(string filename)
        {
            char[] invalidChars = Path.GetInvalidFileNameChars();
            // Each pass swaps one character for another, so the result always has the same length
            // as the input.
            foreach (char c in invalidChars)
            {
                filename = filename.Replace(c, '_');
            }

            return filename;
        }

        /// <summary>
        /// Builds a multipart/form-data body with one part named file: the boundary line, the part
        /// headers, a blank line, the raw bytes, then the closing boundary. The request's
        /// Content-Type must name the same boundary. With boundary b1 and file x.csv, the body
        /// starts --b1 followed by CRLF and the Content-Disposition line, and ends with CRLF --b1--
        /// CRLF.
        /// </summary>
        private static byte[] GetMultipartFormData(Model.UploadFileRequest fileToUpload, string boundary)
        {
            byte[] multipartFormDataBinary = null;
            using (Stream formDataStream = new System.IO.MemoryStream())
            {
                string header = "--" + boundary + "\r\nContent-Disposition: form-data; name=\"file\"; filename=\"" + fileToUpload.FileName + "\";\r\ntype=\"form-data\"\r\n\r\n";
                // The text is encoded as UTF-8, so a non-ASCII file name takes more bytes than it
                // has characters; GetByteCount supplies that byte length.
                formDataStream.Write(encoding.GetBytes(header), 0, encoding.GetByteCount(header));
                // The file bytes are copied unchanged; a null File throws when its Length is read.
                formDataStream.Write(fileToUpload.File, 0, fileToUpload.File.Length);

                string footer = "\r\n--" + boundary + "--\r\n";
                formDataStream.Write(encoding.GetBytes(footer), 0, encoding.GetByteCount(footer));
                // Rewinds to the start so the whole stream can be read into an array of exactly
                // its length.
                formDataStream.Position = 0;
                multipartFormDataBinary = new byte[formDataStream.Length];
                formDataStream.Read(multipartFormDataBinary, 0, multipartFormDataBinary.Length);
                formDataStream.Close();
            }

            return multipartFormDataBinary;
        }
        #endregion

        #region Sell Metadata API
        /// <summary>
        /// This method generates a default category tree ID for the eBay marketplace specified in the X-EBAY-C-MARKETPLACE-ID header.
        /// </summary>
        public BaseCategoryTree GetDefaultCategoryTreeId(ebaySvc.SiteCodeType siteCode)
        {
            string requestURL = $"https://api.{(IsNotInProductionEnvironment() ? "sandbox." : "")}ebay.com/commerce/taxonomy/v1/get_default_category_tree_id";
            // Only this method passes a site code in the first argument; the other REST calls here
            // pass null.
            object container = ExecuteRestApiCallNew(siteCode, requestURL, HttpMethodEnum.GET, null, null);
            // The call's result is turned back into text and parsed, so its ToString must yield
            // the JSON body.
            return JsonConvert.DeserializeObject<BaseCategoryTree>(container.ToString());
        }

        /// <summary>
        /// Returns the category hierarchy of a specified category tree.
        /// 
        /// For clients supporting with other categories based on a countries unique legal requirement (e.g. Germany).
        /// they need to request individually the categories by ID, using the get_categories_by_id call in this service.
        /// Note that calling get_category_tree once will achieve the same goal for all supported sites.
        /// This call uses the following parameter.
        /// 
        /// For an overview of using the Taxonomy API, see Taxonomy enhancements
        /// </summary>
        /// <param name="categoryTreeId">The unique identifier of the category tree requested. Max length: 10.</param>
        public CategoryTree GetCategoryTree(string categoryTreeId)
        {
            var baseRequestUrl = $"https://api.{(IsNotInProductionEnvironment() ? "sandbox." : "")}ebay.com/commerce/taxonomy/v1";
            // categoryTreeId is inserted into the path as given, without escaping.
            var requestURL = $"{baseRequestUrl}/category_tree/{categoryTreeId}";
            object container = ExecuteRestApiCallNew(null, requestURL, HttpMethodEnum.GET, null, null);
            return JsonConvert.DeserializeObject<CategoryTree>(container.ToString());
        }

        public AspectMetadata GetItemAspectsForCategory(string categoryId, string categoryTreeId)
        {
            // Neither id is escaped; tree 0 and category 123 give
            // .../category_tree/0/get_item_aspects_for_category?category_id=123.
            var requestURL = $"https://api.{(IsNotInProductionEnvironment() ? "sandbox." : "")}ebay.com/commerce/taxonomy/v1/category_tree/{categoryTreeId}/get_item_aspects_for_category?category_id={categoryId}";
            // An empty header dictionary is passed here, where the other GET calls pass null.
            Dictionary<string, string> dictionaryOfRequestHeaders = new Dictionary<string, string>();
            object container = ExecuteRestApiCallNew(null, requestURL, HttpMethodEnum.GET, null, dictionaryOfRequestHeaders);
            return JsonConvert.DeserializeObject<AspectMetadata>(container.ToString());
        }
        #endregion

        /// <summary>
        /// Static and concurrent, so every manager instance shares this map across threads.
        /// </summary>
        private static readonly ConcurrentDictionary<string, eBaySellerAccountDO> mapOfSellerAccountById = new();

        /// <summary>
        /// A plain Dictionary, unlike the concurrent maps here, so writes from several threads need
        /// outside locking; it is not readonly, so the field itself can be replaced.
        /// </summary>
        internal static Dictionary<ebaySvc.SiteCodeType, long> mapOfSiteCodeTypeToNumericSiteId = new Dictionary<ebaySvc.SiteCodeType, long>();
        /// <summary>
        /// Keyed the opposite way to the map above: from the numeric site id to the site code.
        /// </summary>
        internal static Dictionary<long, ebaySvc.SiteCodeType> mapOfNumericSiteIdToSiteCodeType = new Dictionary<long, ebaySvc.SiteCodeType>();


        /// <summary>
        /// The readonly modifier fixes only the reference, so the contents of the list can still
        /// change.
        /// </summary>
        private static readonly List<String> listOfScopes = new List<string>
        {
            "https://api.ebay.com/oauth/api_scope",
            "https://api.ebay.com/oauth/api_scope/sell.marketing",
            "https://api.ebay.com/oauth/api_scope/sell.inventory",
            "https://api.ebay.com/oauth/api_scope/sell.account",
            "https://api.ebay.com/oauth/api_scope/sell.fulfillment",
            "https://api.ebay.com/oauth/api_scope/sell.analytics.readonly",
            "https://api.ebay.com/oauth/api_scope/commerce.identity.readonly",
            "https://api.ebay.com/oauth/api_scope/sell.finances",
        };


        private enum ItemListType
        {
            ActiveList,
            DeletedFromSoldList,
            DeletedFromUnsoldList,
            ScheduledList,
            SoldList,
            UnsoldList,

        }

        /// <summary>
        /// ToString on a value returns the member name exactly as spelled, mixed casing included.
        /// </summary>
        private enum eBayAPICallName
        {
            GetCharities,
            GeteBayOfficialTime,
            GeteBayDetails,

            GetCategories,
            GetCategoryFeatures,
            GetCategorySpecifics,
            GetSellerList,
            GetItem,
            GetBestOffers,
            GetDescriptionTemplates,

            GetOrders,

            GetSessionID,
            FetchToken,
            GetUserPreferences,
            GetUser,

            GetCategoryMappings,

            findProducts,
            getProductSearchNames,
            VerifyAddItem,

            AddItem,
            VerifyRelistItem,
            ReviseItem,
            RelistItem,

            GetAccount,
            RespondToBestOffer,
            GetStore,
            GetMyeBaySelling,
            getSellerProfiles,
            ReviseFixedPriceItem,
            removeProfile,
            addSellerProfile,
            setSellerProfile,
            getProductDetails,
            GetCategory2CS,
            GetSuggestedCategories,
            ReviseCheckoutStatus,
            CompleteSale,
            LeaveFeedback,
            GetFeedback,
            AddOrder,
            GetSellerEvents,
            EndItem,
            SendInvoice,
            GetAllBidders,
            GetMyMessages, AddDispute, GetDispute, GetUserDisputes, GetApiAccessRules,
            GetShippingDiscountProfiles,
            AddToItemDescription,
            AddFixedPriceItem,
            RelistFixedPriceItem,
            createUploadJob,
            startUploadJob,
            startDownloadJob,
            getJobStatus,
            uploadFile,
            abortJob,
            getJobs,
            downloadFile,
            GetPromotionalSaleDetails,
            SetPromotionalSale, SetPromotionalSaleListings,
            findCompatibilitiesBySpecification,
            GetPrivilege
        }

        private enum eBayAPIProductMetadataCallName
        {
            getCompatibilitySearchDataVersion,
            getCompatibilitySearchNames,
            getCompatibilitySearchValuesBulk
        }


        /// <summary>
        /// This lock and _lock below are static, so all instances lock on the same objects.
        /// </summary>
        private static readonly object _xmlLogFileNameLock = new object();



        private static readonly object _lock = new object();


        /// <summary>
        /// These fixed message texts are shared by all instances, since the fields are static.
        /// </summary>
        private static readonly String INTERNAL_ERROR_TO_APPLICATION = "Internal error to the application.";


        private static readonly string API_CALL_USAGE_LIMIT_REACHED = "Call usage limit has been reached.";

        private static readonly string ExpiredIAFToken = "Expired IAF token.";

        #region Support for per user credentials

        /// <summary>
        /// Maps a string id to a manager instance; being static and concurrent, it is shared safely
        /// across threads by every instance.
        /// </summary>
        private static readonly ConcurrentDictionary<string, eBayAPIManagerType> mapOfApiManagerById = new();

        #endregion


        /// <summary>
        /// Encodes the multipart header and footer text in GetMultipartFormData.
        /// </summary>
        private static readonly System.Text.Encoding encoding = System.Text.Encoding.UTF8;


        /// <summary>
        /// These are the lowercase header key that DownloadResultFile looks up and the marker after
        /// which it reads the file name.
        /// </summary>
        private static readonly string ContentDisposition = "content-disposition";
        private static readonly string FilenameEquals = "filename=";
    }

    /// <summary>
    /// Json.NET model for a list of signing keys; unknown JSON properties land in
    /// AdditionalProperties.
    /// </summary>
    public class QuerySigningKeysResponse
    {
        /// <summary>
        /// In these models, DisallowNull lets a property be absent but rejects an explicit null on
        /// read, and Ignore skips nulls on write.
        /// </summary>
        [JsonProperty("signingKeys", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
        public ICollection<SigningKey> SigningKeys { get; set; }

        private IDictionary<string, object> _additionalProperties;

        [JsonExtensionData]
        public IDictionary<string, object> AdditionalProperties
        {
            get { return _additionalProperties ?? (_additionalProperties = new Dictionary<string, object>()); }
            set { _additionalProperties = value; }
        }
    }

    /// <summary>
    /// Both times are read as int, so a JSON value outside the Int32 range fails to parse.
    /// </summary>
    public class SigningKey
    {
        [JsonProperty("creationTime", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
        public int CreationTime { get; set; }

        [JsonProperty("expirationTime", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
        public int ExpirationTime { get; set; }

        [JsonProperty("jwe", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
        public string Jwe { get; set; }

        [JsonProperty("privateKey", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
        public string PrivateKey { get; set; }

        [JsonProperty("publicKey", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
        public string PublicKey { get; set; }

        [JsonProperty("signingKeyCipher", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
        public string SigningKeyCipher { get; set; }

        [JsonProperty("signingKeyId", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
        public string SigningKeyId { get; set; }

        private IDictionary<string, object> _additionalProperties;

        [JsonExtensionData]
        public IDictionary<string, object> AdditionalProperties
        {
            get { return _additionalProperties ?? (_additionalProperties = new Dictionary<string, object>()); }
            set { _additionalProperties = value; }
        }
    }

    /// <summary>
    /// Request body carrying the signing key cipher plus any extra properties placed in
    /// AdditionalProperties.
    /// </summary>
    public class CreateSigningKeyRequest
    {

        [JsonProperty("signingKeyCipher", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
        public string SigningKeyCipher { get; set; }

        private IDictionary<string, object> _additionalProperties;

        [JsonExtensionData]
        public IDictionary<string, object> AdditionalProperties
        {
            get { return _additionalProperties ?? (_additionalProperties = new Dictionary<string, object>()); }
            set { _additionalProperties = value; }
        }
    }
}
