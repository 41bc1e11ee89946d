/*
 * Turns Etsy listing JSON from an API response into EtsyListing objects, each property storing its
 * value through SetNotifyingProperty from BaseDOType. CreateFromApiResponse walks the response's
 * "results" array and fills scalar fields in one object initializer. It then applies conditional
 * steps for enum-typed fields, nested collections, translation text and user data. Nested arrays
 * and objects go to the parsers of EtsyListingInventory, EtsyListingImage, EtsyPropertyValue,
 * EtsyPaymentTemplate and EtsyShippingTemplate. Later steps overwrite values the initializer set,
 * so their order decides what the finished object holds.
 */
using System.Collections.Generic;
using Common;
using Common.DataObject;
using Newtonsoft.Json.Linq;

namespace EtsyAPIManager.Model
{
    /// <summary>
    /// One listing is a flat object: list-valued JSON fields such as tags and materials are held as
    /// single strings, while inventory, images, attributes, payment and shipping data are held as
    /// lists of their own model types.
    /// </summary>
    public class EtsyListing : BaseDOType
    {
        /// <summary>
        /// Model Private Variables
        /// </summary>

        private long _listingId;
        /// <summary>
        /// Apart from the listing id, every backing field is nullable or a reference type, so a
        /// value missing from the JSON stays null rather than becoming zero.
        /// </summary>
        private string _state;
        private long? _userId;
        private long? _categoryId;
        private string _title;
        private string _description;
        private double? _creationTsz;
        private double? _endingTsz;
        private double? _originalCreationTsz;
        private double? _lastModifiedTsz;
        private double? _price;
        private string _currencyCode;
        private long? _quantity;
        private string _tags;
        private string _categoryPath;
        private string _categoryPathIds;
        private long? _taxonomyId;
        private long? _suggestedTaxonomyId;
        private string _taxonomyPath;
        private string _materials;
        private long? _shopSectionId;
        private double? _stateTsz;
        private string _url;
        private long? _views;
        private long? _numFavorers;
        private long? _shippingTemplateId;
        private long? _processingMin;
        private long? _processingMax;
        private WhoMadeEnum? _whoMade;
        private bool? _isSupply;
        private string _whenMade;
        private long? _itemWeight;
        private ItemWeightUnitEnum? _itemWeightUnits;
        private long? _itemLength;
        private long? _itemWidth;
        private long? _itemHeight;
        private ItemDimensionsUnitEnum? _itemDimensionsUnit;
        private bool? _isPrivate;
        public RecipientEnum? _recipient;
        public OccasionEnum? _occasion;
        private string _style;
        private bool? _nonTaxable;
        private bool? _isCustomizable;
        private bool? _isDigital;
        private string _fileData;
        private bool? _canWriteInventory;
        private bool? _hasVariations;
        private bool? _shouldAutoRenew;
        private string _language;
        /// <summary>
        /// The nested collections stay null unless the item carries the matching PascalCase key
        /// (Inventory, Images, Attributes, PaymentInfo) with a non-null value.
        /// </summary>
        private List<EtsyListingInventory> _inventory;
        private List<EtsyListingImage> _images;
        private List<EtsyPropertyValue> _attributes;
        private List<EtsyPaymentTemplate> _paymentInfo;
        //Model Properties

        public long ListingId
        {
            get { return _listingId; }
            // Like the other setters backed by a private field, this stores the value through
            // SetNotifyingProperty inherited from BaseDOType instead of assigning the field
            // directly.
            set { SetNotifyingProperty(ref _listingId, value); }
        }
        public string State
        {
            get { return _state; }
            set { SetNotifyingProperty(ref _state, value); }
        }
        public long? UserId
        {
            get { return _userId; }
            set { SetNotifyingProperty(ref _userId, value); }
        }
        public long? CategoryId
        {
            get { return _categoryId; }
            set { SetNotifyingProperty(ref _categoryId, value); }
        }
        public string Title
        {
            get { return _title; }
            set { SetNotifyingProperty(ref _title, value); }
        }
        public string Description
        {
            get { return _description; }
            set { SetNotifyingProperty(ref _description, value); }
        }
        public double? CreationTsz
        {
            // The timestamp fields keep the number from the JSON as a double; nothing here
            // converts them to a date type.
            get { return _creationTsz; }
            set { SetNotifyingProperty(ref _creationTsz, value); }
        }
        public double? EndingTsz
        {
            get { return _endingTsz; }
            set { SetNotifyingProperty(ref _endingTsz, value); }
        }
        public double? OriginalCreationTsz
        {
            get { return _originalCreationTsz; }
            set { SetNotifyingProperty(ref _originalCreationTsz, value); }
        }
        public double? LastModifiedTsz
        {
            get { return _lastModifiedTsz; }
            set { SetNotifyingProperty(ref _lastModifiedTsz, value); }
        }
        public double? Price
        {
            get { return _price; }
            set { SetNotifyingProperty(ref _price, value); }
        }
        public string CurrencyCode
        {
            get { return _currencyCode; }
            set { SetNotifyingProperty(ref _currencyCode, value); }
        }
        public long? Quantity
        {
            get { return _quantity; }
            set { SetNotifyingProperty(ref _quantity, value); }
        }
        public string Tags
        {
            // The parser fills this by passing the tags array to UtilsType.FlattenToCSV, and
            // CategoryPath, CategoryPathIds, TaxonomyPath and Materials are filled the same way
            // from their own arrays.
            get { return _tags; }
            set { SetNotifyingProperty(ref _tags, value); }
        }
        public string CategoryPath
        {
            get { return _categoryPath; }
            set { SetNotifyingProperty(ref _categoryPath, value); }
        }
        public string CategoryPathIds
        {
            get { return _categoryPathIds; }
            set { SetNotifyingProperty(ref _categoryPathIds, value); }
        }
        public long? TaxonomyId
        {
            get { return _taxonomyId; }
            set { SetNotifyingProperty(ref _taxonomyId, value); }
        }
        public long? SuggestedTaxonomyId
        {
            get { return _suggestedTaxonomyId; }
            set { SetNotifyingProperty(ref _suggestedTaxonomyId, value); }
        }
        public string TaxonomyPath
        {
            get { return _taxonomyPath; }
            set { SetNotifyingProperty(ref _taxonomyPath, value); }
        }
        public string Materials
        {
            get { return _materials; }
            set { SetNotifyingProperty(ref _materials, value); }
        }
        public long? ShopSectionId
        {
            get { return _shopSectionId; }
            set { SetNotifyingProperty(ref _shopSectionId, value); }
        }
        public double? StateTsz
        {
            get { return _stateTsz; }
            set { SetNotifyingProperty(ref _stateTsz, value); }
        }
        public string Url
        {
            get { return _url; }
            set { SetNotifyingProperty(ref _url, value); }
        }
        public long? Views
        {
            get { return _views; }
            set { SetNotifyingProperty(ref _views, value); }
        }
        public long? NumFavorers
        {
            get { return _numFavorers; }
            set { SetNotifyingProperty(ref _numFavorers, value); }
        }
        public long? ShippingTemplateId
        {
            get { return _shippingTemplateId; }
            set { SetNotifyingProperty(ref _shippingTemplateId, value); }
        }
        public long? ProcessingMin
        {
            get { return _processingMin; }
            set { SetNotifyingProperty(ref _processingMin, value); }
        }
        public long? ProcessingMax
        {
            get { return _processingMax; }
            set { SetNotifyingProperty(ref _processingMax, value); }
        }
        public WhoMadeEnum? WhoMade
        {
            // The parser leaves this null when who_made is absent or JSON null, and otherwise sets
            // it through Enum.Parse.
            get { return _whoMade; }
            set { SetNotifyingProperty(ref _whoMade, value); }
        }
        public bool? IsSupply
        {
            // The parser turns a missing or null is_supply into false, and it does the same for
            // every bool? flag, so after parsing these hold true or false and never null.
            get { return _isSupply; }
            set { SetNotifyingProperty(ref _isSupply, value); }
        }
        public string WhenMade
        {
            get { return _whenMade; }
            set { SetNotifyingProperty(ref _whenMade, value); }
        }
        public long? ItemWeight
        {
            get { return _itemWeight; }
            set { SetNotifyingProperty(ref _itemWeight, value); }
        }
        public ItemWeightUnitEnum? ItemWeightUnits
        {
            get { return _itemWeightUnits; }
            set { SetNotifyingProperty(ref _itemWeightUnits, value); }
        }
        public long? ItemLength
        {
            get { return _itemLength; }
            set { SetNotifyingProperty(ref _itemLength, value); }
        }
        public long? ItemWidth
        {
            get { return _itemWidth; }
            set { SetNotifyingProperty(ref _itemWidth, value); }
        }
        public long? ItemHeight
        {
            get { return _itemHeight; }
            set { SetNotifyingProperty(ref _itemHeight, value); }
        }
        public ItemDimensionsUnitEnum? ItemDimensionsUnit
        {
            get { return _itemDimensionsUnit; }
            set { SetNotifyingProperty(ref _itemDimensionsUnit, value); }
        }
        public bool? IsPrivate
        {
            get { return _isPrivate; }
            set { SetNotifyingProperty(ref _isPrivate, value); }
        }
        public RecipientEnum? Recipient
        {
            get { return _recipient; }
            set { SetNotifyingProperty(ref _recipient, value); }
        }
        public OccasionEnum? Occasion
        {
            get { return _occasion; }
            set { SetNotifyingProperty(ref _occasion, value); }
        }
        public string Style
        {
            get { return _style; }
            set { SetNotifyingProperty(ref _style, value); }
        }
        public bool? NonTaxable
        {
            get { return _nonTaxable; }
            set { SetNotifyingProperty(ref _nonTaxable, value); }
        }
        public bool? IsCustomizable
        {
            get { return _isCustomizable; }
            set { SetNotifyingProperty(ref _isCustomizable, value); }
        }
        public bool? IsDigital
        {
            get { return _isDigital; }
            set { SetNotifyingProperty(ref _isDigital, value); }
        }
        public string FileData
        {
            get { return _fileData; }
            set { SetNotifyingProperty(ref _fileData, value); }
        }
        public bool? CanWriteInventory
        {
            get { return _canWriteInventory; }
            set { SetNotifyingProperty(ref _canWriteInventory, value); }
        }
        public bool? HasVariations
        {
            get { return _hasVariations; }
            set { SetNotifyingProperty(ref _hasVariations, value); }
        }
        public bool? ShouldAutoRenew
        {
            get { return _shouldAutoRenew; }
            set { SetNotifyingProperty(ref _shouldAutoRenew, value); }
        }
        public string Language
        {
            get { return _language; }
            set { SetNotifyingProperty(ref _language, value); }
        }
        public List<EtsyListingInventory> Inventory
        {
            get { return _inventory; }
            set { SetNotifyingProperty(ref _inventory, value); }
        }
        public List<EtsyListingImage> Images
        {
            get { return _images; }
            set { SetNotifyingProperty(ref _images, value); }
        }
        public List<EtsyPropertyValue> Attributes
        {
            get { return _attributes; }
            set { SetNotifyingProperty(ref _attributes, value); }
        }
        /// <summary>
        /// Has no backing field and a private setter, so within this class only
        /// CreateFromApiResponse assigns it, from the ShippingTemplate key.
        /// </summary>
        public List<EtsyShippingTemplate> ShippingTemplates { get; private set; }
        public List<EtsyPaymentTemplate> PaymentInfo
        {
            get { return _paymentInfo; }
            set { SetNotifyingProperty(ref _paymentInfo, value); }
        }

        // Other non-etsy properties
        public List<string> LocalPicturePaths { get; set; }

        // Model Data Parser
        public static List<EtsyListing> CreateFromApiResponse(JObject response)
        {
            // The response must hold a "results" array: if the key is missing, results is null and
            // the foreach throws, while an empty array yields an empty list. Each element must be
            // a JSON object, or the foreach cast fails.
            JArray results = (JArray)response["results"];
            List<EtsyListing> items = new List<EtsyListing>();
            foreach (JObject item in results)
            {
                // Scalar values come from snake_case keys. The nullable casts turn a missing or
                // null key into null, but listing_id uses a non-nullable cast and throws when it
                // is absent. Each array-valued key is cast to JArray before flattening, so a
                // non-array value there raises InvalidCastException.
                EtsyListing list = new EtsyListing
                {
                    ListingId = (long)item["listing_id"],
                    State = (string)item["state"],
                    UserId = (long?)item["user_id"],
                    CategoryId = (long?)item["category_id"],
                    Title = (string)item["title"],
                    Description = (string)item["description"],
                    CreationTsz = (double?)item["creation_tsz"],
                    EndingTsz = (double?)item["ending_tsz"],
                    OriginalCreationTsz = (double?)item["original_creation_tsz"],
                    LastModifiedTsz = (double?)item["last_modified_tsz"],
                    Price = (double?)item["price"],
                    CurrencyCode = (string)item["currency_code"],
                    Quantity = (long?)item["quantity"],
                    TaxonomyId = (long?)item["taxonomy_id"],
                    SuggestedTaxonomyId = (long?)item["suggested_taxonomy_id"],
                    ShopSectionId = (long?)item["shop_section_id"],
                    StateTsz = (double?)item["state_tsz"],
                    Url = (string)item["url"],
                    Views = (long?)item["views"],
                    NumFavorers = (long?)item["num_favorers"],
                    ShippingTemplateId = (long?)item["shipping_template_id"],
                    ProcessingMin = (long?)item["processing_min"],
                    ProcessingMax = (long?)item["processing_max"],
                    IsSupply = (bool?)item["is_supply"] ?? false,
                    ItemWeight = (long?)item["item_weight"],
                    ItemLength = (long?)item["item_length"],
                    ItemWidth = (long?)item["item_width"],
                    ItemHeight = (long?)item["item_height"],
                    IsPrivate = (bool?)item["is_private"] ?? false,
                    Style = (string)item["style"],
                    NonTaxable = (bool?)item["non_taxable"] ?? false,
                    IsCustomizable = (bool?)item["is_customizable"] ?? false,
                    IsDigital = (bool?)item["is_digital"] ?? false,
                    FileData = (string)item["file_data"],
                    CanWriteInventory = (bool?)item["can_write_inventory"] ?? false,
                    HasVariations = (bool?)item["has_variations"] ?? false,
                    ShouldAutoRenew = (bool?)item["should_auto_renew"] ?? false,
                    Language = (string)item["language"],
                    Tags = UtilsType.FlattenToCSV((JArray)item["tags"]),
                    CategoryPath = UtilsType.FlattenToCSV((JArray)item["category_path"]),
                    CategoryPathIds = UtilsType.FlattenToCSV((JArray)item["category_path_ids"]),
                    TaxonomyPath = UtilsType.FlattenToCSV((JArray)item["taxonomy_path"]),
                    Materials = UtilsType.FlattenToCSV((JArray)item["materials"])
                };

                // The enum fields are parsed by member name with Enum.Parse, which matches
                // case-sensitively here and throws ArgumentException for a name that the enum does
                // not define. An absent or JSON-null value skips the step and leaves the property
                // null.
                if ((item["who_made"] != null) && (item["who_made"].Type != JTokenType.Null))
                {
                    list.WhoMade = ((WhoMadeEnum)System.Enum.Parse(typeof(WhoMadeEnum), (string)item["who_made"]));
                }
                // when_made stays a plain string; the guard only skips the setter when the key is
                // absent or null.
                if ((item["when_made"] != null) && (item["when_made"].Type != JTokenType.Null))
                {
                    list.WhenMade = (string)item["when_made"];
                }
                if ((item["item_weight_units"] != null) && (item["item_weight_units"].Type != JTokenType.Null))
                {
                    list.ItemWeightUnits = ((ItemWeightUnitEnum)System.Enum.Parse(typeof(ItemWeightUnitEnum), (string)item["item_weight_units"]));
                }
                if ((item["item_dimensions_unit"] != null) && (item["item_dimensions_unit"].Type != JTokenType.Null))
                {
                    list.ItemDimensionsUnit = ((ItemDimensionsUnitEnum)System.Enum.Parse(typeof(ItemDimensionsUnitEnum), (string)item["item_dimensions_unit"]));
                }
                if ((item["recipient"] != null) && (item["recipient"].Type != JTokenType.Null))
                {
                    list.Recipient = ((RecipientEnum)System.Enum.Parse(typeof(RecipientEnum), (string)item["recipient"]));
                }
                if ((item["occasion"] != null) && (item["occasion"].Type != JTokenType.Null))
                {
                    list.Occasion = ((OccasionEnum)System.Enum.Parse(typeof(OccasionEnum), (string)item["occasion"]));
                }

                // The nested array is wrapped under a "results" key, giving
                // EtsyListingInventory.CreateFromApiResponse the same envelope shape this method
                // reads. Images is wrapped the same way below.
                if ((item["Inventory"] != null) && (item["Inventory"].Type != JTokenType.Null))
                {
                    JObject inventories = new JObject { ["results"] = item["Inventory"] };
                    list.Inventory = EtsyListingInventory.CreateFromApiResponse(inventories);
                }

                if ((item["Images"] != null) && (item["Images"].Type != JTokenType.Null))
                {
                    JObject images = new JObject { ["results"] = item["Images"] };
                    list.Images = EtsyListingImage.CreateFromApiResponse(images);
                }

                // Attributes is passed on as a bare JArray, whereas PaymentInfo and
                // ShippingTemplate below are cast to JObject. A token of the other kind makes the
                // cast throw.
                if ((item["Attributes"] != null) && (item["Attributes"].Type != JTokenType.Null))
                {
                    list.Attributes = EtsyPropertyValue.CreateFromApiResponse((JArray)item["Attributes"]);
                }
                if ((item["PaymentInfo"] != null) && (item["PaymentInfo"].Type != JTokenType.Null))
                {
                    list.PaymentInfo = EtsyPaymentTemplate.CreateFromApiResponse((JObject)item["PaymentInfo"]);
                }
                // This fills the plural ShippingTemplates list; the ShippingTemplateId read in the
                // initializer is left as it was.
                if ((item["ShippingTemplate"] != null) && (item["ShippingTemplate"].Type != JTokenType.Null))
                {
                    list.ShippingTemplates = EtsyShippingTemplate.CreateFromApiResponse((JObject)item["ShippingTemplate"]);
                }

                // This must run after the initializer, because the first translation overwrites
                // the top-level Title and Description. If that entry lacks title or description,
                // the property becomes null. An empty array leaves the original values in place.
                if ((item["Translations"] != null) && (item["Translations"].Type != JTokenType.Null))
                {
                    JArray translations = (JArray)item["Translations"];
                    if (translations.Count > 0)
                    {
                        list.Title = (string)translations[0]["title"];
                        list.Description = (string)translations[0]["description"];
                    }
                }

                // Same override pattern: a User object replaces the top-level user_id. A User
                // without user_id therefore sets UserId to null even when user_id was present at
                // the top level.
                if ((item["User"] != null) && (item["User"].Type != JTokenType.Null))
                {
                    list.UserId = (long?)item["User"]["user_id"];
                }

                // Listings are added in the order of the results array. LocalPicturePaths is never
                // set here and stays null.
                items.Add(list);
            }

            return items;
        }
    }
}
