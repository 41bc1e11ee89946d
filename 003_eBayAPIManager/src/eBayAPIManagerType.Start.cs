using System;
using System.Collections.Generic;
using Common;
using eBayAPIManager.ebaySvc;

namespace eBayAPIManager
{
    public partial class eBayAPIManagerType
    {
        /// <summary>
        /// Shared by every manager; the constructor sets it. The static log helpers accept null.
        /// </summary>
        public static LogManagerType LogManager;

        /// <summary>
        /// The Trading API version sent with every Trading call.
        /// </summary>
        internal static readonly string eBayAPIVersion = ApiNonUIConstants.EBAY_API_VERSION;

        private readonly string eBayTradingApiEndPoint;
        private readonly string eBayProductServiceEndPoint;
        private readonly string eBayProductMetdadataServiceEndPoint;
        private readonly string eBaySellerProfilesManagementServiceEndPoint;
        private readonly string eBayShoppingServiceEndPoint;
        private readonly string eBayRestApiBaseAddress;

        private readonly string eBayProductServiceVersion = ApiNonUIConstants.EBAY_PRODUCT_SERVICE_VERSION;
        private readonly string eBayProductMetadataServiceVersion = ApiNonUIConstants.EBAY_PRODUCT_METADATA_SERVICE_VERSION;
        private readonly string eBaySellerProfilesManagementServiceVersion = ApiNonUIConstants.EBAY_SELLER_PROFILES_MGMT_SERVICE_VERSION;
        private readonly string eBayShoppingServiceVersion = ApiNonUIConstants.EBAY_SHOPPING_SERVICE_VERSION;

        private readonly string eBayAppId;
        private readonly string eBayDevId;
        private readonly string eBayCertId;
        private readonly string RuName;

        private eBaySellerAccountDO _sellerAccount;

        /// <summary>
        /// Creates a manager that calls eBay at the addresses and with the keys of
        /// eBayAPISettingsType, as they stand now, on behalf of the seller account.
        /// </summary>
        /// <param name="logManager">becomes the shared LogManager (the jobs that log through its
        /// instance methods need one)</param>
        /// <param name="sellerAccount">the account whose token the calls carry; null for the calls
        /// that need none (GetSessionID, FetchToken, GetUser with a token)</param>
        public eBayAPIManagerType(LogManagerType logManager, eBaySellerAccountDO sellerAccount = null)
        {
            LogManager = logManager;

            eBayTradingApiEndPoint = eBayAPISettingsType.TradingApiEndPoint;
            eBayProductServiceEndPoint = eBayAPISettingsType.ProductServiceEndPoint;
            eBayProductMetdadataServiceEndPoint = eBayAPISettingsType.ProductMetadataServiceEndPoint;
            eBaySellerProfilesManagementServiceEndPoint = eBayAPISettingsType.SellerProfilesManagementServiceEndPoint;
            eBayShoppingServiceEndPoint = eBayAPISettingsType.ShoppingServiceEndPoint;
            eBayRestApiBaseAddress = eBayAPISettingsType.RestApiBaseAddress;

            eBayAppId = eBayAPISettingsType.AppId;
            eBayDevId = eBayAPISettingsType.DevId;
            eBayCertId = eBayAPISettingsType.CertId;
            RuName = eBayAPISettingsType.RuName;

            SellerAccount = sellerAccount;
        }

        /// <summary>
        /// The seller account the calls are made for. Setting an account makes it the shared one
        /// for its eBay user id (mapOfSellerAccountById), which every manager of that user then
        /// calls with, so a token refreshed by one manager is the one all use.
        /// </summary>
        public eBaySellerAccountDO SellerAccount
        {
            get
            {
                return _sellerAccount;
            }
            set
            {
                _sellerAccount = value;
                if (!string.IsNullOrWhiteSpace(value?.eBayUserId))
                {
                    mapOfSellerAccountById[value.eBayUserId] = value;
                }
            }
        }

        #region Sites

        /// <summary>
        /// Each site's SOA global id (X-EBAY-SOA-GLOBAL-ID) and REST marketplace id
        /// (X-EBAY-C-MARKETPLACE-ID). The sites eBay has closed have neither.
        /// </summary>
        private static readonly Dictionary<SiteCodeType, string> mapOfSiteCodeTypeToGlobalId = new Dictionary<SiteCodeType, string>();
        private static readonly Dictionary<SiteCodeType, string> mapOfSiteCodeTypeToMarketplaceId = new Dictionary<SiteCodeType, string>();

        static eBayAPIManagerType()
        {
            AddSite(SiteCodeType.US, 0, "EBAY-US", "EBAY_US");
            AddSite(SiteCodeType.Canada, 2, "EBAY-ENCA", "EBAY_CA");
            AddSite(SiteCodeType.UK, 3, "EBAY-GB", "EBAY_GB");
            AddSite(SiteCodeType.Australia, 15, "EBAY-AU", "EBAY_AU");
            AddSite(SiteCodeType.Austria, 16, "EBAY-AT", "EBAY_AT");
            AddSite(SiteCodeType.Belgium_French, 23, "EBAY-FRBE", "EBAY_BE");
            AddSite(SiteCodeType.France, 71, "EBAY-FR", "EBAY_FR");
            AddSite(SiteCodeType.Germany, 77, "EBAY-DE", "EBAY_DE");
            AddSite(SiteCodeType.eBayMotors, 100, "EBAY-MOTOR", "EBAY_MOTORS_US");
            AddSite(SiteCodeType.Italy, 101, "EBAY-IT", "EBAY_IT");
            AddSite(SiteCodeType.Belgium_Dutch, 123, "EBAY-NLBE", "EBAY_BE");
            AddSite(SiteCodeType.Netherlands, 146, "EBAY-NL", "EBAY_NL");
            AddSite(SiteCodeType.Spain, 186, "EBAY-ES", "EBAY_ES");
            AddSite(SiteCodeType.Switzerland, 193, "EBAY-CH", "EBAY_CH");
            AddSite(SiteCodeType.Taiwan, 196, null, null);
            AddSite(SiteCodeType.HongKong, 201, "EBAY-HK", "EBAY_HK");
            AddSite(SiteCodeType.India, 203, "EBAY-IN", "EBAY_IN");
            AddSite(SiteCodeType.Ireland, 205, "EBAY-IE", "EBAY_IE");
            AddSite(SiteCodeType.Malaysia, 207, "EBAY-MY", "EBAY_MY");
            AddSite(SiteCodeType.CanadaFrench, 210, "EBAY-FRCA", "EBAY_CA");
            AddSite(SiteCodeType.Philippines, 211, "EBAY-PH", "EBAY_PH");
            AddSite(SiteCodeType.Poland, 212, "EBAY-PL", "EBAY_PL");
            AddSite(SiteCodeType.Russia, 215, null, null);
            AddSite(SiteCodeType.Singapore, 216, "EBAY-SG", "EBAY_SG");
            AddSite(SiteCodeType.Sweden, 218, null, null);
            AddSite(SiteCodeType.China, 223, null, null);
        }

        private static void AddSite(SiteCodeType siteCode, long numericSiteId, string globalId, string marketplaceId)
        {
            mapOfSiteCodeTypeToNumericSiteId.Add(siteCode, numericSiteId);
            mapOfNumericSiteIdToSiteCodeType.Add(numericSiteId, siteCode);
            if (globalId != null)
            {
                mapOfSiteCodeTypeToGlobalId.Add(siteCode, globalId);
                mapOfSiteCodeTypeToMarketplaceId.Add(siteCode, marketplaceId);
            }
        }

        /// <summary>
        /// The site's numeric id, which the Trading and Shopping calls send as siteid (US is 0).
        /// </summary>
        private static long GetNumericSiteId(SiteCodeType siteCode)
        {
            if (!mapOfSiteCodeTypeToNumericSiteId.TryGetValue(siteCode, out long numericSiteId))
            {
                throw new ArgumentOutOfRangeException(nameof(siteCode), siteCode, "eBay has no numeric id for this site.");
            }

            return numericSiteId;
        }

        /// <summary>
        /// The site's global id, which the SOA services are told in X-EBAY-SOA-GLOBAL-ID (US is
        /// EBAY-US).
        /// </summary>
        private static string GetGlobalID(SiteCodeType siteCode)
        {
            if (!mapOfSiteCodeTypeToGlobalId.TryGetValue(siteCode, out string globalId))
            {
                throw new ArgumentOutOfRangeException(nameof(siteCode), siteCode, "eBay has no global id for this site.");
            }

            return globalId;
        }

        private static string GetMarketplaceId(SiteCodeType siteCode)
        {
            if (!mapOfSiteCodeTypeToMarketplaceId.TryGetValue(siteCode, out string marketplaceId))
            {
                throw new ArgumentOutOfRangeException(nameof(siteCode), siteCode, "eBay has no marketplace for this site.");
            }

            return marketplaceId;
        }

        #endregion
    }
}
