// Stand-in for the request and response classes of eBay's Trading API proxy (generated from
// eBaySvc.wsdl, namespace urn:ebay:apis:eBLBaseComponents), which is not in the repository: one
// pair per operation that 003 calls, with the members the code sets and reads and the main payload
// of each response.
using System;
using System.Xml.Serialization;

namespace eBayAPIManager.ebaySvc
{
    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class AddFixedPriceItemRequestType : AbstractRequestType
    {
        public ItemType Item { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class AddFixedPriceItemResponseType : AbstractResponseType
    {
        public string ItemID { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class AddItemRequestType : AbstractRequestType
    {
        public ItemType Item { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class AddItemResponseType : AbstractResponseType
    {
        public string ItemID { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class AddOrderRequestType : AbstractRequestType
    {
        public OrderType Order { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class AddOrderResponseType : AbstractResponseType
    {
        public string OrderID { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class AddToItemDescriptionRequestType : AbstractRequestType
    {
        public string ItemID { get; set; }

        public string Description { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class AddToItemDescriptionResponseType : AbstractResponseType
    {
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class CompleteSaleRequestType : AbstractRequestType
    {
        public string OrderID { get; set; }

        public string OrderLineItemID { get; set; }

        public bool Paid { get; set; }
        [XmlIgnore] public bool PaidSpecified { get; set; }

        public bool Shipped { get; set; }
        [XmlIgnore] public bool ShippedSpecified { get; set; }

        public ShipmentType Shipment { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class CompleteSaleResponseType : AbstractResponseType
    {
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class EndItemRequestType : AbstractRequestType
    {
        public string ItemID { get; set; }

        public EndReasonCodeType EndingReason { get; set; }
        [XmlIgnore] public bool EndingReasonSpecified { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class EndItemResponseType : AbstractResponseType
    {
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class FetchTokenRequestType : AbstractRequestType
    {
        public string SessionID { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class FetchTokenResponseType : AbstractResponseType
    {
        public string eBayAuthToken { get; set; }

        public DateTime HardExpirationTime { get; set; }
        [XmlIgnore] public bool HardExpirationTimeSpecified { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class GetAccountRequestType : AbstractRequestType
    {
        public AccountHistorySelectionCodeType AccountHistorySelection { get; set; }
        [XmlIgnore] public bool AccountHistorySelectionSpecified { get; set; }

        public DateTime BeginDate { get; set; }
        [XmlIgnore] public bool BeginDateSpecified { get; set; }

        public DateTime EndDate { get; set; }
        [XmlIgnore] public bool EndDateSpecified { get; set; }

        public PaginationType Pagination { get; set; }

        public AccountEntrySortTypeCodeType AccountEntrySortType { get; set; }
        [XmlIgnore] public bool AccountEntrySortTypeSpecified { get; set; }

        public bool IncludeConversionRate { get; set; }
        [XmlIgnore] public bool IncludeConversionRateSpecified { get; set; }

        public string ItemID { get; set; }

        public bool IncludeNettedEntries { get; set; }
        [XmlIgnore] public bool IncludeNettedEntriesSpecified { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class GetAccountResponseType : AbstractResponseType
    {
        /// <summary>
        /// This stub's response holds only the entry list. The Trading API's GetAccount response
        /// also carries account-level members such as AccountSummary and Currency.
        /// </summary>
        [XmlArrayItem("AccountEntry", IsNullable = false)]
        public AccountEntryType[] AccountEntries { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class GetAllBiddersRequestType : AbstractRequestType
    {
        public string ItemID { get; set; }

        /// <summary>
        /// The matching response class in this stub has no members. The Trading API's GetAllBidders
        /// response returns the bids in ItemBidArray.
        /// </summary>
        public GetAllBiddersModeCodeType CallMode { get; set; }
        [XmlIgnore] public bool CallModeSpecified { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class GetAllBiddersResponseType : AbstractResponseType
    {
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class GetBestOffersRequestType : AbstractRequestType
    {
        public string ItemID { get; set; }

        public string BestOfferID { get; set; }

        public BestOfferStatusCodeType BestOfferStatus { get; set; }
        [XmlIgnore] public bool BestOfferStatusSpecified { get; set; }

        public PaginationType Pagination { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class GetBestOffersResponseType : AbstractResponseType
    {
        [XmlArrayItem("BestOffer", IsNullable = false)]
        public BestOfferType[] BestOfferArray { get; set; }

        public ItemBestOffersArrayType ItemBestOffersArray { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class GetCategoriesRequestType : AbstractRequestType
    {
        public string CategorySiteID { get; set; }

        [XmlElement("CategoryParent")]
        public string[] CategoryParent { get; set; }

        /// <summary>
        /// The GetCategories response class in this stub is empty. In the Trading API it returns
        /// the categories in CategoryArray, along with CategoryCount.
        /// </summary>
        public bool ViewAllNodes { get; set; }
        [XmlIgnore] public bool ViewAllNodesSpecified { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class GetCategoriesResponseType : AbstractResponseType
    {
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class GetCategoryFeaturesRequestType : AbstractRequestType
    {
        public string CategoryID { get; set; }

        public bool ViewAllNodes { get; set; }
        [XmlIgnore] public bool ViewAllNodesSpecified { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class GetCategoryFeaturesResponseType : AbstractResponseType
    {
        [XmlElement("Category")]
        public CategoryFeatureType[] Category { get; set; }

        public SiteDefaultsType SiteDefaults { get; set; }

        public FeatureDefinitionsType FeatureDefinitions { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class GetCategoryMappingsRequestType : AbstractRequestType
    {
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class GetCategoryMappingsResponseType : AbstractResponseType
    {
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class GetDescriptionTemplatesRequestType : AbstractRequestType
    {
        public string CategoryID { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class GetDescriptionTemplatesResponseType : AbstractResponseType
    {
        [XmlElement("DescriptionTemplate")]
        public DescriptionTemplateType[] DescriptionTemplate { get; set; }

        [XmlElement("ThemeGroup")]
        public ThemeGroupType[] ThemeGroup { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class GetFeedbackRequestType : AbstractRequestType
    {
        public FeedbackTypeCodeType FeedbackType { get; set; }
        [XmlIgnore] public bool FeedbackTypeSpecified { get; set; }

        public PaginationType Pagination { get; set; }

        public string OrderLineItemID { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class GetFeedbackResponseType : AbstractResponseType
    {
        [XmlArrayItem("FeedbackDetail", IsNullable = false)]
        public FeedbackDetailType[] FeedbackDetailArray { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class GetItemRequestType : AbstractRequestType
    {
        public string ItemID { get; set; }

        public bool IncludeWatchCount { get; set; }
        [XmlIgnore] public bool IncludeWatchCountSpecified { get; set; }

        public bool IncludeCrossPromotion { get; set; }
        [XmlIgnore] public bool IncludeCrossPromotionSpecified { get; set; }

        public bool IncludeItemSpecifics { get; set; }
        [XmlIgnore] public bool IncludeItemSpecificsSpecified { get; set; }

        public bool IncludeTaxTable { get; set; }
        [XmlIgnore] public bool IncludeTaxTableSpecified { get; set; }

        public bool IncludeItemCompatibilityList { get; set; }
        [XmlIgnore] public bool IncludeItemCompatibilityListSpecified { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class GetItemResponseType : AbstractResponseType
    {
        public ItemType Item { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class GetMyMessagesRequestType : AbstractRequestType
    {
        [XmlArrayItem("MessageID", IsNullable = false)]
        public string[] MessageIDs { get; set; }

        public DateTime StartTime { get; set; }
        [XmlIgnore] public bool StartTimeSpecified { get; set; }

        public DateTime EndTime { get; set; }
        [XmlIgnore] public bool EndTimeSpecified { get; set; }

        /// <summary>
        /// The GetMyMessages response class in this stub has no members. The Trading API's response
        /// returns Summary and Messages.
        /// </summary>
        public PaginationType Pagination { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class GetMyMessagesResponseType : AbstractResponseType
    {
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class GetMyeBaySellingRequestType : AbstractRequestType
    {
        public ItemListCustomizationType ScheduledList { get; set; }

        public ItemListCustomizationType ActiveList { get; set; }

        public ItemListCustomizationType SoldList { get; set; }

        public ItemListCustomizationType UnsoldList { get; set; }

        public ItemListCustomizationType DeletedFromSoldList { get; set; }

        public ItemListCustomizationType DeletedFromUnsoldList { get; set; }

        /// <summary>
        /// The matching response class in this stub is empty. The Trading API's GetMyeBaySelling
        /// response returns the lists requested above, such as ActiveList, SoldList and UnsoldList.
        /// </summary>
        public bool HideVariations { get; set; }
        [XmlIgnore] public bool HideVariationsSpecified { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class GetMyeBaySellingResponseType : AbstractResponseType
    {
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class GetOrdersRequestType : AbstractRequestType
    {
        [XmlArrayItem("OrderID", IsNullable = false)]
        public string[] OrderIDArray { get; set; }

        public DateTime CreateTimeFrom { get; set; }
        [XmlIgnore] public bool CreateTimeFromSpecified { get; set; }

        public DateTime CreateTimeTo { get; set; }
        [XmlIgnore] public bool CreateTimeToSpecified { get; set; }

        public PaginationType Pagination { get; set; }

        public DateTime ModTimeFrom { get; set; }
        [XmlIgnore] public bool ModTimeFromSpecified { get; set; }

        public DateTime ModTimeTo { get; set; }
        [XmlIgnore] public bool ModTimeToSpecified { get; set; }

        public bool IncludeFinalValueFee { get; set; }
        [XmlIgnore] public bool IncludeFinalValueFeeSpecified { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class GetOrdersResponseType : AbstractResponseType
    {
        [XmlArrayItem("Order", IsNullable = false)]
        public OrderType[] OrderArray { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class GetSellerEventsRequestType : AbstractRequestType
    {
        public DateTime ModTimeFrom { get; set; }
        [XmlIgnore] public bool ModTimeFromSpecified { get; set; }

        public DateTime ModTimeTo { get; set; }
        [XmlIgnore] public bool ModTimeToSpecified { get; set; }

        public bool IncludeWatchCount { get; set; }
        [XmlIgnore] public bool IncludeWatchCountSpecified { get; set; }

        public bool HideVariations { get; set; }
        [XmlIgnore] public bool HideVariationsSpecified { get; set; }

        public bool IncludeVariationSpecifics { get; set; }
        [XmlIgnore] public bool IncludeVariationSpecificsSpecified { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class GetSellerEventsResponseType : AbstractResponseType
    {
        [XmlArrayItem("Item", IsNullable = false)]
        public ItemType[] ItemArray { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class GetSellerListRequestType : AbstractRequestType
    {
        public DateTime EndTimeFrom { get; set; }
        [XmlIgnore] public bool EndTimeFromSpecified { get; set; }

        public DateTime EndTimeTo { get; set; }
        [XmlIgnore] public bool EndTimeToSpecified { get; set; }

        public int Sort { get; set; }
        [XmlIgnore] public bool SortSpecified { get; set; }

        public DateTime StartTimeFrom { get; set; }
        [XmlIgnore] public bool StartTimeFromSpecified { get; set; }

        public DateTime StartTimeTo { get; set; }
        [XmlIgnore] public bool StartTimeToSpecified { get; set; }

        public PaginationType Pagination { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class GetSellerListResponseType : AbstractResponseType
    {
        [XmlArrayItem("Item", IsNullable = false)]
        public ItemType[] ItemArray { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class GetSessionIDRequestType : AbstractRequestType
    {
        public string RuName { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class GetSessionIDResponseType : AbstractResponseType
    {
        public string SessionID { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class GetShippingDiscountProfilesRequestType : AbstractRequestType
    {
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class GetShippingDiscountProfilesResponseType : AbstractResponseType
    {
        public FlatShippingDiscountType FlatShippingDiscount { get; set; }

        public CalculatedShippingDiscountType CalculatedShippingDiscount { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class GetStoreRequestType : AbstractRequestType
    {
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class GetStoreResponseType : AbstractResponseType
    {
        public StoreType Store { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class GetSuggestedCategoriesRequestType : AbstractRequestType
    {
        /// <summary>
        /// The response class that follows has no members in this stub. The Trading API's
        /// GetSuggestedCategories response returns SuggestedCategoryArray and CategoryCount.
        /// </summary>
        public string Query { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class GetSuggestedCategoriesResponseType : AbstractResponseType
    {
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class GetUserRequestType : AbstractRequestType
    {
        public string ItemID { get; set; }

        public string UserID { get; set; }

        public bool IncludeFeatureEligibility { get; set; }
        [XmlIgnore] public bool IncludeFeatureEligibilitySpecified { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class GetUserResponseType : AbstractResponseType
    {
        public UserType User { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class GetUserPreferencesRequestType : AbstractRequestType
    {
        public bool ShowBidderNoticePreferences { get; set; }
        [XmlIgnore] public bool ShowBidderNoticePreferencesSpecified { get; set; }

        public bool ShowCombinedPaymentPreferences { get; set; }
        [XmlIgnore] public bool ShowCombinedPaymentPreferencesSpecified { get; set; }

        public bool ShowSellerPaymentPreferences { get; set; }
        [XmlIgnore] public bool ShowSellerPaymentPreferencesSpecified { get; set; }

        public bool ShowEndOfAuctionEmailPreferences { get; set; }
        [XmlIgnore] public bool ShowEndOfAuctionEmailPreferencesSpecified { get; set; }

        public bool ShowSellerFavoriteItemPreferences { get; set; }
        [XmlIgnore] public bool ShowSellerFavoriteItemPreferencesSpecified { get; set; }

        public bool ShowProStoresPreferences { get; set; }
        [XmlIgnore] public bool ShowProStoresPreferencesSpecified { get; set; }

        public bool ShowEmailShipmentTrackingNumberPreference { get; set; }
        [XmlIgnore] public bool ShowEmailShipmentTrackingNumberPreferenceSpecified { get; set; }

        public bool ShowRequiredShipPhoneNumberPreference { get; set; }
        [XmlIgnore] public bool ShowRequiredShipPhoneNumberPreferenceSpecified { get; set; }

        public bool ShowSellerExcludeShipToLocationPreference { get; set; }
        [XmlIgnore] public bool ShowSellerExcludeShipToLocationPreferenceSpecified { get; set; }

        public bool ShowUnpaidItemAssistancePreference { get; set; }
        [XmlIgnore] public bool ShowUnpaidItemAssistancePreferenceSpecified { get; set; }

        public bool ShowPurchaseReminderEmailPreferences { get; set; }
        [XmlIgnore] public bool ShowPurchaseReminderEmailPreferencesSpecified { get; set; }

        public bool ShowUnpaidItemAssistanceExclusionList { get; set; }
        [XmlIgnore] public bool ShowUnpaidItemAssistanceExclusionListSpecified { get; set; }

        public bool ShowSellerProfilePreferences { get; set; }
        [XmlIgnore] public bool ShowSellerProfilePreferencesSpecified { get; set; }

        public bool ShowSellerReturnPreferences { get; set; }
        [XmlIgnore] public bool ShowSellerReturnPreferencesSpecified { get; set; }

        public bool ShowGlobalShippingProgramPreference { get; set; }
        [XmlIgnore] public bool ShowGlobalShippingProgramPreferenceSpecified { get; set; }

        public bool ShowDispatchCutoffTimePreferences { get; set; }
        [XmlIgnore] public bool ShowDispatchCutoffTimePreferencesSpecified { get; set; }

        public bool ShowGlobalShippingProgramListingPreference { get; set; }
        [XmlIgnore] public bool ShowGlobalShippingProgramListingPreferenceSpecified { get; set; }

        public bool ShowOverrideGSPServiceWithIntlServicePreference { get; set; }
        [XmlIgnore] public bool ShowOverrideGSPServiceWithIntlServicePreferenceSpecified { get; set; }

        public bool ShowPickupDropoffPreferences { get; set; }
        [XmlIgnore] public bool ShowPickupDropoffPreferencesSpecified { get; set; }

        public bool ShowOutOfStockControlPreference { get; set; }
        [XmlIgnore] public bool ShowOutOfStockControlPreferenceSpecified { get; set; }

        public bool ShoweBayPLUSPreference { get; set; }
        [XmlIgnore] public bool ShoweBayPLUSPreferenceSpecified { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class GetUserPreferencesResponseType : AbstractResponseType
    {
        /// <summary>
        /// This stub has only these three response members. The Trading API's GetUserPreferences
        /// response also carries the other preference groups that the Show flags ask for, such as
        /// BidderNoticePreferences and CombinedPaymentPreferences.
        /// </summary>
        public SellerProfilePreferencesType SellerProfilePreferences { get; set; }

        public bool OfferGlobalShippingProgramPreference { get; set; }
        [XmlIgnore] public bool OfferGlobalShippingProgramPreferenceSpecified { get; set; }

        public bool OutOfStockControlPreference { get; set; }
        [XmlIgnore] public bool OutOfStockControlPreferenceSpecified { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class GeteBayDetailsRequestType : AbstractRequestType
    {
        [XmlElement("DetailName")]
        public DetailNameCodeType[] DetailName { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class GeteBayDetailsResponseType : AbstractResponseType
    {
        [XmlElement("ShippingServiceDetails")]
        public ShippingServiceDetailsType[] ShippingServiceDetails { get; set; }

        public ReturnPolicyDetailsType ReturnPolicyDetails { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class GeteBayOfficialTimeRequestType : AbstractRequestType
    {
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class GeteBayOfficialTimeResponseType : AbstractResponseType
    {
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class LeaveFeedbackRequestType : AbstractRequestType
    {
        public string ItemID { get; set; }

        public string CommentText { get; set; }

        public CommentTypeCodeType CommentType { get; set; }
        [XmlIgnore] public bool CommentTypeSpecified { get; set; }

        public string TransactionID { get; set; }

        public string TargetUser { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class LeaveFeedbackResponseType : AbstractResponseType
    {
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class RelistFixedPriceItemRequestType : AbstractRequestType
    {
        public ItemType Item { get; set; }

        [XmlElement("DeletedField")]
        public string[] DeletedField { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class RelistFixedPriceItemResponseType : AbstractResponseType
    {
        public string ItemID { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class RelistItemRequestType : AbstractRequestType
    {
        public ItemType Item { get; set; }

        [XmlElement("DeletedField")]
        public string[] DeletedField { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class RelistItemResponseType : AbstractResponseType
    {
        public string ItemID { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class RespondToBestOfferRequestType : AbstractRequestType
    {
        public string ItemID { get; set; }

        [XmlElement("BestOfferID")]
        public string[] BestOfferID { get; set; }

        public BestOfferActionCodeType Action { get; set; }
        [XmlIgnore] public bool ActionSpecified { get; set; }

        public string SellerResponse { get; set; }

        public AmountType CounterOfferPrice { get; set; }

        public int CounterOfferQuantity { get; set; }
        [XmlIgnore] public bool CounterOfferQuantitySpecified { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class RespondToBestOfferResponseType : AbstractResponseType
    {
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class ReviseFixedPriceItemRequestType : AbstractRequestType
    {
        public ItemType Item { get; set; }

        [XmlElement("DeletedField")]
        public string[] DeletedField { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class ReviseFixedPriceItemResponseType : AbstractResponseType
    {
        public string ItemID { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class ReviseItemRequestType : AbstractRequestType
    {
        public ItemType Item { get; set; }

        [XmlElement("DeletedField")]
        public string[] DeletedField { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class ReviseItemResponseType : AbstractResponseType
    {
        public string ItemID { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class SendInvoiceRequestType : AbstractRequestType
    {
        public string OrderLineItemID { get; set; }

        [XmlElement("InternationalShippingServiceOptions")]
        public InternationalShippingServiceOptionsType[] InternationalShippingServiceOptions { get; set; }

        [XmlElement("ShippingServiceOptions")]
        public ShippingServiceOptionsType[] ShippingServiceOptions { get; set; }

        [XmlElement("PaymentMethods")]
        public BuyerPaymentMethodCodeType[] PaymentMethods { get; set; }

        public string PayPalEmailAddress { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class SendInvoiceResponseType : AbstractResponseType
    {
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class VerifyAddItemRequestType : AbstractRequestType
    {
        public ItemType Item { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class VerifyAddItemResponseType : AbstractResponseType
    {
        public string ItemID { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class VerifyRelistItemRequestType : AbstractRequestType
    {
        public ItemType Item { get; set; }
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class VerifyRelistItemResponseType : AbstractResponseType
    {
        public string ItemID { get; set; }
    }
}
