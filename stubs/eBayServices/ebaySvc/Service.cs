namespace eBayAPIManager.ebaySvc
{
    [System.Web.Services.WebServiceBindingAttribute(Name = "eBayAPISoapBinding", Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public partial class eBayAPIInterfaceService : System.Web.Services.Protocols.SoapHttpClientProtocol
    {
        public CustomSecurityHeaderType RequesterCredentials;

        public eBayAPIInterfaceService()
        {
            this.Url = "https://api.ebay.com/wsapi";
        }

        [System.Web.Services.Protocols.SoapHeaderAttribute("RequesterCredentials", Direction = System.Web.Services.Protocols.SoapHeaderDirection.InOut)]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("AddFixedPriceItemResponse", Namespace = "urn:ebay:apis:eBLBaseComponents")]
        public AddFixedPriceItemResponseType AddFixedPriceItem([System.Xml.Serialization.XmlElementAttribute(Namespace = "urn:ebay:apis:eBLBaseComponents")] AddFixedPriceItemRequestType AddFixedPriceItemRequest)
        {
            object[] results = this.Invoke("AddFixedPriceItem", new object[] { AddFixedPriceItemRequest });
            return (AddFixedPriceItemResponseType)results[0];
        }

        [System.Web.Services.Protocols.SoapHeaderAttribute("RequesterCredentials", Direction = System.Web.Services.Protocols.SoapHeaderDirection.InOut)]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("AddItemResponse", Namespace = "urn:ebay:apis:eBLBaseComponents")]
        public AddItemResponseType AddItem([System.Xml.Serialization.XmlElementAttribute(Namespace = "urn:ebay:apis:eBLBaseComponents")] AddItemRequestType AddItemRequest)
        {
            object[] results = this.Invoke("AddItem", new object[] { AddItemRequest });
            return (AddItemResponseType)results[0];
        }

        [System.Web.Services.Protocols.SoapHeaderAttribute("RequesterCredentials", Direction = System.Web.Services.Protocols.SoapHeaderDirection.InOut)]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("AddOrderResponse", Namespace = "urn:ebay:apis:eBLBaseComponents")]
        public AddOrderResponseType AddOrder([System.Xml.Serialization.XmlElementAttribute(Namespace = "urn:ebay:apis:eBLBaseComponents")] AddOrderRequestType AddOrderRequest)
        {
            object[] results = this.Invoke("AddOrder", new object[] { AddOrderRequest });
            return (AddOrderResponseType)results[0];
        }

        [System.Web.Services.Protocols.SoapHeaderAttribute("RequesterCredentials", Direction = System.Web.Services.Protocols.SoapHeaderDirection.InOut)]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("AddToItemDescriptionResponse", Namespace = "urn:ebay:apis:eBLBaseComponents")]
        public AddToItemDescriptionResponseType AddToItemDescription([System.Xml.Serialization.XmlElementAttribute(Namespace = "urn:ebay:apis:eBLBaseComponents")] AddToItemDescriptionRequestType AddToItemDescriptionRequest)
        {
            object[] results = this.Invoke("AddToItemDescription", new object[] { AddToItemDescriptionRequest });
            return (AddToItemDescriptionResponseType)results[0];
        }

        [System.Web.Services.Protocols.SoapHeaderAttribute("RequesterCredentials", Direction = System.Web.Services.Protocols.SoapHeaderDirection.InOut)]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("CompleteSaleResponse", Namespace = "urn:ebay:apis:eBLBaseComponents")]
        public CompleteSaleResponseType CompleteSale([System.Xml.Serialization.XmlElementAttribute(Namespace = "urn:ebay:apis:eBLBaseComponents")] CompleteSaleRequestType CompleteSaleRequest)
        {
            object[] results = this.Invoke("CompleteSale", new object[] { CompleteSaleRequest });
            return (CompleteSaleResponseType)results[0];
        }

        [System.Web.Services.Protocols.SoapHeaderAttribute("RequesterCredentials", Direction = System.Web.Services.Protocols.SoapHeaderDirection.InOut)]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("EndItemResponse", Namespace = "urn:ebay:apis:eBLBaseComponents")]
        public EndItemResponseType EndItem([System.Xml.Serialization.XmlElementAttribute(Namespace = "urn:ebay:apis:eBLBaseComponents")] EndItemRequestType EndItemRequest)
        {
            object[] results = this.Invoke("EndItem", new object[] { EndItemRequest });
            return (EndItemResponseType)results[0];
        }

        [System.Web.Services.Protocols.SoapHeaderAttribute("RequesterCredentials", Direction = System.Web.Services.Protocols.SoapHeaderDirection.InOut)]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("FetchTokenResponse", Namespace = "urn:ebay:apis:eBLBaseComponents")]
        public FetchTokenResponseType FetchToken([System.Xml.Serialization.XmlElementAttribute(Namespace = "urn:ebay:apis:eBLBaseComponents")] FetchTokenRequestType FetchTokenRequest)
        {
            object[] results = this.Invoke("FetchToken", new object[] { FetchTokenRequest });
            return (FetchTokenResponseType)results[0];
        }

        [System.Web.Services.Protocols.SoapHeaderAttribute("RequesterCredentials", Direction = System.Web.Services.Protocols.SoapHeaderDirection.InOut)]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("GetAccountResponse", Namespace = "urn:ebay:apis:eBLBaseComponents")]
        public GetAccountResponseType GetAccount([System.Xml.Serialization.XmlElementAttribute(Namespace = "urn:ebay:apis:eBLBaseComponents")] GetAccountRequestType GetAccountRequest)
        {
            object[] results = this.Invoke("GetAccount", new object[] { GetAccountRequest });
            return (GetAccountResponseType)results[0];
        }

        [System.Web.Services.Protocols.SoapHeaderAttribute("RequesterCredentials", Direction = System.Web.Services.Protocols.SoapHeaderDirection.InOut)]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("GetAllBiddersResponse", Namespace = "urn:ebay:apis:eBLBaseComponents")]
        public GetAllBiddersResponseType GetAllBidders([System.Xml.Serialization.XmlElementAttribute(Namespace = "urn:ebay:apis:eBLBaseComponents")] GetAllBiddersRequestType GetAllBiddersRequest)
        {
            object[] results = this.Invoke("GetAllBidders", new object[] { GetAllBiddersRequest });
            return (GetAllBiddersResponseType)results[0];
        }

        [System.Web.Services.Protocols.SoapHeaderAttribute("RequesterCredentials", Direction = System.Web.Services.Protocols.SoapHeaderDirection.InOut)]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("GetBestOffersResponse", Namespace = "urn:ebay:apis:eBLBaseComponents")]
        public GetBestOffersResponseType GetBestOffers([System.Xml.Serialization.XmlElementAttribute(Namespace = "urn:ebay:apis:eBLBaseComponents")] GetBestOffersRequestType GetBestOffersRequest)
        {
            object[] results = this.Invoke("GetBestOffers", new object[] { GetBestOffersRequest });
            return (GetBestOffersResponseType)results[0];
        }

        [System.Web.Services.Protocols.SoapHeaderAttribute("RequesterCredentials", Direction = System.Web.Services.Protocols.SoapHeaderDirection.InOut)]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("GetCategoriesResponse", Namespace = "urn:ebay:apis:eBLBaseComponents")]
        public GetCategoriesResponseType GetCategories([System.Xml.Serialization.XmlElementAttribute(Namespace = "urn:ebay:apis:eBLBaseComponents")] GetCategoriesRequestType GetCategoriesRequest)
        {
            object[] results = this.Invoke("GetCategories", new object[] { GetCategoriesRequest });
            return (GetCategoriesResponseType)results[0];
        }

        [System.Web.Services.Protocols.SoapHeaderAttribute("RequesterCredentials", Direction = System.Web.Services.Protocols.SoapHeaderDirection.InOut)]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("GetCategoryFeaturesResponse", Namespace = "urn:ebay:apis:eBLBaseComponents")]
        public GetCategoryFeaturesResponseType GetCategoryFeatures([System.Xml.Serialization.XmlElementAttribute(Namespace = "urn:ebay:apis:eBLBaseComponents")] GetCategoryFeaturesRequestType GetCategoryFeaturesRequest)
        {
            object[] results = this.Invoke("GetCategoryFeatures", new object[] { GetCategoryFeaturesRequest });
            return (GetCategoryFeaturesResponseType)results[0];
        }

        [System.Web.Services.Protocols.SoapHeaderAttribute("RequesterCredentials", Direction = System.Web.Services.Protocols.SoapHeaderDirection.InOut)]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("GetCategoryMappingsResponse", Namespace = "urn:ebay:apis:eBLBaseComponents")]
        public GetCategoryMappingsResponseType GetCategoryMappings([System.Xml.Serialization.XmlElementAttribute(Namespace = "urn:ebay:apis:eBLBaseComponents")] GetCategoryMappingsRequestType GetCategoryMappingsRequest)
        {
            object[] results = this.Invoke("GetCategoryMappings", new object[] { GetCategoryMappingsRequest });
            return (GetCategoryMappingsResponseType)results[0];
        }

        [System.Web.Services.Protocols.SoapHeaderAttribute("RequesterCredentials", Direction = System.Web.Services.Protocols.SoapHeaderDirection.InOut)]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("GetDescriptionTemplatesResponse", Namespace = "urn:ebay:apis:eBLBaseComponents")]
        public GetDescriptionTemplatesResponseType GetDescriptionTemplates([System.Xml.Serialization.XmlElementAttribute(Namespace = "urn:ebay:apis:eBLBaseComponents")] GetDescriptionTemplatesRequestType GetDescriptionTemplatesRequest)
        {
            object[] results = this.Invoke("GetDescriptionTemplates", new object[] { GetDescriptionTemplatesRequest });
            return (GetDescriptionTemplatesResponseType)results[0];
        }

        [System.Web.Services.Protocols.SoapHeaderAttribute("RequesterCredentials", Direction = System.Web.Services.Protocols.SoapHeaderDirection.InOut)]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("GetFeedbackResponse", Namespace = "urn:ebay:apis:eBLBaseComponents")]
        public GetFeedbackResponseType GetFeedback([System.Xml.Serialization.XmlElementAttribute(Namespace = "urn:ebay:apis:eBLBaseComponents")] GetFeedbackRequestType GetFeedbackRequest)
        {
            object[] results = this.Invoke("GetFeedback", new object[] { GetFeedbackRequest });
            return (GetFeedbackResponseType)results[0];
        }

        [System.Web.Services.Protocols.SoapHeaderAttribute("RequesterCredentials", Direction = System.Web.Services.Protocols.SoapHeaderDirection.InOut)]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("GetItemResponse", Namespace = "urn:ebay:apis:eBLBaseComponents")]
        public GetItemResponseType GetItem([System.Xml.Serialization.XmlElementAttribute(Namespace = "urn:ebay:apis:eBLBaseComponents")] GetItemRequestType GetItemRequest)
        {
            object[] results = this.Invoke("GetItem", new object[] { GetItemRequest });
            return (GetItemResponseType)results[0];
        }

        [System.Web.Services.Protocols.SoapHeaderAttribute("RequesterCredentials", Direction = System.Web.Services.Protocols.SoapHeaderDirection.InOut)]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("GetMyMessagesResponse", Namespace = "urn:ebay:apis:eBLBaseComponents")]
        public GetMyMessagesResponseType GetMyMessages([System.Xml.Serialization.XmlElementAttribute(Namespace = "urn:ebay:apis:eBLBaseComponents")] GetMyMessagesRequestType GetMyMessagesRequest)
        {
            object[] results = this.Invoke("GetMyMessages", new object[] { GetMyMessagesRequest });
            return (GetMyMessagesResponseType)results[0];
        }

        [System.Web.Services.Protocols.SoapHeaderAttribute("RequesterCredentials", Direction = System.Web.Services.Protocols.SoapHeaderDirection.InOut)]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("GetMyeBaySellingResponse", Namespace = "urn:ebay:apis:eBLBaseComponents")]
        public GetMyeBaySellingResponseType GetMyeBaySelling([System.Xml.Serialization.XmlElementAttribute(Namespace = "urn:ebay:apis:eBLBaseComponents")] GetMyeBaySellingRequestType GetMyeBaySellingRequest)
        {
            object[] results = this.Invoke("GetMyeBaySelling", new object[] { GetMyeBaySellingRequest });
            return (GetMyeBaySellingResponseType)results[0];
        }

        [System.Web.Services.Protocols.SoapHeaderAttribute("RequesterCredentials", Direction = System.Web.Services.Protocols.SoapHeaderDirection.InOut)]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("GetOrdersResponse", Namespace = "urn:ebay:apis:eBLBaseComponents")]
        public GetOrdersResponseType GetOrders([System.Xml.Serialization.XmlElementAttribute(Namespace = "urn:ebay:apis:eBLBaseComponents")] GetOrdersRequestType GetOrdersRequest)
        {
            object[] results = this.Invoke("GetOrders", new object[] { GetOrdersRequest });
            return (GetOrdersResponseType)results[0];
        }

        [System.Web.Services.Protocols.SoapHeaderAttribute("RequesterCredentials", Direction = System.Web.Services.Protocols.SoapHeaderDirection.InOut)]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("GetSellerEventsResponse", Namespace = "urn:ebay:apis:eBLBaseComponents")]
        public GetSellerEventsResponseType GetSellerEvents([System.Xml.Serialization.XmlElementAttribute(Namespace = "urn:ebay:apis:eBLBaseComponents")] GetSellerEventsRequestType GetSellerEventsRequest)
        {
            object[] results = this.Invoke("GetSellerEvents", new object[] { GetSellerEventsRequest });
            return (GetSellerEventsResponseType)results[0];
        }

        [System.Web.Services.Protocols.SoapHeaderAttribute("RequesterCredentials", Direction = System.Web.Services.Protocols.SoapHeaderDirection.InOut)]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("GetSellerListResponse", Namespace = "urn:ebay:apis:eBLBaseComponents")]
        public GetSellerListResponseType GetSellerList([System.Xml.Serialization.XmlElementAttribute(Namespace = "urn:ebay:apis:eBLBaseComponents")] GetSellerListRequestType GetSellerListRequest)
        {
            object[] results = this.Invoke("GetSellerList", new object[] { GetSellerListRequest });
            return (GetSellerListResponseType)results[0];
        }

        [System.Web.Services.Protocols.SoapHeaderAttribute("RequesterCredentials", Direction = System.Web.Services.Protocols.SoapHeaderDirection.InOut)]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("GetSessionIDResponse", Namespace = "urn:ebay:apis:eBLBaseComponents")]
        public GetSessionIDResponseType GetSessionID([System.Xml.Serialization.XmlElementAttribute(Namespace = "urn:ebay:apis:eBLBaseComponents")] GetSessionIDRequestType GetSessionIDRequest)
        {
            object[] results = this.Invoke("GetSessionID", new object[] { GetSessionIDRequest });
            return (GetSessionIDResponseType)results[0];
        }

        [System.Web.Services.Protocols.SoapHeaderAttribute("RequesterCredentials", Direction = System.Web.Services.Protocols.SoapHeaderDirection.InOut)]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("GetShippingDiscountProfilesResponse", Namespace = "urn:ebay:apis:eBLBaseComponents")]
        public GetShippingDiscountProfilesResponseType GetShippingDiscountProfiles([System.Xml.Serialization.XmlElementAttribute(Namespace = "urn:ebay:apis:eBLBaseComponents")] GetShippingDiscountProfilesRequestType GetShippingDiscountProfilesRequest)
        {
            object[] results = this.Invoke("GetShippingDiscountProfiles", new object[] { GetShippingDiscountProfilesRequest });
            return (GetShippingDiscountProfilesResponseType)results[0];
        }

        [System.Web.Services.Protocols.SoapHeaderAttribute("RequesterCredentials", Direction = System.Web.Services.Protocols.SoapHeaderDirection.InOut)]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("GetStoreResponse", Namespace = "urn:ebay:apis:eBLBaseComponents")]
        public GetStoreResponseType GetStore([System.Xml.Serialization.XmlElementAttribute(Namespace = "urn:ebay:apis:eBLBaseComponents")] GetStoreRequestType GetStoreRequest)
        {
            object[] results = this.Invoke("GetStore", new object[] { GetStoreRequest });
            return (GetStoreResponseType)results[0];
        }

        [System.Web.Services.Protocols.SoapHeaderAttribute("RequesterCredentials", Direction = System.Web.Services.Protocols.SoapHeaderDirection.InOut)]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("GetSuggestedCategoriesResponse", Namespace = "urn:ebay:apis:eBLBaseComponents")]
        public GetSuggestedCategoriesResponseType GetSuggestedCategories([System.Xml.Serialization.XmlElementAttribute(Namespace = "urn:ebay:apis:eBLBaseComponents")] GetSuggestedCategoriesRequestType GetSuggestedCategoriesRequest)
        {
            object[] results = this.Invoke("GetSuggestedCategories", new object[] { GetSuggestedCategoriesRequest });
            return (GetSuggestedCategoriesResponseType)results[0];
        }

        [System.Web.Services.Protocols.SoapHeaderAttribute("RequesterCredentials", Direction = System.Web.Services.Protocols.SoapHeaderDirection.InOut)]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("GetUserResponse", Namespace = "urn:ebay:apis:eBLBaseComponents")]
        public GetUserResponseType GetUser([System.Xml.Serialization.XmlElementAttribute(Namespace = "urn:ebay:apis:eBLBaseComponents")] GetUserRequestType GetUserRequest)
        {
            object[] results = this.Invoke("GetUser", new object[] { GetUserRequest });
            return (GetUserResponseType)results[0];
        }

        [System.Web.Services.Protocols.SoapHeaderAttribute("RequesterCredentials", Direction = System.Web.Services.Protocols.SoapHeaderDirection.InOut)]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("GetUserPreferencesResponse", Namespace = "urn:ebay:apis:eBLBaseComponents")]
        public GetUserPreferencesResponseType GetUserPreferences([System.Xml.Serialization.XmlElementAttribute(Namespace = "urn:ebay:apis:eBLBaseComponents")] GetUserPreferencesRequestType GetUserPreferencesRequest)
        {
            object[] results = this.Invoke("GetUserPreferences", new object[] { GetUserPreferencesRequest });
            return (GetUserPreferencesResponseType)results[0];
        }

        [System.Web.Services.Protocols.SoapHeaderAttribute("RequesterCredentials", Direction = System.Web.Services.Protocols.SoapHeaderDirection.InOut)]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("GeteBayDetailsResponse", Namespace = "urn:ebay:apis:eBLBaseComponents")]
        public GeteBayDetailsResponseType GeteBayDetails([System.Xml.Serialization.XmlElementAttribute(Namespace = "urn:ebay:apis:eBLBaseComponents")] GeteBayDetailsRequestType GeteBayDetailsRequest)
        {
            object[] results = this.Invoke("GeteBayDetails", new object[] { GeteBayDetailsRequest });
            return (GeteBayDetailsResponseType)results[0];
        }

        [System.Web.Services.Protocols.SoapHeaderAttribute("RequesterCredentials", Direction = System.Web.Services.Protocols.SoapHeaderDirection.InOut)]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("GeteBayOfficialTimeResponse", Namespace = "urn:ebay:apis:eBLBaseComponents")]
        public GeteBayOfficialTimeResponseType GeteBayOfficialTime([System.Xml.Serialization.XmlElementAttribute(Namespace = "urn:ebay:apis:eBLBaseComponents")] GeteBayOfficialTimeRequestType GeteBayOfficialTimeRequest)
        {
            object[] results = this.Invoke("GeteBayOfficialTime", new object[] { GeteBayOfficialTimeRequest });
            return (GeteBayOfficialTimeResponseType)results[0];
        }

        [System.Web.Services.Protocols.SoapHeaderAttribute("RequesterCredentials", Direction = System.Web.Services.Protocols.SoapHeaderDirection.InOut)]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("LeaveFeedbackResponse", Namespace = "urn:ebay:apis:eBLBaseComponents")]
        public LeaveFeedbackResponseType LeaveFeedback([System.Xml.Serialization.XmlElementAttribute(Namespace = "urn:ebay:apis:eBLBaseComponents")] LeaveFeedbackRequestType LeaveFeedbackRequest)
        {
            object[] results = this.Invoke("LeaveFeedback", new object[] { LeaveFeedbackRequest });
            return (LeaveFeedbackResponseType)results[0];
        }

        [System.Web.Services.Protocols.SoapHeaderAttribute("RequesterCredentials", Direction = System.Web.Services.Protocols.SoapHeaderDirection.InOut)]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("RelistFixedPriceItemResponse", Namespace = "urn:ebay:apis:eBLBaseComponents")]
        public RelistFixedPriceItemResponseType RelistFixedPriceItem([System.Xml.Serialization.XmlElementAttribute(Namespace = "urn:ebay:apis:eBLBaseComponents")] RelistFixedPriceItemRequestType RelistFixedPriceItemRequest)
        {
            object[] results = this.Invoke("RelistFixedPriceItem", new object[] { RelistFixedPriceItemRequest });
            return (RelistFixedPriceItemResponseType)results[0];
        }

        [System.Web.Services.Protocols.SoapHeaderAttribute("RequesterCredentials", Direction = System.Web.Services.Protocols.SoapHeaderDirection.InOut)]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("RelistItemResponse", Namespace = "urn:ebay:apis:eBLBaseComponents")]
        public RelistItemResponseType RelistItem([System.Xml.Serialization.XmlElementAttribute(Namespace = "urn:ebay:apis:eBLBaseComponents")] RelistItemRequestType RelistItemRequest)
        {
            object[] results = this.Invoke("RelistItem", new object[] { RelistItemRequest });
            return (RelistItemResponseType)results[0];
        }

        [System.Web.Services.Protocols.SoapHeaderAttribute("RequesterCredentials", Direction = System.Web.Services.Protocols.SoapHeaderDirection.InOut)]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("RespondToBestOfferResponse", Namespace = "urn:ebay:apis:eBLBaseComponents")]
        public RespondToBestOfferResponseType RespondToBestOffer([System.Xml.Serialization.XmlElementAttribute(Namespace = "urn:ebay:apis:eBLBaseComponents")] RespondToBestOfferRequestType RespondToBestOfferRequest)
        {
            object[] results = this.Invoke("RespondToBestOffer", new object[] { RespondToBestOfferRequest });
            return (RespondToBestOfferResponseType)results[0];
        }

        [System.Web.Services.Protocols.SoapHeaderAttribute("RequesterCredentials", Direction = System.Web.Services.Protocols.SoapHeaderDirection.InOut)]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("ReviseFixedPriceItemResponse", Namespace = "urn:ebay:apis:eBLBaseComponents")]
        public ReviseFixedPriceItemResponseType ReviseFixedPriceItem([System.Xml.Serialization.XmlElementAttribute(Namespace = "urn:ebay:apis:eBLBaseComponents")] ReviseFixedPriceItemRequestType ReviseFixedPriceItemRequest)
        {
            object[] results = this.Invoke("ReviseFixedPriceItem", new object[] { ReviseFixedPriceItemRequest });
            return (ReviseFixedPriceItemResponseType)results[0];
        }

        [System.Web.Services.Protocols.SoapHeaderAttribute("RequesterCredentials", Direction = System.Web.Services.Protocols.SoapHeaderDirection.InOut)]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("ReviseItemResponse", Namespace = "urn:ebay:apis:eBLBaseComponents")]
        public ReviseItemResponseType ReviseItem([System.Xml.Serialization.XmlElementAttribute(Namespace = "urn:ebay:apis:eBLBaseComponents")] ReviseItemRequestType ReviseItemRequest)
        {
            object[] results = this.Invoke("ReviseItem", new object[] { ReviseItemRequest });
            return (ReviseItemResponseType)results[0];
        }

        [System.Web.Services.Protocols.SoapHeaderAttribute("RequesterCredentials", Direction = System.Web.Services.Protocols.SoapHeaderDirection.InOut)]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("SendInvoiceResponse", Namespace = "urn:ebay:apis:eBLBaseComponents")]
        public SendInvoiceResponseType SendInvoice([System.Xml.Serialization.XmlElementAttribute(Namespace = "urn:ebay:apis:eBLBaseComponents")] SendInvoiceRequestType SendInvoiceRequest)
        {
            object[] results = this.Invoke("SendInvoice", new object[] { SendInvoiceRequest });
            return (SendInvoiceResponseType)results[0];
        }

        [System.Web.Services.Protocols.SoapHeaderAttribute("RequesterCredentials", Direction = System.Web.Services.Protocols.SoapHeaderDirection.InOut)]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("VerifyAddItemResponse", Namespace = "urn:ebay:apis:eBLBaseComponents")]
        public VerifyAddItemResponseType VerifyAddItem([System.Xml.Serialization.XmlElementAttribute(Namespace = "urn:ebay:apis:eBLBaseComponents")] VerifyAddItemRequestType VerifyAddItemRequest)
        {
            object[] results = this.Invoke("VerifyAddItem", new object[] { VerifyAddItemRequest });
            return (VerifyAddItemResponseType)results[0];
        }

        [System.Web.Services.Protocols.SoapHeaderAttribute("RequesterCredentials", Direction = System.Web.Services.Protocols.SoapHeaderDirection.InOut)]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("VerifyRelistItemResponse", Namespace = "urn:ebay:apis:eBLBaseComponents")]
        public VerifyRelistItemResponseType VerifyRelistItem([System.Xml.Serialization.XmlElementAttribute(Namespace = "urn:ebay:apis:eBLBaseComponents")] VerifyRelistItemRequestType VerifyRelistItemRequest)
        {
            object[] results = this.Invoke("VerifyRelistItem", new object[] { VerifyRelistItemRequest });
            return (VerifyRelistItemResponseType)results[0];
        }
    }
}
