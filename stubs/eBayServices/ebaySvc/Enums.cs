// Stand-in for the enums of eBay's Trading API proxy (generated from eBaySvc.wsdl, namespace
// urn:ebay:apis:eBLBaseComponents), which is not in the repository. Value names are the schema's
// own, in its order (the first value is what a new array element holds). SiteCodeType,
// CurrencyCodeType and ShippingPackageCodeType carry the schema's full lists (site and currency
// lookups and 002's package list run over them); SiteCodeType also has ENCA and CAFR, which 001
// names. The other enums hold the values the code uses plus the schema's common ones.
using System.Xml.Serialization;

namespace eBayAPIManager.ebaySvc
{
    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public enum SiteCodeType
    {
        US,
        Canada,
        UK,
        Australia,
        Austria,
        Belgium_French,
        France,
        Germany,
        Italy,
        Belgium_Dutch,
        Netherlands,
        Spain,
        Switzerland,
        Taiwan,
        eBayMotors,
        HongKong,
        Singapore,
        India,
        China,
        Ireland,
        Malaysia,
        Philippines,
        Poland,
        Sweden,
        CustomCode,
        CanadaFrench,
        Russia,
        ENCA,
        CAFR
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public enum CurrencyCodeType
    {
        AFA,
        ALL,
        DZD,
        ADP,
        AOA,
        ARS,
        AMD,
        AWG,
        AUD,
        AZM,
        BSD,
        BHD,
        BDT,
        BBD,
        BYR,
        BZD,
        BMD,
        BTN,
        INR,
        BOV,
        BOB,
        BAM,
        BWP,
        BRL,
        BND,
        BGL,
        BGN,
        BIF,
        KHR,
        CAD,
        CVE,
        KYD,
        XAF,
        CLF,
        CLP,
        CNY,
        COP,
        KMF,
        CDF,
        CRC,
        HRK,
        CUP,
        CYP,
        CZK,
        DKK,
        DJF,
        DOP,
        TPE,
        ECV,
        ECS,
        EGP,
        SVC,
        ERN,
        EEK,
        ETB,
        FKP,
        FJD,
        GMD,
        GEL,
        GHC,
        GIP,
        GTQ,
        GNF,
        GWP,
        GYD,
        HTG,
        HNL,
        HKD,
        HUF,
        ISK,
        IDR,
        IRR,
        IQD,
        ILS,
        JMD,
        JPY,
        JOD,
        KZT,
        KES,
        KPW,
        KRW,
        KWD,
        KGS,
        LAK,
        LVL,
        LBP,
        LSL,
        LRD,
        LYD,
        LTL,
        MOP,
        MKD,
        MGF,
        MWK,
        MYR,
        MVR,
        MTL,
        EUR,
        MRO,
        MUR,
        MXN,
        MXV,
        MDL,
        MNT,
        XCD,
        MZM,
        MMK,
        ZAR,
        NAD,
        NPR,
        ANG,
        XPF,
        NZD,
        NIO,
        NGN,
        NOK,
        OMR,
        PKR,
        PAB,
        PGK,
        PYG,
        PEN,
        PHP,
        PLN,
        USD,
        QAR,
        ROL,
        RUB,
        RUR,
        RWF,
        SHP,
        WST,
        STD,
        SAR,
        SCR,
        SLL,
        SGD,
        SKK,
        SIT,
        SBD,
        SOS,
        LKR,
        SDD,
        SRG,
        SZL,
        SEK,
        CHF,
        SYP,
        TWD,
        TJS,
        TZS,
        THB,
        XOF,
        TOP,
        TTD,
        TND,
        TRL,
        TMM,
        UGX,
        UAH,
        AED,
        GBP,
        USS,
        USN,
        UYU,
        UZS,
        VUV,
        VEB,
        VND,
        MAD,
        YER,
        YUM,
        ZMK,
        ZWD,
        ATS,
        CustomCode
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public enum ShippingPackageCodeType
    {
        None,
        Letter,
        LargeEnvelope,
        USPSLargePack,
        VeryLargePack,
        ExtraLargePack,
        UPSLetter,
        USPSFlatRateEnvelope,
        PackageThickEnvelope,
        Roll,
        Europallet,
        OneWayPallet,
        BulkyGoods,
        Furniture,
        Cars,
        Motorbikes,
        Caravan,
        IndustryVehicles,
        ParcelOrPaddedEnvelope,
        SmallCanadaPostBox,
        MediumCanadaPostBox,
        LargeCanadaPostBox,
        SmallCanadaPostBubbleMailer,
        MediumCanadaPostBubbleMailer,
        LargeCanadaPostBubbleMailer,
        PaddedBags,
        ToughBags,
        ExpandableToughBags,
        MailingBoxes,
        Winepak,
        CustomCode
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public enum MeasurementSystemCodeType
    {
        English,
        Metric
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public enum ListingTypeCodeType
    {
        Unknown,
        Chinese,
        Dutch,
        Live,
        Auction,
        AdType,
        StoresFixedPrice,
        PersonalOffer,
        FixedPriceItem,
        Half,
        LeadGeneration,
        Express,
        Shopping,
        CustomCode
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public enum ListingStatusCodeType
    {
        Active,
        Ended,
        Completed,
        CustomCode,
        Custom
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public enum AckCodeType
    {
        Success,
        Failure,
        Warning,
        PartialFailure,
        CustomCode
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public enum SeverityCodeType
    {
        Error,
        Warning,
        CustomCode
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public enum DetailLevelCodeType
    {
        ReturnAll,
        ReturnHeaders,
        ReturnMessages
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public enum DetailNameCodeType
    {
        CountryDetails,
        CurrencyDetails,
        PaymentOptionDetails,
        RegionDetails,
        ShippingLocationDetails,
        ShippingServiceDetails,
        SiteDetails,
        TaxJurisdiction,
        URLDetails,
        TimeZoneDetails,
        RegionOfOriginDetails,
        DispatchTimeMaxDetails,
        ItemSpecificDetails,
        UnitOfMeasurementDetails,
        ShippingPackageDetails,
        ShippingCarrierDetails,
        ListingStartPriceDetails,
        ReturnPolicyDetails,
        BuyerRequirementDetails,
        ListingFeatureDetails,
        VariationDetails,
        ExcludeShippingLocationDetails,
        RecoupmentPolicyDetails,
        ShippingCategoryDetails
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public enum CountryCodeType
    {
        /// <summary>
        /// eBay's CountryCodeType lists every ISO country code, while this enum holds only these
        /// names, so any other code has no member here and the numeric values differ from eBay's.
        /// </summary>
        AA,
        AT,
        AU,
        BE,
        CA,
        CH,
        CN,
        DE,
        ES,
        FR,
        GB,
        HK,
        IE,
        IN,
        IT,
        MY,
        NL,
        PH,
        PL,
        RU,
        SE,
        SG,
        TW,
        US,
        CustomCode
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public enum BuyerPaymentMethodCodeType
    {
        None,
        MOCC,
        AmEx,
        PaymentSeeDescription,
        CCAccepted,
        PersonalCheck,
        COD,
        VisaMC,
        PaisaPayAccepted,
        Other,
        PayPal,
        Discover,
        CashOnPickup,
        MoneyXferAccepted,
        MoneyXferAcceptedInCheckout,
        OtherOnlinePayments,
        Escrow,
        PrePayDelivery,
        CODPrePayDelivery,
        PostalTransfer,
        CustomCode,
        LoanCheck,
        CashInPerson,
        ELV,
        PaisaPayEscrow,
        PaisaPayEscrowEMI,
        IntegratedMerchantCreditCard,
        Moneybookers,
        Paymate,
        ProPay,
        PayOnPickup,
        Diners,
        StandardPayment,
        DirectDebit,
        CreditCard,
        PayUponInvoice,
        QIWI,
        PayPalCredit
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public enum ListingSubtypeCodeType
    {
        ClassifiedAd,
        LocalMarketBestOfferOnly,
        CustomCode
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public enum ListingEnhancementsCodeType
    {
        Border,
        BoldTitle,
        Featured,
        Highlight,
        HomePageFeatured,
        ProPackBundle,
        BasicUpgradePackBundle,
        ValuePackBundle,
        ProPackPlusBundle,
        CustomCode
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public enum ReasonHideFromSearchCodeType
    {
        DuplicateListing,
        OutOfStock,
        CustomCode
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public enum InventoryTrackingMethodCodeType
    {
        ItemID,
        SKU,
        CustomCode
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public enum ItemSpecificSourceCodeType
    {
        ItemSpecific,
        Attribute,
        Product,
        CustomCode
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public enum ShippingServiceType
    {
        Domestic,
        International,
        CustomCode
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public enum OrderStatusCodeType
    {
        Active,
        Inactive,
        Completed,
        Cancelled,
        Shipped,
        Default,
        Authenticated,
        InProcess,
        Invalid,
        CustomCode,
        CancelPending
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public enum TradingRoleCodeType
    {
        Buyer,
        Seller,
        CustomCode
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public enum PaymentHoldStatusCodeType
    {
        PaymentReview,
        MerchantHold,
        Released,
        None,
        NewSellerHold,
        PaymentHold,
        ReleasePending,
        ReleaseConfirmed,
        CustomCode
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public enum CancelStatusCodeType
    {
        CancelRequested,
        CancelPending,
        CancelComplete,
        CancelFailed,
        CancelClosedNoRefund,
        CancelClosedWithRefund,
        CancelClosedUnknownRefund,
        CancelRejected,
        NotApplicable,
        Invalid,
        CustomCode
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public enum PaymentTransactionStatusCodeType
    {
        Failure,
        Pending,
        Success,
        CustomCode
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public enum DepositTypeCodeType
    {
        None,
        OtherMethod,
        FastDeposit,
        CustomCode
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public enum PaidStatusCodeType
    {
        NotPaid,
        BuyerHasNotCompletedCheckout,
        PaymentPendingWithPayPal,
        PaidWithPayPal,
        MarkedAsPaid,
        PaymentPendingWithEscrow,
        PaidWithEscrow,
        EscrowPaymentCancelled,
        PaymentPendingWithPaisaPay,
        PaidWithPaisaPay,
        PaymentPending,
        PaymentPendingWithPaisaPayEscrow,
        PaidWithPaisaPayEscrow,
        PaisaPayNotPaid,
        Refunded,
        WaitingForCODPayment,
        PaidCOD,
        Paid,
        CustomCode
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public enum TransactionPlatformCodeType
    {
        eBay,
        Express,
        Half,
        Shopping,
        CustomCode
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public enum AddressOwnerCodeType
    {
        PayPal,
        eBay,
        CustomCode
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public enum AddressUsageCodeType
    {
        DefaultShipping,
        Shipping,
        Invalid,
        CustomCode
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public enum FeedbackRatingStarCodeType
    {
        None,
        Yellow,
        Blue,
        Turquoise,
        Purple,
        Red,
        Green,
        YellowShooting,
        TurquoiseShooting,
        PurpleShooting,
        RedShooting,
        GreenShooting,
        SilverShooting,
        CustomCode
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public enum PayPalAccountLevelCodeType
    {
        Unverified,
        InternationalUnverified,
        Verified,
        InternationalVerified,
        Trusted,
        Unknown,
        Invalid,
        CustomCode
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public enum PayPalAccountTypeCodeType
    {
        Personal,
        Premier,
        Business,
        Unknown,
        Invalid,
        CustomCode
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public enum PayPalAccountStatusCodeType
    {
        Active,
        Closed,
        HighRestricted,
        LowRestricted,
        Locked,
        CustomCode,
        WireOff
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public enum EBaySubscriptionTypeCodeType
    {
        SellingManager,
        SellingManagerPro,
        SellerAssistant,
        SellerAssistantPro,
        EBayStoreBasic,
        EBayStoreFeatured,
        EBayStoreAnchor,
        CustomCode
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public enum AccountDetailEntryCodeType
    {
        /// <summary>
        /// eBay's AccountDetailEntryCodeType has many more entry types, so an account entry type
        /// outside this list has no member here, and casting these values to int gives different
        /// numbers from eBay's enum.
        /// </summary>
        Unknown,
        FeeInsertion,
        FeeBoldTitle,
        FeeFeatured,
        FeeFinalValue,
        FeeSubtitle,
        PaymentCC,
        CreditFinalValue,
        FinalValueFee,
        FinalValueShipping,
        PayPalOTPSucc,
        CustomCode
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public enum BestOfferStatusCodeType
    {
        Pending,
        Accepted,
        Declined,
        Expired,
        Active,
        All,
        CustomCode
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public enum BestOfferTypeCodeType
    {
        BuyerBestOffer,
        BuyerCounterOffer,
        SellerCounterOffer,
        CustomCode
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public enum BestOfferActionCodeType
    {
        Accept,
        Decline,
        Counter,
        CustomCode
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public enum CommentTypeCodeType
    {
        Positive,
        Negative,
        Neutral,
        Withdrawn,
        IndependentlyWithdrawn,
        CustomCode
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public enum ItemSortTypeCodeType
    {
        ItemID,
        CustomCode
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public enum ShippingServiceCodeType
    {
        /// <summary>
        /// eBay's ShippingServiceCodeType lists several hundred carrier services, while this enum
        /// has only these five, so any other service name cannot be represented here and
        /// USPSPriority and the rest sit at different numeric positions than in eBay's enum.
        /// </summary>
        UPSGround,
        USPSPriority,
        USPSFirstClass,
        Other,
        CustomCode
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public enum ShippingTypeCodeType
    {
        Flat,
        Calculated,
        Freight,
        Free,
        NotSpecified,
        FlatDomesticCalculatedInternational,
        CalculatedDomesticFlatInternational,
        CustomCode,
        FreightFlat
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public enum ShippingCarrierCodeType
    {
        /// <summary>
        /// eBay's ShippingCarrierCodeType names many more carriers than these six, so any other
        /// carrier has no member here and the numeric values do not match eBay's.
        /// </summary>
        UPS,
        USPS,
        FedEx,
        DHL,
        TNT,
        Other,
        CustomCode
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public enum CostGroupFlatCodeType
    {
        Group1,
        Group2,
        Group3,
        CustomCode
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public enum DescriptionTemplateCodeType
    {
        Layout,
        Theme,
        CustomCode
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public enum EndReasonCodeType
    {
        LostOrBroken,
        NotAvailable,
        Incorrect,
        OtherListingError,
        CustomCode,
        SellToHighBidder,
        Sold
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public enum AccountHistorySelectionCodeType
    {
        LastInvoice,
        SpecifiedInvoice,
        BetweenSpecifiedDates,
        CustomCode
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public enum AccountEntrySortTypeCodeType
    {
        None,
        AccountEntryCreatedTimeAscending,
        AccountEntryCreatedTimeDescending,
        CustomCode
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public enum GetAllBiddersModeCodeType
    {
        ViewAll,
        EndedListing,
        SecondChanceEligibleEndedListing,
        CustomCode
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public enum FeedbackTypeCodeType
    {
        FeedbackReceivedAsSeller,
        FeedbackReceivedAsBuyer,
        FeedbackReceived,
        FeedbackLeft,
        CustomCode
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public enum AdFormatEnabledCodeType
    {
        Disabled,
        Enabled,
        Only,
        ClassifiedAdEnabled,
        ClassifiedAdOnly,
        LocalMarketBestOfferOnly,
        CustomCode
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public enum AttributeConversionEnabledCodeType
    {
        NotApplicable,
        Enabled,
        Disabled,
        CustomCode
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public enum ClassifiedAdBestOfferEnabledCodeType
    {
        Disabled,
        Enabled,
        Required,
        CustomCode
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public enum ClassifiedAdPaymentMethodEnabledCodeType
    {
        EnabledWithCheckout,
        EnabledWithoutCheckout,
        NotSupported,
        CustomCode
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public enum ConditionEnabledCodeType
    {
        Disabled,
        Enabled,
        Required,
        CustomCode
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public enum INEscrowWorkflowTimelineCodeType
    {
        Default,
        WorkflowA,
        WorkflowB,
        CustomCode
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public enum ItemCompatibilityEnabledCodeType
    {
        Disabled,
        ByApplication,
        BySpecification,
        CustomCode
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public enum ItemSpecificsEnabledCodeType
    {
        Disabled,
        Enabled,
        CustomCode
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public enum GeographicExposureCodeType
    {
        National,
        LocalOnly,
        LocalOptional,
        CustomCode
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public enum PaymentOptionsGroupEnabledCodeType
    {
        eBayPaymentProcessEnabled,
        NonStandardPaymentsEnabled,
        eBayPaymentProcessExcluded,
        CustomCode
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public enum ProfileCategoryGroupCodeType
    {
        Inherit,
        None,
        ALL,
        MOTORS_VEHICLE,
        CustomCode
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public enum ProductCreationEnabledCodeType
    {
        Disabled,
        Enabled,
        Required,
        CustomCode
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public enum ProductIdentiferEnabledCodeType
    {
        Disabled,
        Enabled,
        Required,
        CustomCode
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public enum MinimumAdvertisedPriceExposureCodeType
    {
        PreCheckout,
        DuringCheckout,
        None,
        CustomCode
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public enum PricingTreatmentCodeType
    {
        None,
        STP,
        MAP,
        MFO,
        CustomCode
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public enum GalleryStatusCodeType
    {
        Success,
        Pending,
        InvalidUrl,
        InvalidProtocol,
        InvalidFile,
        ServerDown,
        ImageNonExistent,
        ImageReadTimeOut,
        InvalidFileFormat,
        ImageProcessingError,
        CustomCode
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public enum GalleryTypeCodeType
    {
        None,
        Featured,
        Gallery,
        Plus,
        CustomCode
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public enum PictureSourceCodeType
    {
        EPS,
        PictureManager,
        Vendor,
        CustomCode
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public enum CharityStatusCodeType
    {
        Valid,
        NoLongerValid,
        CustomCode
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public enum DiscountNameCodeType
    {
        EachAdditionalAmount,
        EachAdditionalAmountOff,
        EachAdditionalPercentOff,
        IndividualItemWeight,
        CombinedItemWeight,
        WeightOff,
        ShippingCostXForAmountY,
        ShippingCostXForItemCountN,
        MaximumShippingCostPerOrder,
        CustomCode
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public enum PaymentStatusCodeType
    {
        NoPaymentFailure,
        BuyerECheckBounced,
        BuyerCreditCardFailed,
        BuyerFailedPaymentReportedBySeller,
        PayPalPaymentInProcess,
        PaymentInProcess,
        CustomCode
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public enum CompleteStatusCodeType
    {
        Incomplete,
        Complete,
        Pending,
        CustomCode
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public enum CheckoutStatusCodeType
    {
        CheckoutComplete,
        CheckoutIncomplete,
        BuyerRequestsTotal,
        SellerResponded,
        CustomCode
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public enum RequiredSellerActionCodeType
    {
        MarkAsShipped,
        UploadTrackingInfo,
        ContactEbayCS,
        ResolveBPPTimelineViolation,
        ResolveeBPCase,
        ResolvePPPIcase,
        ResolveReturn,
        ResolveSDSCase,
        ConfirmPayment,
        None,
        CustomCode
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public enum UnpaidItemCaseStatusTypeCodeType
    {
        Open,
        ClosedWithPayment,
        ClosedWithoutPayment,
        CustomCode
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public enum UnpaidItemCaseOpenTypeCodeType
    {
        Auto,
        Manual,
        CustomCode
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public enum PeriodCodeType
    {
        Days_30,
        Days_180,
        Days_360,
        Days_1,
        Days_540,
        CustomCode
    }

    [XmlType(Namespace = "urn:ebay:apis:eBLBaseComponents")]
    public enum OrderLineItemCancelStateCodeType
    {
        CustomCode
    }
}
