using Common.DataObject;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Text;

namespace EtsyAPIManager.Model
{
  /// <summary>
  /// EtsyShop models the information about a shop that a user has.
  /// </summary>
  // https://developer.etsy.com/documentation/reference#object_shop
  public class EtsyShop : BaseDOType
  {
    /// <summary>
    /// The backing fields here are public, so writing them directly skips the change notification
    /// raised by the setters.
    /// </summary>
    public int _shopId;
    /// <summary>
    /// ID of this Shop.
    /// </summary>
    public int ShopId
    {
      get { return _shopId; }
      set { this.SetNotifyingProperty(ref _shopId, value, "ShopId"); }
    }

    public string _shopName;
    /// <summary>
    /// Unique name of Shop. Case sensitive.
    /// </summary>
    public string ShopName
    {
      get { return _shopName; }
      set { this.SetNotifyingProperty(ref _shopName, value, "ShopName"); }
    }

    public int _userId;
    /// <summary>
    /// ID of User that owns this Shop.
    /// 
    /// This may be omitted if association is not appropriate to the associated API method.
    /// </summary>
    public int UserId
    {
      get { return _userId; }
      set { this.SetNotifyingProperty(ref _userId, value, "UserId"); }
    }

    public double _creationTsz;
    /// <summary>
    /// Unix epoch timestamp of when shop was created.
    /// </summary>
    public double CreationTsz
    {
      get { return _creationTsz; }
      set { this.SetNotifyingProperty(ref _creationTsz, value, "CreationTsz"); }
    }

    public string _title;
    /// <summary>
    /// Title of this shop.
    /// </summary>
    public string Title
    {
      get { return _title; }
      set { this.SetNotifyingProperty(ref _title, value, "Title"); }
    }

    public string _announcement;
    /// <summary>
    /// Message that this User set as their Shop announcement.
    /// </summary>
    public string Announcement
    {
      get { return _announcement; }
      set { this.SetNotifyingProperty(ref _announcement, value, "Announcement"); }
    }

    public string _currencyCode;
    /// <summary>
    /// Currency code for the currency that this Shop accepts sales in.
    /// 
    ///This may be omitted if association is not appropriate to the associated API method.
    /// </summary>
    public string CurrencyCode
    {
      get { return _currencyCode; }
      set { this.SetNotifyingProperty(ref _currencyCode, value, "CurrencyCode"); }
    }

    /// <summary>
    /// Non-nullable bools are filled by comparing the parsed value with true, so a missing or null
    /// flag becomes false.
    /// </summary>
    public bool _isVacation;
    /// <summary>
    /// Flag to indicate whether shop is closed.
    /// </summary>
    public bool IsVacation
    {
      get { return _isVacation; }
      set { this.SetNotifyingProperty(ref _isVacation, value, "IsVacation"); }
    }

    public string _vacationMessage;
    /// <summary>
    /// Message that is set to display when shop is on vacation.
    /// </summary>
    public string VacationMessage
    {
      get { return _vacationMessage; }
      set { this.SetNotifyingProperty(ref _vacationMessage, value, "VacationMessage"); }
    }

    public string _saleMessage;
    /// <summary>
    /// Message to that this user has set to add to end of transaction emails.
    /// </summary>
    public string SaleMessage
    {
      get { return _saleMessage; }
      set { this.SetNotifyingProperty(ref _saleMessage, value, "SaleMessage"); }
    }

    public string _digitalSaleMessage;
    /// <summary>
    /// Message that this user has set to add to end of transaction emails for digital listings.
    /// </summary>
    public string DigitalSaleMessage
    {
      get { return _digitalSaleMessage; }
      set { this.SetNotifyingProperty(ref _digitalSaleMessage, value, "DigitalSaleMessage"); }
    }

    public double? _lastUpdatedTsz;
    /// <summary>
    /// Unix epoch timestamp for the last time the Shop was updated.
    /// 
    /// This may be omitted if association is not appropriate to the associated API method.
    /// </summary>
    public double? LastUpdatedTsz
    {
      get { return _lastUpdatedTsz; }
      set { this.SetNotifyingProperty(ref _lastUpdatedTsz, value, "LastUpdatedTsz"); }
    }

    public int? _listingActiveCount;
    /// <summary>
    /// Total number of ACTIVE Listings associated with this Shop.
    /// 
    /// This may be omitted if association is not appropriate to the associated API method.
    /// </summary>
    public int? ListingActiveCount
    {
      get { return _listingActiveCount; }
      set { this.SetNotifyingProperty(ref _listingActiveCount, value, "ListingActiveCount"); }
    }

    public int? _digitalListingCount;
    /// <summary>
    /// Total number of digital Listings associated with this Shop.
    /// 
    /// This may be omitted if association is not appropriate to the associated API method.
    /// </summary>
    public int? DigitalListingCount
    {
      get { return _digitalListingCount; }
      set { this.SetNotifyingProperty(ref _digitalListingCount, value, "DigitalListingCount"); }
    }

    public string _loginName;
    /// <summary>
    /// The login_name of the User that owns this Shop.
    /// </summary>
    public string LoginName
    {
      get { return _loginName; }
      set { this.SetNotifyingProperty(ref _loginName, value, "LoginName"); }
    }

    public bool _acceptsCustomRequests;
    /// <summary>
    /// Whether this Shop accepts custom orders.
    /// </summary>
    public bool AcceptsCustomRequests
    {
      get { return _acceptsCustomRequests; }
      set { this.SetNotifyingProperty(ref _acceptsCustomRequests, value, "AcceptsCustomRequests"); }
    }

    public string _policyWelcome;
    /// <summary>
    /// Shop`s welcome message.
    /// 
    /// This may be omitted if association is not appropriate to the associated API method.
    /// </summary>
    public string PolicyWelcome
    {
      get { return _policyWelcome; }
      set { this.SetNotifyingProperty(ref _policyWelcome, value, "PolicyWelcome"); }
    }

    public string _policyPayment;
    /// <summary>
    /// Shop payment policy.
    /// 
    /// This may be omitted if association is not appropriate to the associated API method.
    /// </summary>
    public string PolicyPayment
    {
      get { return _policyPayment; }
      set { this.SetNotifyingProperty(ref _policyPayment, value, "PolicyPayment"); }
    }

    public string _policyShipping;
    /// <summary>
    /// Shop shipping policy.
    /// 
    /// This may be omitted if association is not appropriate to the associated API method.
    /// </summary>
    public string PolicyShipping
    {
      get { return _policyShipping; }
      set { this.SetNotifyingProperty(ref _policyShipping, value, "PolicyShipping"); }
    }

    public string _policyRefunds;
    /// <summary>
    /// Shop refund policy.
    /// 
    /// This may be omitted if association is not appropriate to the associated API method.
    /// </summary>
    public string PolicyRefunds
    {
      get { return _policyRefunds; }
      set { this.SetNotifyingProperty(ref _policyRefunds, value, "PolicyRefunds"); }
    }

    public string _policyAdditional;
    /// <summary>
    /// Other shop policies.
    /// 
    /// This may be omitted if association is not appropriate to the associated API method.
    /// </summary>
    public string PolicyAdditional
    {
      get { return _policyAdditional; }
      set { this.SetNotifyingProperty(ref _policyAdditional, value, "PolicyAdditional"); }
    }

    public string _policySellerInfo;
    /// <summary>
    /// Shop policy information about the shop owner(s).
    /// 
    /// This may be omitted if association is not appropriate to the associated API method.
    /// </summary>
    public string PolicySellerInfo
    {
      get { return _policySellerInfo; }
      set { this.SetNotifyingProperty(ref _policySellerInfo, value, "PolicySellerInfo"); }
    }

    public double? _policyUpdatedTsz;
    /// <summary>
    /// Unix epoch timestamp of when policies were last updated.
    /// 
    /// This may be omitted if association is not appropriate to the associated API method.
    /// </summary>
    public double? PolicyUpdatedTsz
    {
      get { return _policyUpdatedTsz; }
      set { this.SetNotifyingProperty(ref _policyUpdatedTsz, value, "PolicyUpdatedTsz"); }
    }

    public bool _policyHasPrivateReceiptInfo;
    /// <summary>
    /// Flag to indicate whether this shop has additional shop policies that are only disclosed to buyers with purchases.\
    /// 
    /// This may be omitted if association is not appropriate to the associated API method.
    /// </summary>
    public bool PolicyHasPrivateReceiptInfo
    {
      get { return _policyHasPrivateReceiptInfo; }
      set { this.SetNotifyingProperty(ref _policyHasPrivateReceiptInfo, value, "PolicyHasPrivateReceiptInfo"); }
    }

    public string _vacationAutoreply;
    /// <summary>
    /// Shop vacation autoreply message.
    /// 
    /// This may be omitted if association is not appropriate to the associated API method.
    /// </summary>
    public string VacationAutoreply
    {
      get { return _vacationAutoreply; }
      set { this.SetNotifyingProperty(ref _vacationAutoreply, value, "VacationAutoreply"); }
    }

    public string _gaCode;
    /// <summary>
    /// Shop Google Analytics account ID.
    /// 
    /// This may be omitted if association is not appropriate to the associated API method.
    /// </summary>
    public string GaCode
    {
      get { return _gaCode; }
      set { this.SetNotifyingProperty(ref _gaCode, value, "GaCode"); }
    }

    public string _url;
    /// <summary>
    /// The URL for this shop. If this is a Pattern, this will be the external Etsy URL for it.
    /// 
    /// This may be omitted if association is not appropriate to the associated API method.
    /// </summary>
    public string Url
    {
      get { return _url; }
      set { this.SetNotifyingProperty(ref _url, value, "Url"); }
    }

    public string _imageUrl760x100;
    /// <summary>
    /// Shop`s banner image URL.
    /// 
    /// This may be omitted if association is not appropriate to the associated API method.
    /// </summary>
    public string ImageUrl760x100
    {
      get { return _imageUrl760x100; }
      set { this.SetNotifyingProperty(ref _imageUrl760x100, value, "ImageUrl760x100"); }
    }

    public int? _numFavorers;
    /// <summary>
    /// Number of times this shop`s listings being favored.
    /// 
    /// This may be omitted if association is not appropriate to the associated API method.
    /// </summary>
    public int? NumFavorers
    {
      get { return _numFavorers; }
      set { this.SetNotifyingProperty(ref _numFavorers, value, "NumFavorers"); }
    }

    /// <summary>
    /// Languages holds the shop's language codes joined with commas, for example "en-US,de".
    /// </summary>
    public string _languages;
    /// <summary>
    /// Language of this shop.
    /// 
    /// This may be omitted if association is not appropriate to the associated API method.
    /// </summary>
    public string Languages
    {
      get { return _languages; }
      set { this.SetNotifyingProperty(ref _languages, value, "Languages"); }
    }

    public int? _upcomingLocalEventId;
    /// <summary>
    /// The ID of the Etsy Local event which the Etsy Local seller opted-in to AND has been approved by an Etsy Merchandiser. This is either an upcoming event or one currently being promoted.
    /// 
    /// This may be omitted if association is not appropriate to the associated API method.
    /// </summary>
    public int? UpcomingLocalEventId
    {
      get { return _upcomingLocalEventId; }
      set { this.SetNotifyingProperty(ref _upcomingLocalEventId, value, "UpcomingLocalEventId"); }
    }

    public string _iconUrlFullxFull;
    /// <summary>
    /// Shop`s logo image URL.
    /// 
    /// This may be omitted if association is not appropriate to the associated API method.
    /// </summary>
    public string IconUrlFullxFull
    {
      get { return _iconUrlFullxFull; }
      set { this.SetNotifyingProperty(ref _iconUrlFullxFull, value, "IconUrlFullxFull"); }
    }

    public bool _isUsingStructuredPolicies;
    /// <summary>
    /// Whether this shop uses structed policies over unstructured policies.
    /// </summary>
    public bool IsUsingStructuredPolicies
    {
      get { return _isUsingStructuredPolicies; }
      set { this.SetNotifyingProperty(ref _isUsingStructuredPolicies, value, "IsUsingStructuredPolicies"); }
    }

    public bool _hasOnboardedStructuredPolicies;
    /// <summary>
    /// Whether this shop has moved over to structured policies.
    /// </summary>
    public bool HasOnboardedStructuredPolicies
    {
      get { return _hasOnboardedStructuredPolicies; }
      set { this.SetNotifyingProperty(ref _hasOnboardedStructuredPolicies, value, "HasOnboardedStructuredPolicies"); }
    }

    public bool _hasUnstructuredPolicies;
    /// <summary>
    /// Whether this shop has unstructed policies (which is now deprecated) or not.
    /// </summary>
    public bool HasUnstructuredPolicies
    {
      get { return _hasUnstructuredPolicies; }
      set { this.SetNotifyingProperty(ref _hasUnstructuredPolicies, value, "HasUnstructuredPolicies"); }
    }

    public bool _useNewInventoryEndpoints;
    /// <summary>
    /// Whether this shop uses the newer inventory endpoints instead of the legacy.
    /// </summary>
    public bool UseNewInventoryEndpoints
    {
      get { return _useNewInventoryEndpoints; }
      set { this.SetNotifyingProperty(ref _useNewInventoryEndpoints, value, "UseNewInventoryEndpoints"); }
    }

    public bool _includeDisputeFormLink;
    /// <summary>
    /// Whether the standard template for shops with unstructed policies include a link to Etsy’s Contact Us page.
    /// </summary>
    public bool IncludeDisputeFormLink
    {
      get { return _includeDisputeFormLink; }
      set { this.SetNotifyingProperty(ref _includeDisputeFormLink, value, "IncludeDisputeFormLink"); }
    }

    /// <summary>
    /// Expects an object with a "results" array. A missing "results" makes the foreach throw, and
    /// an empty array returns an empty list.
    /// </summary>
    public static List<EtsyShop> CreateFromApiResponse(JObject shops)
    {
      var results = (JArray)shops["results"];
      var shopList = new List<EtsyShop>();
      foreach (JObject shop in results)
      {
        // shop_id, user_id and creation_tsz are cast to non-nullable types and throw when missing
        // or null. The nullable counts and timestamps become null instead.
        var toAdd = new EtsyShop()
        {
          ShopId = (int)shop["shop_id"],
          ShopName = (string)shop["shop_name"],
          UserId = (int)shop["user_id"],
          CreationTsz = (double)shop["creation_tsz"],
          Title = (string)shop["title"],
          Announcement = (string)shop["announcement"],
          CurrencyCode = (string)shop["currency_code"],
          IsVacation = (bool?)shop["is_vacation"] == true,
          VacationMessage = (string)shop["vacation_message"],
          SaleMessage = (string)shop["sale_message"],
          DigitalSaleMessage = (string)shop["digital_sale_message"],
          LastUpdatedTsz = (double?)shop["last_updated_tsz"],
          ListingActiveCount = (int?)shop["listing_active_count"],
          DigitalListingCount = (int?)shop["digital_listing_count"],
          LoginName = (string)shop["login_name"],
          AcceptsCustomRequests = (bool?)shop["accepts_custom_requests"] == true,
          PolicyWelcome = (string)shop["policy_welcome"],
          PolicyPayment = (string)shop["policy_payment"],
          PolicyShipping = (string)shop["policy_shipping"],
          PolicyRefunds = (string)shop["policy_refunds"],
          PolicyAdditional = (string)shop["policy_additional"],
          PolicySellerInfo = (string)shop["policy_seller_info"],
          PolicyUpdatedTsz = (double?)shop["policy_updated_tsz"],
          PolicyHasPrivateReceiptInfo = (bool?)shop["policy_has_private_receipt_info"] == true,
          VacationAutoreply = (string)shop["vacation_autoreply"],
          GaCode = (string)shop["ga_code"],
          Url = (string)shop["url"],
          ImageUrl760x100 = (string)shop["image_url_760x100"],
          NumFavorers = (int?)shop["num_favorers"],
          UpcomingLocalEventId = (int?)shop["upcoming_local_event_id"],
          IconUrlFullxFull = (string)shop["icon_url_fullxfull"],
          IsUsingStructuredPolicies = (bool?)shop["is_using_structured_policies"] == true,
          HasOnboardedStructuredPolicies = (bool?)shop["has_onboarded_structured_policies"] == true,
          HasUnstructuredPolicies = (bool?)shop["has_unstructured_policies"] == true,
          UseNewInventoryEndpoints = (bool?)shop["use_new_inventory_endpoints"] == true,
          IncludeDisputeFormLink = (bool?)shop["include_dispute_form_link"] == true,
        };
        // The loop writes a comma before every language except the first, so there are no leading
        // or trailing commas. An empty array gives an empty string.
        var sb = new StringBuilder();
        bool firstLanguage = true;
        // "languages" must be present as an array. A missing node makes the foreach throw.
        foreach (var language in (JArray)shop["languages"])
        {
          var val = (string)language;
          if (!firstLanguage)
            sb.Append(",");   // Don't want to violate RFC4180, so just comma separate these.
          else
            firstLanguage = false;
          sb.Append(val);
        }
        toAdd.Languages = sb.ToString();
        shopList.Add(toAdd);
      }
      return shopList;
    }
  }
}
