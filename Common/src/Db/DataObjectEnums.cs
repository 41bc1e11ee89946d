namespace DataObject
{
    /// <summary>
    /// The grids and views whose column lists are saved (Views and ViewColumns hold the name as ViewType).
    /// </summary>
    public enum ViewTypeEnum
    {
        AmznListing,
        LISTINGS,
        Listing,
        ListingTemplate,
        ListingTemplates,
        ListingTemplatesSummary,
        ORDERS,
        ProductsView,
        Sales,
        SutoSaveFolder,
        Transaction
    }

    /// <summary>
    /// Kinds of folder in the item tree; stored by name in the FolderType column of Folders.
    /// </summary>
    public enum FolderTypeEnum
    {
        Activity,
        ListingTemplate,
        ListingTemplates,
        MANAGED,
        MIXED,
        Order,
        RuleBased,
        SYSTEM,
        Sales,
        SutoSaveFolder,
        Website,
        eBuyer,
        ePriceResearch,
        eSeller
    }

    /// <summary>
    /// The group a system folder of the listings tree belongs to.
    /// </summary>
    public enum FolderGroupEnum
    {
        ActiveOneBay,
        AllListings,
        EndedOrCompleted,
        InStorage,
        PreparedToUpload,
        Scheduled,
        WorkInProgress
    }

    /// <summary>
    /// The built-in folders of the listings tree; the value is the folder's id, and a sub-folder takes the id parent * 1000 + n, so the values stay small and distinct.
    /// </summary>
    public enum SystemFolderEnum
    {
        Active = 1,
        ActiveAuctionNotOnSale,
        ActiveAuctionOnSale,
        ActiveAuctionsOneBay,
        ActiveButOutOfStock,
        ActiveFixedPriceAndAlsoListedOnEtsy,
        ActiveFixedPriceAndAlsoListedOnShopify,
        ActiveFixedPriceAndNotYetListedOnEtsy,
        ActiveFixedPriceAndNotYetListedOnShopify,
        ActiveFixedPriceButCurrentPriceIsLessThanHistoricalMaxPrice,
        ActiveFixedPriceNotOnSale,
        ActiveFixedPriceOnSale,
        ActiveFixedPriceOneBay,
        ActiveOneBayButNeedsToApplyLocalChanges,
        ActivePastEndTime,
        ActivePotentialDuplicateFoldersOneBay,
        ActiveWithDuplicateEANs,
        ActiveWithDuplicateSKUs,
        ActiveWithErrorInGalleryPicture,
        ActiveWithMissingSKU,
        AllListings,
        Archived,
        Ended,
        EndedAndSold,
        EndedAndSoldOffeBay,
        EndedButUnsold,
        EndedUnsoldButNotRelisted,
        NotTweeted,
        OneBayEndedEbayAcutionEligibleForRelistFeeCredit,
        OneBayEndedEbayAuction,
        OneBayEndedFixedPrice,
        Scheduled,
        ScheduledLocally,
        ScheduledOneBay,
        SubmissionErrors,
        Tweeted,
        Unarchived,
        WaitingToUpload,
        WorkInProgress
    }

    /// <summary>
    /// Names of the settings kept in the Settings table; the name is stored as SettingName.
    /// </summary>
    public enum SettingNameEnum
    {
        AllSitesSupportedByApplication,
        AllowMultipleFoldersForListings_Bool,
        BILLING_METHOD,
        BILLING_PLAN_ID,
        BILLING_START_DATE,
        CustomerID,
        CustomerUserID,
        DatabaseBackupsFolderPath,
        DefaultSiteCodes,
        FolderExpansionState,
        FolderVisibilityState,
        HAS_SUBSCRIBED_FOR_DATA_EXPORT,
        HAS_SUBSCRIBED_FOR_NO_LOGO,
        HoursToCheckForCompletedItemsComplete,
        HoursToCheckForCompletedItemsContinue,
        HoursToCheckForCompletedItemsIncomplete,
        HoursToCheckForCompletedItemsText,
        HoursToCheckForStalledItemsAndListingSessions,
        HoursToCheckForStalledSaleActiveListings,
        HoursToCheckSellingErrorsAndProcess,
        HoursToCheckSellingProgressAndIndicateErrors,
        HoursToCheckSellingProgressAndTerminateUploads,
        HoursToCheckStartAndEndSellingCompletion,
        HoursToDeleteEmptyRelistingLeaderEntries,
        HoursToDeleteUnSuccessfulSaleListings,
        HoursToProcessActiveListings,
        HoursToProcessCatchAChatMessages,
        HoursToProcessFacebookPosts,
        HoursToProcessSalesDownloads,
        HoursToProcessScheduledListings,
        HoursToProcessTerapeakProductResearchDownloads,
        HoursToProcessTweets,
        HoursToRetryStalledBulkUploads,
        HoursToRetryStalledOnDemandUploads,
        HoursToRunPurger,
        HoursToScheduleRandomSalePromotion,
        HoursToScheduleRandomSalePromotionAndPlanMODAndBIN,
        IN_TRIAL_PERIOD,
        ImportedPicturesDirectory,
        IsConfigured,
        MAX_NUMBER_OF_EBAY_ACCS_CODE,
        MAX_NUMBER_OF_SITES_CODE,
        ManagedSites,
        OnlyLeaveFeedbackWhenPositive,
        PURCHASED_FACEBOOK_PACKAGE_ID,
        PURCHASED_TWITTER_PACKAGE_ID,
        PackageCode,
        SUBSCRIPTION_LEVEL,
        SendErrorReportsToCS,
        SendFeedbackToBuyer,
        ShopifyWebhookSecretRegistered,
        SitesConfigured,
        TOTAL_LISTINGS_PACKAGE_CODE
    }

    /// <summary>
    /// What a folder or history row points at; stored by name as ContentType.
    /// </summary>
    public enum ContentTypeEnum
    {
        Listing,
        ListingTemplate,
        OrderTransaction,
        Product
    }

    /// <summary>
    /// The system tags that an ad template's HTML may hold; the tag text is the member name.
    /// </summary>
    public enum AdTemplateTagsEnum
    {
        ASIN,
        AmznDescription,
        AmznTitle,
        Bullet1,
        Bullet2,
        Bullet3,
        Bullet4,
        Bullet5,
        BusName,
        Condition,
        ConditionDescription,
        Description,
        FixedPrice,
        FormattedWeight,
        GenericKeywords,
        Keyword1,
        Keyword2,
        Keyword3,
        Keyword4,
        Keyword5,
        Mfg,
        PackageDepth,
        PackageLength,
        PackageWidth,
        PaymentPolicyDescription,
        PicSrc1,
        PicSrc10,
        PicSrc11,
        PicSrc12,
        PicSrc2,
        PicSrc3,
        PicSrc4,
        PicSrc5,
        PicSrc6,
        PicSrc7,
        PicSrc8,
        PicSrc9,
        Picture1,
        Picture10,
        Picture11,
        Picture12,
        Picture2,
        Picture3,
        Picture4,
        Picture5,
        Picture6,
        Picture7,
        Picture8,
        Picture9,
        Platinum1,
        Platinum2,
        Platinum3,
        Platinum4,
        Platinum5,
        ReturnPolicyDescription,
        ReturnWithin,
        SKU,
        SKU_VALUE,
        ShippingPolicyDescription,
        SubTitle,
        Title,
        WeightMajor,
        WeightMinor,
        eBayUserID
    }

    /// <summary>
    /// Column names of the Listing table that the code names.
    /// </summary>
    public enum ListingFieldsEnum
    {
        ApplicationData,
        ApplyShippingDiscount,
        AutoPay,
        BTListingID,
        BuyerResponsibleForShipping,
        CFNamesAndValues,
        CategoryBasedAttributesPrefill,
        CategoryMappingAllowed,
        Country,
        DateLastModifiedByWL,
        DisableBuyerRequirements,
        DispatchTimeMax,
        ExcludeShipToLocations,
        FeeXML,
        FolderID,
        FreeAddedCategory_CategoryID,
        GalleryDuration,
        GalleryURL,
        GetItFast,
        IntegratedMerchantCreditCardEnabled,
        IsFlagged,
        ItemPolicyViolation_PolicyID,
        ItemPolicyViolation_PolicyText,
        ListingCheckoutRedirectPreference_ProStoresStoreName,
        ListingCheckoutRedirectPreference_SellerThirdPartyUsername,
        ListingDesigner_OptimalPictureSize,
        ListingEnhancement,
        ListingSubtype2,
        Location,
        MadeForOutletComparisonPrice,
        MinimumAdvertisedPrice,
        MinimumAdvertisedPriceExposure,
        OutOfStock,
        PayPalEmailAddress,
        PaymentMethods,
        PhotoDisplay,
        PictureDetails_GalleryErrorInfo,
        PictureDetails_GalleryStatus,
        PostalCode,
        PricingTreatment,
        RelistFromeBayItemID,
        SelectedValuesForEachVariationName,
        SentToFacebook,
        SentToTwitter,
        ShipToLocations,
        SoldOffeBay,
        SoldOneBay,
        StorageLocationID,
        ThirdPartyCheckoutIntegration,
        VATDetails_BusinessSeller,
        VATDetails_RestrictedToBusiness,
        ViewItemURL
    }

    /// <summary>
    /// Column names of the Products table that the code names.
    /// </summary>
    public enum ProductFieldsEnum
    {
        CFNamesAndValues,
        CISNameValueGroupID,
        ConsignorID,
        ConsignorPolicyID,
        FolderID,
        InventoryCountsUpdatedOn,
        InventoryID,
        IsObsolete,
        MergedIntoProductID,
        NumListings,
        OpeningQty,
        ProductID,
        RevisedFromProductID,
        RevisedIntoProductID,
        Title,
        TotalQtyActive,
        TotalQtyAvailableToList,
        TotalQtyInStock,
        TotalQtyInwards,
        TotalQtyScheduled,
        TotalQtyShippedReturned,
        TotalQtySold,
        TotalQtySoldAndShipped,
        TotalQtyToShip,
        TrackInventory,
        eBayProductDetailsURL,
        eBayProductID,
        eBayProductReferenceID
    }

    /// <summary>
    /// Whether error reports go to customer support; stored by name as the SendErrorReportsToCS setting.
    /// </summary>
    public enum SendErrorReportsToCSEnum
    {
        Unknown,
        eDoNotSend
    }

    /// <summary>
    /// Kinds of eBay site details that are stored in eBayDetails, by name.
    /// </summary>
    public enum EbayDetailsDetailTypeEnum
    {
        Country,
        ExcludeShippingLocation,
        ShippingLocation
    }

    /// <summary>
    /// Column names of the AdTemplates table that the code names.
    /// </summary>
    public enum AdTemplateField
    {
        TemplateID
    }

    /// <summary>
    /// Column names of the ListingVariations table that the code names.
    /// </summary>
    public enum VariationField
    {
        Quantity
    }

    /// <summary>
    /// Column names of the Consignors table that the code names.
    /// </summary>
    public enum ConsignorFieldsEnum
    {
        AddressLine1,
        AddressLine2,
        AddressLine3,
        BTConsignorID,
        CFNamesAndValues,
        City,
        ConsignorID,
        Country,
        Email01,
        Email02,
        Notes,
        State,
        Tel01,
        Tel02,
        WebPage,
        ZipCode
    }

    /// <summary>
    /// Column names of the ConsignorPolicies table that the code names.
    /// </summary>
    public enum ConsignorPolicyFieldsEnum
    {
        AmountToChargeForEachListing,
        ConsignorPolicyID,
        DateCreated,
        DateLastUpdated
    }

    /// <summary>
    /// Column names of the StorageLocations table that the code names.
    /// </summary>
    public enum StorageLocationFieldsEnum
    {
        LocationID,
        LocationName
    }

    /// <summary>
    /// Column names of the ListingTemplates table that the code names.
    /// </summary>
    public enum ListingTemplateFieldsEnum
    {
        BTTemplateID,
        TemplateID,
        Title
    }

    /// <summary>
    /// Computed columns of the listings grid that the code names.
    /// </summary>
    public enum ListingExtendedFieldsEnum
    {
        ConvertedCurrentPrice
    }

    /// <summary>
    /// Column names of the eBayDetails table that the code names.
    /// </summary>
    public enum ColumnNamesEnum
    {
        Description,
        ExtraInfo
    }

    /// <summary>
    /// The feedback a buyer left; every value is non-zero, so that storing it in the FeedbackReceived bit column marks the feedback as received.
    /// </summary>
    public enum FeedbackResultEnum
    {
        Negative = 3,
        Neutral = 2,
        Positive = 1
    }

    /// <summary>
    /// How a consignor policy computes the commission; stored by name.
    /// </summary>
    public enum PolicyTypeEnum
    {
        Amount,
        AmountPlusUsedTicketsFromExpenses,
        Percent,
        PercentPlusUsedTicketsFromExpenses,
        PercentPlusUsedTicketsFromExpensesPlusTicketingCommission
    }

    /// <summary>
    /// The kind of a MessageDOType; stored by name in Messages.
    /// </summary>
    public enum MessageType
    {
        EXCEPTION,
        INFO
    }
}

namespace Common
{
    /// <summary>
    /// What a custom field belongs to; stored by name as CFType in CustomFields.
    /// </summary>
    public enum CustomFieldTypeEnum
    {
        Custom,
        ListingTemplateCF,
        Product
    }

    /// <summary>
    /// Column names of the Addresses table that the code names.
    /// </summary>
    public enum AddressesFieldsEnum
    {
        AddressID,
        BTAddressID,
        County,
        PhoneAreaOrCityCode,
        PhoneLocalNumber,
        PostalCode,
        eBayAddressID
    }

    /// <summary>
    /// The keys of a condition descriptor's fields in the text that stores it ("Name=27502||Value=275024").
    /// </summary>
    public enum ConditionDescriptorDefinitionQualifierType
    {
        Name,
        Value
    }
}
