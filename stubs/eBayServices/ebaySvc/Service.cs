// Stand-in for eBay's Trading API client class generated from eBaySvc.wsdl (wsdl.exe style), which
// is not in the repository: a SoapHttpClientProtocol whose operations post SOAP 1.1
// document/literal requests (bare parameters) with the RequesterCredentials header, for each
// operation that 003 calls through eBayAPIInterfaceServiceEx. Url is set by the caller.
using System.Xml.Serialization;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;

namespace eBayAPIManager.ebaySvc
{
    [WebServiceBinding(Name = "eBayAPISoapBinding", Namespace = "urn:ebay:apis:eBLBaseComponents")]
    [XmlInclude(typeof(AbstractRequestType))]
    [XmlInclude(typeof(AbstractResponseType))]
    public partial class eBayAPIInterfaceService : SoapHttpClientProtocol
    {
        public CustomSecurityHeaderType RequesterCredentials;

        public eBayAPIInterfaceService()
        {
            this.Url = "https://api.ebay.com/wsapi";
        }

        /// <summary>
        /// This stub has only the synchronous form of each call, and only for a subset of the
        /// Trading API's operations. A wsdl.exe-generated eBay client also has Begin/End and Async
        /// variants for every operation, plus many more calls. Any call or overload not shown here
        /// will not compile against this stub.
        /// </summary>
        [SoapHeader("RequesterCredentials", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod("", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("AddFixedPriceItemResponse", Namespace = "urn:ebay:apis:eBLBaseComponents")]
        public AddFixedPriceItemResponseType AddFixedPriceItem([XmlElement(Namespace = "urn:ebay:apis:eBLBaseComponents")] AddFixedPriceItemRequestType AddFixedPriceItemRequest)
        {
            object[] results = this.Invoke("AddFixedPriceItem", new object[] { AddFixedPriceItemRequest });
            return (AddFixedPriceItemResponseType)results[0];
        }

        [SoapHeader("RequesterCredentials", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod("", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("AddItemResponse", Namespace = "urn:ebay:apis:eBLBaseComponents")]
        public AddItemResponseType AddItem([XmlElement(Namespace = "urn:ebay:apis:eBLBaseComponents")] AddItemRequestType AddItemRequest)
        {
            object[] results = this.Invoke("AddItem", new object[] { AddItemRequest });
            return (AddItemResponseType)results[0];
        }

        [SoapHeader("RequesterCredentials", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod("", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("AddOrderResponse", Namespace = "urn:ebay:apis:eBLBaseComponents")]
        public AddOrderResponseType AddOrder([XmlElement(Namespace = "urn:ebay:apis:eBLBaseComponents")] AddOrderRequestType AddOrderRequest)
        {
            object[] results = this.Invoke("AddOrder", new object[] { AddOrderRequest });
            return (AddOrderResponseType)results[0];
        }

        [SoapHeader("RequesterCredentials", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod("", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("AddToItemDescriptionResponse", Namespace = "urn:ebay:apis:eBLBaseComponents")]
        public AddToItemDescriptionResponseType AddToItemDescription([XmlElement(Namespace = "urn:ebay:apis:eBLBaseComponents")] AddToItemDescriptionRequestType AddToItemDescriptionRequest)
        {
            object[] results = this.Invoke("AddToItemDescription", new object[] { AddToItemDescriptionRequest });
            return (AddToItemDescriptionResponseType)results[0];
        }

        [SoapHeader("RequesterCredentials", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod("", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("CompleteSaleResponse", Namespace = "urn:ebay:apis:eBLBaseComponents")]
        public CompleteSaleResponseType CompleteSale([XmlElement(Namespace = "urn:ebay:apis:eBLBaseComponents")] CompleteSaleRequestType CompleteSaleRequest)
        {
            object[] results = this.Invoke("CompleteSale", new object[] { CompleteSaleRequest });
            return (CompleteSaleResponseType)results[0];
        }

        [SoapHeader("RequesterCredentials", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod("", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("EndItemResponse", Namespace = "urn:ebay:apis:eBLBaseComponents")]
        public EndItemResponseType EndItem([XmlElement(Namespace = "urn:ebay:apis:eBLBaseComponents")] EndItemRequestType EndItemRequest)
        {
            object[] results = this.Invoke("EndItem", new object[] { EndItemRequest });
            return (EndItemResponseType)results[0];
        }

        [SoapHeader("RequesterCredentials", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod("", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("FetchTokenResponse", Namespace = "urn:ebay:apis:eBLBaseComponents")]
        public FetchTokenResponseType FetchToken([XmlElement(Namespace = "urn:ebay:apis:eBLBaseComponents")] FetchTokenRequestType FetchTokenRequest)
        {
            object[] results = this.Invoke("FetchToken", new object[] { FetchTokenRequest });
            return (FetchTokenResponseType)results[0];
        }

        [SoapHeader("RequesterCredentials", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod("", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("GetAccountResponse", Namespace = "urn:ebay:apis:eBLBaseComponents")]
        public GetAccountResponseType GetAccount([XmlElement(Namespace = "urn:ebay:apis:eBLBaseComponents")] GetAccountRequestType GetAccountRequest)
        {
            object[] results = this.Invoke("GetAccount", new object[] { GetAccountRequest });
            return (GetAccountResponseType)results[0];
        }

        [SoapHeader("RequesterCredentials", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod("", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("GetAllBiddersResponse", Namespace = "urn:ebay:apis:eBLBaseComponents")]
        public GetAllBiddersResponseType GetAllBidders([XmlElement(Namespace = "urn:ebay:apis:eBLBaseComponents")] GetAllBiddersRequestType GetAllBiddersRequest)
        {
            object[] results = this.Invoke("GetAllBidders", new object[] { GetAllBiddersRequest });
            return (GetAllBiddersResponseType)results[0];
        }

        [SoapHeader("RequesterCredentials", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod("", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("GetBestOffersResponse", Namespace = "urn:ebay:apis:eBLBaseComponents")]
        public GetBestOffersResponseType GetBestOffers([XmlElement(Namespace = "urn:ebay:apis:eBLBaseComponents")] GetBestOffersRequestType GetBestOffersRequest)
        {
            object[] results = this.Invoke("GetBestOffers", new object[] { GetBestOffersRequest });
            return (GetBestOffersResponseType)results[0];
        }

        [SoapHeader("RequesterCredentials", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod("", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("GetCategoriesResponse", Namespace = "urn:ebay:apis:eBLBaseComponents")]
        public GetCategoriesResponseType GetCategories([XmlElement(Namespace = "urn:ebay:apis:eBLBaseComponents")] GetCategoriesRequestType GetCategoriesRequest)
        {
            object[] results = this.Invoke("GetCategories", new object[] { GetCategoriesRequest });
            return (GetCategoriesResponseType)results[0];
        }

        [SoapHeader("RequesterCredentials", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod("", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("GetCategoryFeaturesResponse", Namespace = "urn:ebay:apis:eBLBaseComponents")]
        public GetCategoryFeaturesResponseType GetCategoryFeatures([XmlElement(Namespace = "urn:ebay:apis:eBLBaseComponents")] GetCategoryFeaturesRequestType GetCategoryFeaturesRequest)
        {
            object[] results = this.Invoke("GetCategoryFeatures", new object[] { GetCategoryFeaturesRequest });
            return (GetCategoryFeaturesResponseType)results[0];
        }

        [SoapHeader("RequesterCredentials", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod("", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("GetCategoryMappingsResponse", Namespace = "urn:ebay:apis:eBLBaseComponents")]
        public GetCategoryMappingsResponseType GetCategoryMappings([XmlElement(Namespace = "urn:ebay:apis:eBLBaseComponents")] GetCategoryMappingsRequestType GetCategoryMappingsRequest)
        {
            object[] results = this.Invoke("GetCategoryMappings", new object[] { GetCategoryMappingsRequest });
            return (GetCategoryMappingsResponseType)results[0];
        }

        [SoapHeader("RequesterCredentials", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod("", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("GetDescriptionTemplatesResponse", Namespace = "urn:ebay:apis:eBLBaseComponents")]
        public GetDescriptionTemplatesResponseType GetDescriptionTemplates([XmlElement(Namespace = "urn:ebay:apis:eBLBaseComponents")] GetDescriptionTemplatesRequestType GetDescriptionTemplatesRequest)
        {
            object[] results = this.Invoke("GetDescriptionTemplates", new object[] { GetDescriptionTemplatesRequest });
            return (GetDescriptionTemplatesResponseType)results[0];
        }

        [SoapHeader("RequesterCredentials", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod("", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("GetFeedbackResponse", Namespace = "urn:ebay:apis:eBLBaseComponents")]
        public GetFeedbackResponseType GetFeedback([XmlElement(Namespace = "urn:ebay:apis:eBLBaseComponents")] GetFeedbackRequestType GetFeedbackRequest)
        {
            object[] results = this.Invoke("GetFeedback", new object[] { GetFeedbackRequest });
            return (GetFeedbackResponseType)results[0];
        }

        [SoapHeader("RequesterCredentials", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod("", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("GetItemResponse", Namespace = "urn:ebay:apis:eBLBaseComponents")]
        public GetItemResponseType GetItem([XmlElement(Namespace = "urn:ebay:apis:eBLBaseComponents")] GetItemRequestType GetItemRequest)
        {
            object[] results = this.Invoke("GetItem", new object[] { GetItemRequest });
            return (GetItemResponseType)results[0];
        }

        [SoapHeader("RequesterCredentials", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod("", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("GetMyMessagesResponse", Namespace = "urn:ebay:apis:eBLBaseComponents")]
        public GetMyMessagesResponseType GetMyMessages([XmlElement(Namespace = "urn:ebay:apis:eBLBaseComponents")] GetMyMessagesRequestType GetMyMessagesRequest)
        {
            object[] results = this.Invoke("GetMyMessages", new object[] { GetMyMessagesRequest });
            return (GetMyMessagesResponseType)results[0];
        }

        [SoapHeader("RequesterCredentials", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod("", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("GetMyeBaySellingResponse", Namespace = "urn:ebay:apis:eBLBaseComponents")]
        public GetMyeBaySellingResponseType GetMyeBaySelling([XmlElement(Namespace = "urn:ebay:apis:eBLBaseComponents")] GetMyeBaySellingRequestType GetMyeBaySellingRequest)
        {
            object[] results = this.Invoke("GetMyeBaySelling", new object[] { GetMyeBaySellingRequest });
            return (GetMyeBaySellingResponseType)results[0];
        }

        [SoapHeader("RequesterCredentials", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod("", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("GetOrdersResponse", Namespace = "urn:ebay:apis:eBLBaseComponents")]
        public GetOrdersResponseType GetOrders([XmlElement(Namespace = "urn:ebay:apis:eBLBaseComponents")] GetOrdersRequestType GetOrdersRequest)
        {
            object[] results = this.Invoke("GetOrders", new object[] { GetOrdersRequest });
            return (GetOrdersResponseType)results[0];
        }

        [SoapHeader("RequesterCredentials", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod("", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("GetSellerEventsResponse", Namespace = "urn:ebay:apis:eBLBaseComponents")]
        public GetSellerEventsResponseType GetSellerEvents([XmlElement(Namespace = "urn:ebay:apis:eBLBaseComponents")] GetSellerEventsRequestType GetSellerEventsRequest)
        {
            object[] results = this.Invoke("GetSellerEvents", new object[] { GetSellerEventsRequest });
            return (GetSellerEventsResponseType)results[0];
        }

        [SoapHeader("RequesterCredentials", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod("", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("GetSellerListResponse", Namespace = "urn:ebay:apis:eBLBaseComponents")]
        public GetSellerListResponseType GetSellerList([XmlElement(Namespace = "urn:ebay:apis:eBLBaseComponents")] GetSellerListRequestType GetSellerListRequest)
        {
            object[] results = this.Invoke("GetSellerList", new object[] { GetSellerListRequest });
            return (GetSellerListResponseType)results[0];
        }

        [SoapHeader("RequesterCredentials", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod("", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("GetSessionIDResponse", Namespace = "urn:ebay:apis:eBLBaseComponents")]
        public GetSessionIDResponseType GetSessionID([XmlElement(Namespace = "urn:ebay:apis:eBLBaseComponents")] GetSessionIDRequestType GetSessionIDRequest)
        {
            object[] results = this.Invoke("GetSessionID", new object[] { GetSessionIDRequest });
            return (GetSessionIDResponseType)results[0];
        }

        [SoapHeader("RequesterCredentials", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod("", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("GetShippingDiscountProfilesResponse", Namespace = "urn:ebay:apis:eBLBaseComponents")]
        public GetShippingDiscountProfilesResponseType GetShippingDiscountProfiles([XmlElement(Namespace = "urn:ebay:apis:eBLBaseComponents")] GetShippingDiscountProfilesRequestType GetShippingDiscountProfilesRequest)
        {
            object[] results = this.Invoke("GetShippingDiscountProfiles", new object[] { GetShippingDiscountProfilesRequest });
            return (GetShippingDiscountProfilesResponseType)results[0];
        }

        [SoapHeader("RequesterCredentials", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod("", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("GetStoreResponse", Namespace = "urn:ebay:apis:eBLBaseComponents")]
        public GetStoreResponseType GetStore([XmlElement(Namespace = "urn:ebay:apis:eBLBaseComponents")] GetStoreRequestType GetStoreRequest)
        {
            object[] results = this.Invoke("GetStore", new object[] { GetStoreRequest });
            return (GetStoreResponseType)results[0];
        }

        [SoapHeader("RequesterCredentials", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod("", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("GetSuggestedCategoriesResponse", Namespace = "urn:ebay:apis:eBLBaseComponents")]
        public GetSuggestedCategoriesResponseType GetSuggestedCategories([XmlElement(Namespace = "urn:ebay:apis:eBLBaseComponents")] GetSuggestedCategoriesRequestType GetSuggestedCategoriesRequest)
        {
            object[] results = this.Invoke("GetSuggestedCategories", new object[] { GetSuggestedCategoriesRequest });
            return (GetSuggestedCategoriesResponseType)results[0];
        }

        [SoapHeader("RequesterCredentials", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod("", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("GetUserResponse", Namespace = "urn:ebay:apis:eBLBaseComponents")]
        public GetUserResponseType GetUser([XmlElement(Namespace = "urn:ebay:apis:eBLBaseComponents")] GetUserRequestType GetUserRequest)
        {
            object[] results = this.Invoke("GetUser", new object[] { GetUserRequest });
            return (GetUserResponseType)results[0];
        }

        [SoapHeader("RequesterCredentials", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod("", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("GetUserPreferencesResponse", Namespace = "urn:ebay:apis:eBLBaseComponents")]
        public GetUserPreferencesResponseType GetUserPreferences([XmlElement(Namespace = "urn:ebay:apis:eBLBaseComponents")] GetUserPreferencesRequestType GetUserPreferencesRequest)
        {
            object[] results = this.Invoke("GetUserPreferences", new object[] { GetUserPreferencesRequest });
            return (GetUserPreferencesResponseType)results[0];
        }

        [SoapHeader("RequesterCredentials", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod("", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("GeteBayDetailsResponse", Namespace = "urn:ebay:apis:eBLBaseComponents")]
        public GeteBayDetailsResponseType GeteBayDetails([XmlElement(Namespace = "urn:ebay:apis:eBLBaseComponents")] GeteBayDetailsRequestType GeteBayDetailsRequest)
        {
            object[] results = this.Invoke("GeteBayDetails", new object[] { GeteBayDetailsRequest });
            return (GeteBayDetailsResponseType)results[0];
        }

        [SoapHeader("RequesterCredentials", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod("", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("GeteBayOfficialTimeResponse", Namespace = "urn:ebay:apis:eBLBaseComponents")]
        public GeteBayOfficialTimeResponseType GeteBayOfficialTime([XmlElement(Namespace = "urn:ebay:apis:eBLBaseComponents")] GeteBayOfficialTimeRequestType GeteBayOfficialTimeRequest)
        {
            object[] results = this.Invoke("GeteBayOfficialTime", new object[] { GeteBayOfficialTimeRequest });
            return (GeteBayOfficialTimeResponseType)results[0];
        }

        [SoapHeader("RequesterCredentials", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod("", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("LeaveFeedbackResponse", Namespace = "urn:ebay:apis:eBLBaseComponents")]
        public LeaveFeedbackResponseType LeaveFeedback([XmlElement(Namespace = "urn:ebay:apis:eBLBaseComponents")] LeaveFeedbackRequestType LeaveFeedbackRequest)
        {
            object[] results = this.Invoke("LeaveFeedback", new object[] { LeaveFeedbackRequest });
            return (LeaveFeedbackResponseType)results[0];
        }

        [SoapHeader("RequesterCredentials", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod("", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("RelistFixedPriceItemResponse", Namespace = "urn:ebay:apis:eBLBaseComponents")]
        public RelistFixedPriceItemResponseType RelistFixedPriceItem([XmlElement(Namespace = "urn:ebay:apis:eBLBaseComponents")] RelistFixedPriceItemRequestType RelistFixedPriceItemRequest)
        {
            object[] results = this.Invoke("RelistFixedPriceItem", new object[] { RelistFixedPriceItemRequest });
            return (RelistFixedPriceItemResponseType)results[0];
        }

        [SoapHeader("RequesterCredentials", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod("", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("RelistItemResponse", Namespace = "urn:ebay:apis:eBLBaseComponents")]
        public RelistItemResponseType RelistItem([XmlElement(Namespace = "urn:ebay:apis:eBLBaseComponents")] RelistItemRequestType RelistItemRequest)
        {
            object[] results = this.Invoke("RelistItem", new object[] { RelistItemRequest });
            return (RelistItemResponseType)results[0];
        }

        [SoapHeader("RequesterCredentials", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod("", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("RespondToBestOfferResponse", Namespace = "urn:ebay:apis:eBLBaseComponents")]
        public RespondToBestOfferResponseType RespondToBestOffer([XmlElement(Namespace = "urn:ebay:apis:eBLBaseComponents")] RespondToBestOfferRequestType RespondToBestOfferRequest)
        {
            object[] results = this.Invoke("RespondToBestOffer", new object[] { RespondToBestOfferRequest });
            return (RespondToBestOfferResponseType)results[0];
        }

        [SoapHeader("RequesterCredentials", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod("", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("ReviseFixedPriceItemResponse", Namespace = "urn:ebay:apis:eBLBaseComponents")]
        public ReviseFixedPriceItemResponseType ReviseFixedPriceItem([XmlElement(Namespace = "urn:ebay:apis:eBLBaseComponents")] ReviseFixedPriceItemRequestType ReviseFixedPriceItemRequest)
        {
            object[] results = this.Invoke("ReviseFixedPriceItem", new object[] { ReviseFixedPriceItemRequest });
            return (ReviseFixedPriceItemResponseType)results[0];
        }

        [SoapHeader("RequesterCredentials", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod("", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("ReviseItemResponse", Namespace = "urn:ebay:apis:eBLBaseComponents")]
        public ReviseItemResponseType ReviseItem([XmlElement(Namespace = "urn:ebay:apis:eBLBaseComponents")] ReviseItemRequestType ReviseItemRequest)
        {
            object[] results = this.Invoke("ReviseItem", new object[] { ReviseItemRequest });
            return (ReviseItemResponseType)results[0];
        }

        [SoapHeader("RequesterCredentials", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod("", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("SendInvoiceResponse", Namespace = "urn:ebay:apis:eBLBaseComponents")]
        public SendInvoiceResponseType SendInvoice([XmlElement(Namespace = "urn:ebay:apis:eBLBaseComponents")] SendInvoiceRequestType SendInvoiceRequest)
        {
            object[] results = this.Invoke("SendInvoice", new object[] { SendInvoiceRequest });
            return (SendInvoiceResponseType)results[0];
        }

        [SoapHeader("RequesterCredentials", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod("", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("VerifyAddItemResponse", Namespace = "urn:ebay:apis:eBLBaseComponents")]
        public VerifyAddItemResponseType VerifyAddItem([XmlElement(Namespace = "urn:ebay:apis:eBLBaseComponents")] VerifyAddItemRequestType VerifyAddItemRequest)
        {
            object[] results = this.Invoke("VerifyAddItem", new object[] { VerifyAddItemRequest });
            return (VerifyAddItemResponseType)results[0];
        }

        [SoapHeader("RequesterCredentials", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod("", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("VerifyRelistItemResponse", Namespace = "urn:ebay:apis:eBLBaseComponents")]
        public VerifyRelistItemResponseType VerifyRelistItem([XmlElement(Namespace = "urn:ebay:apis:eBLBaseComponents")] VerifyRelistItemRequestType VerifyRelistItemRequest)
        {
            object[] results = this.Invoke("VerifyRelistItem", new object[] { VerifyRelistItemRequest });
            return (VerifyRelistItemResponseType)results[0];
        }
    }
}
