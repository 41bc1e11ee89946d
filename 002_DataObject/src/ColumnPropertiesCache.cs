/*
 * Builds and serves one shared lookup of display and export settings for database columns, keyed
 * by table and column name. The first read of Instance creates the object, and its constructor
 * runs BuildCache. BuildCache installs a fresh ConcurrentDictionary and calls one private method
 * per table. Each of those methods feeds AddToMap a column name, a grid title and a set of flags;
 * AddToMap wraps them in a ColumnProperyDO stored under a lowercased "Table_Column" key.
 * GetColumnProperty rebuilds that key from its own arguments and returns the stored object or
 * null, so both methods must form keys the same way or every lookup misses.
 */
using System;
using Common;
using Common.DataObject;
using System.Collections.Concurrent;

namespace DataObject
{
    /// <summary>
    /// Holds the column metadata as a single shared instance: the private constructor blocks
    /// outside creation, so callers reach the map only through Instance. Callers read entries with
    /// GetColumnProperty and can refill the whole map with BuildCache.
    /// </summary>
    public class ColumnPropertiesCache : BaseDOType
    {
        /// <summary>
        /// Backing field for Instance. It stays null until the first read of Instance, which
        /// creates the object and keeps it for every later read.
        /// </summary>
        private static ColumnPropertiesCache _instance;
        /// <summary>
        /// Maps a lowercased "TableName_ColumnName" string to that column's settings. The
        /// initializer creates an empty dictionary, but the constructor's call to BuildCache
        /// replaces it before any caller can read it. BuildCache replaces it again each time it
        /// runs.
        /// </summary>
        private ConcurrentDictionary<string, ColumnProperyDO> mapOfTableAndColumnNameToColumnProperty = new ConcurrentDictionary<string, ColumnProperyDO>();

        /// <summary>
        /// Private, so Instance is the only way to get an object. All the fill work happens here,
        /// which means the first read of Instance pays for building every table's entries.
        /// </summary>
        private ColumnPropertiesCache()
        {
            // Fills the map before the object is returned from Instance. As a result,
            // GetColumnProperty never sees an empty map on a freshly created instance.
            this.BuildCache();
        }

        /// <summary>
        /// Lazily creates the shared cache on first access and returns the same object afterwards.
        /// Because construction runs BuildCache, the first access does the full fill of roughly
        /// several hundred entries across all tables.
        /// </summary>
        public static ColumnPropertiesCache Instance
        {
            get
            {
                // A null field means no instance has been made yet. Once the field is set, this
                // branch is skipped and the stored object is reused.
                if (_instance == null)
                {
                    // Creating the object here also builds the whole map, through the constructor.
                    _instance = new ColumnPropertiesCache();
                }

                // Returns the one stored object, so all callers share one map and see the effects
                // of any later BuildCache call.
                return _instance;
            }
        }

        /// <summary>
        /// Returns the settings registered for a table and column, or null when that pair was never
        /// added. The match ignores case: for example, (TableNamesEnum.Listing, "QUANTITYSOLD") and
        /// (TableNamesEnum.Listing, "QuantitySold") both reach the entry titled "Quantity Sold".
        /// Callers must handle a null result for unknown columns.
        /// </summary>
        public ColumnProperyDO GetColumnProperty(TableNamesEnum tableName, string columnName)
        {
            // Builds the key exactly as AddToMap does: the enum member name, an underscore, then
            // the column name, all lowercased with invariant culture. For Listing and "Title" this
            // gives "listing_title". A null columnName still yields a non-null key ("listing_"),
            // which matches no entry, so the method returns null rather than throwing. An enum
            // value with no named member turns into its number and also misses.
            string key = (tableName.ToString() + "_" + columnName).ToLowerInvariant();
            // Checks for the key first, because the dictionary indexer throws KeyNotFoundException
            // on a missing key. This method returns null in that case instead.
            if (this.mapOfTableAndColumnNameToColumnProperty.ContainsKey(key))
            {
                // Returns the stored ColumnProperyDO object itself, not a copy, so every caller
                // asking for the same column gets the same object.
                return this.mapOfTableAndColumnNameToColumnProperty[key];
            }

            // Reached for any table and column pair that no BuildCacheFor method registered,
            // including column names spelled with different characters, such as a missing space in
            // "Folder IDs".
            return null;
        }

        /// <summary>
        /// Public so the map can be refilled after construction. It discards all existing entries
        /// and then re-registers every table in a fixed order. Because every key begins with its
        /// table's name, entries from different tables cannot collide, so the call order does not
        /// change the result. Duplicate keys within one table keep the first registration.
        /// </summary>
        public void BuildCache()
        {
            // Swaps in a new empty dictionary instead of clearing the old one. Any caller still
            // holding the old dictionary keeps its entries; readers of the field see the new map,
            // which grows as each table method below adds to it.
            this.mapOfTableAndColumnNameToColumnProperty = new ConcurrentDictionary<string, ColumnProperyDO>();
            // First of the per-table fill calls. Each one touches only keys that start with its
            // own table's name.
            this.BuildCacheForeBayCategoriesTable();
            this.BuildCacheForStoreCategoriesTable();
            this.BuildCacheForAdTemplatesTable();
            this.BuildCacheForConsignorsTable();
            this.BuildCacheForConsignorPoliciesTable();
            this.BuildCacheForeBayPaymentProfilesTable();
            this.BuildCacheForeBayShippingProfilesTable();
            this.BuildCacheForeBayReturnPolicyProfilesTable();
            this.BuildCacheForFoldersTable();
            this.BuildCacheForListingTemplatesTable();
            this.BuildCacheForListingTemplatesWithAutoListRuleTable();
            // The AutoListRule entries are registered separately from the
            // ListingTemplatesWithAutoListRule entries just before them. Both tables have a
            // "RuleID" column, but the table prefix keeps the two keys apart, and each carries its
            // own title.
            this.BuildCacheForAutoListRuleTable();
            // Listing is the largest single registration. It shares many column names with
            // ListingTemplates, yet the differing table prefix keeps both sets of entries.
            this.BuildCacheForListingTable();
            this.BuildCacheForListingRulesTable();
            this.BuildCacheForListingAutomationRulesTable();
            this.BuildCacheForOrdersTable();
            this.BuildCacheForProductsTable();
            this.BuildCacheForProductsDescriptionTable();
            this.BuildCacheForTransactionsTable();
            this.BuildCacheForAddressesTable();
            // Last fill call; once it returns, the map holds every registered column for every
            // table.
            this.BuildCacheForPicturesTable();
        }

        /// <summary>
        /// Registers the category table's columns. Every call here uses the overload that takes
        /// isRightAligned and leaves the remaining flags at their defaults: not editable, not UTC,
        /// no format string, no export name, not memo, not boolean.
        /// </summary>
        private void BuildCacheForeBayCategoriesTable()
        {
            // ID columns in this table are right-aligned; the name columns are left-aligned.
            this.AddToMap(TableNamesEnum.eBayCategories, "CategoryID", "Category ID", isRightAligned: true);
            this.AddToMap(TableNamesEnum.eBayCategories, "CategoryName", "Category Name", isRightAligned: false);
            this.AddToMap(TableNamesEnum.eBayCategories, "CategoryParentID", "Parent Category ID", isRightAligned: true);
            this.AddToMap(TableNamesEnum.eBayCategories, "PrimaryCategoryName", "Primary Category Name", isRightAligned: false);
            this.AddToMap(TableNamesEnum.eBayCategories, "SecondaryCategoryName", "Secondary Category Name", isRightAligned: false);
        }

        /// <summary>
        /// Registers store-category columns. Only the first entry sets an export name; the rest
        /// rely on defaults, so their exportedColumnName is null.
        /// </summary>
        private void BuildCacheForStoreCategoriesTable()
        {
            // Spells out every argument only to reach exportedColumnName, which here is "Store
            // Category ID". The earlier flags are passed at their default values.
            this.AddToMap(TableNamesEnum.StoreCategories, "CategoryID", "Store Category ID", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: "Store Category ID");
            this.AddToMap(TableNamesEnum.StoreCategories, "Name", "Store Category Name", isRightAligned: false);
            this.AddToMap(TableNamesEnum.StoreCategories, "ParentCategoryID", "Store Parent Category ID", isRightAligned: true);
            this.AddToMap(TableNamesEnum.StoreCategories, "StoreCategory1Name", "Store Category1 Name", isRightAligned: false);
            this.AddToMap(TableNamesEnum.StoreCategories, "StoreCategory2Name", "Store Category2 Name", isRightAligned: false);
        }

        /// <summary>
        /// Registers the description-template table. Its first two columns carry export names; the
        /// HTML content column does not.
        /// </summary>
        private void BuildCacheForAdTemplatesTable()
        {
            // Gives TemplateID the export name "Item ID". ListingTemplateID in the
            // ListingTemplates table uses the same export string, so any consumer matching by
            // export name will find both.
            this.AddToMap(TableNamesEnum.AdTemplates, "TemplateID", "ADTemplate ID", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: "Item ID");
            this.AddToMap(TableNamesEnum.AdTemplates, "Title", "ADTemplate Title", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: "Description Template Title");
            // Uses the short form, so the HTML body is registered as left-aligned, not editable,
            // not memo, and with no export name.
            this.AddToMap(TableNamesEnum.AdTemplates, "HTMLContent", "Description Template HTML Content", isRightAligned: false);
        }

        /// <summary>
        /// Registers consignor columns. Only ConsignorID is right-aligned; every other entry here,
        /// including BTConsignorID, is left-aligned with all other flags at their defaults.
        /// </summary>
        private void BuildCacheForConsignorsTable()
        {
            this.AddToMap(TableNamesEnum.Consignors, "ConsignorID", "Consignor ID", isRightAligned: true);
            this.AddToMap(TableNamesEnum.Consignors, "ConsignorName", "Consignor Name", isRightAligned: false);
            this.AddToMap(TableNamesEnum.Consignors, "AddressLine1", "Consignor Address Line1", isRightAligned: false);
            this.AddToMap(TableNamesEnum.Consignors, "AddressLine2", "Consignor Address Line2", isRightAligned: false);
            this.AddToMap(TableNamesEnum.Consignors, "AddressLine3", "Consignor Address Line3", isRightAligned: false);
            this.AddToMap(TableNamesEnum.Consignors, "City", "Consignor City", isRightAligned: false);
            this.AddToMap(TableNamesEnum.Consignors, "State", "Consignor State", isRightAligned: false);
            this.AddToMap(TableNamesEnum.Consignors, "ZipCode", "Consignor Zip Code", isRightAligned: false);
            this.AddToMap(TableNamesEnum.Consignors, "Country", "Consignor Country", isRightAligned: false);
            this.AddToMap(TableNamesEnum.Consignors, "Tel01", "Consignor Tel1", isRightAligned: false);
            this.AddToMap(TableNamesEnum.Consignors, "Tel02", "Consignor Tel2", isRightAligned: false);
            this.AddToMap(TableNamesEnum.Consignors, "Email01", "Consignor Email1", isRightAligned: false);
            this.AddToMap(TableNamesEnum.Consignors, "Email02", "Consignor Email2", isRightAligned: false);
            this.AddToMap(TableNamesEnum.Consignors, "WebPage", "Consignor Web Page", isRightAligned: false);
            // Registered left-aligned even though its title names an ID; alignment comes only from
            // the isRightAligned argument, not from the column name or title.
            this.AddToMap(TableNamesEnum.Consignors, "BTConsignorID", "BT Consignor ID", isRightAligned: false);
            this.AddToMap(TableNamesEnum.Consignors, "Notes", "Consignor Notes", isRightAligned: false);
            // The same column name CFNamesAndValues is also registered for Listing, Transactions
            // and Products under different titles. Each table's key is separate, so each keeps its
            // own title.
            this.AddToMap(TableNamesEnum.Consignors, "CFNamesAndValues", "Consignor Custom Fields", isRightAligned: false);
        }

        /// <summary>
        /// Registers consignor policy columns. The ID is right-aligned, the name has an export
        /// name, and both date columns are flagged as UTC.
        /// </summary>
        private void BuildCacheForConsignorPoliciesTable()
        {
            this.AddToMap(TableNamesEnum.ConsignorPolicies, "ConsignorPolicyID", "Consignor Policy ID", isRightAligned: true);
            // Passes every argument up to exportedColumnName so the policy name gets the export
            // string "Consignor Policy Name". The other flags are at their defaults.
            this.AddToMap(TableNamesEnum.ConsignorPolicies, "PolicyName", "Consignor Policy Name", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: "Consignor Policy Name");
            // Sets isUTCDateTime to true while leaving the format string null; the same applies to
            // DateLastUpdated in the next call.
            this.AddToMap(TableNamesEnum.ConsignorPolicies, "DateCreated", "Consignor Policy CreatedOn", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: true);
            this.AddToMap(TableNamesEnum.ConsignorPolicies, "DateLastUpdated", "Consignor Policy LastUpdatedOn", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: true);
        }

        /// <summary>
        /// Registers payment profile columns. Apart from the ID, these calls pass no isRightAligned
        /// value, so they resolve to the string overload and are left-aligned with no export name.
        /// </summary>
        private void BuildCacheForeBayPaymentProfilesTable()
        {
            this.AddToMap(TableNamesEnum.eBayPaymentProfiles, "ProfileID", "Payment Profile ID", isRightAligned: true);
            // With only three arguments, this call can only bind to the string overload, because
            // the bool overload has no default for isRightAligned. The entry ends up left-aligned
            // and not editable, with no format and a null export name.
            this.AddToMap(TableNamesEnum.eBayPaymentProfiles, "ProfileName", "Payment Profile Name");
            this.AddToMap(TableNamesEnum.eBayPaymentProfiles, "ProfileDesc", "Payment Profile Description");
            // The column name contains spaces, and the key keeps them: after the table prefix and
            // underscore, the key ends in "payment profile name". A lookup must include the spaces
            // to match. The title repeats the one on ProfileName, so both keys show the same
            // heading.
            this.AddToMap(TableNamesEnum.eBayPaymentProfiles, "Payment Profile Name", "Payment Profile Name");
        }

        /// <summary>
        /// Registers shipping profile columns with the same pattern as the payment profiles: a
        /// right-aligned ID, then string-overload entries with every other flag left at its
        /// default.
        /// </summary>
        private void BuildCacheForeBayShippingProfilesTable()
        {
            this.AddToMap(TableNamesEnum.eBayShippingProfiles, "ProfileID", "Shipping Profile ID", isRightAligned: true);
            this.AddToMap(TableNamesEnum.eBayShippingProfiles, "ProfileName", "Shipping Profile Name");
            this.AddToMap(TableNamesEnum.eBayShippingProfiles, "ProfileDesc", "Shipping Profile Description");
            // As with the payment profile table, this column name has spaces, and they are kept in
            // the stored key.
            this.AddToMap(TableNamesEnum.eBayShippingProfiles, "Shipping Profile Name", "Shipping Profile Name");
        }

        /// <summary>
        /// Registers return-policy profile columns. It has one more entry than the other two
        /// profile tables, a plain "Description" column.
        /// </summary>
        private void BuildCacheForeBayReturnPolicyProfilesTable()
        {
            this.AddToMap(TableNamesEnum.eBayReturnPolicyProfiles, "ProfileID", "ReturnPolicy Profile ID", isRightAligned: true);
            this.AddToMap(TableNamesEnum.eBayReturnPolicyProfiles, "ProfileName", "ReturnPolicy Profile Name");
            this.AddToMap(TableNamesEnum.eBayReturnPolicyProfiles, "ProfileDesc", "ReturnPolicy Profile Description");
            this.AddToMap(TableNamesEnum.eBayReturnPolicyProfiles, "Description", "ReturnPolicy Description");
            // Column name with spaces, kept in the key. Its title matches the one on ProfileName,
            // so two distinct keys return entries with the same heading.
            this.AddToMap(TableNamesEnum.eBayReturnPolicyProfiles, "Return Profile Name", "ReturnPolicy Profile Name");
        }

        /// <summary>
        /// Registers folder columns. There are only two entries, both right-aligned.
        /// </summary>
        private void BuildCacheForFoldersTable()
        {
            this.AddToMap(TableNamesEnum.Folders, "FolderID", "Folder ID", isRightAligned: true);
            // The folder title is registered right-aligned and exported as "Folder Name".
            // Alignment here follows the argument, not the text type of the column.
            this.AddToMap(TableNamesEnum.Folders, "Title", "Folder Name", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: "Folder Name");
        }

        /// <summary>
        /// Registers the listing-template grid columns, covering prices, flags, IDs, dates and memo
        /// fields. Calls that spell out every argument exist to reach a later parameter such as
        /// stringFormat, exportedColumnName, isMemoField or isBoolean. Calls that stop early take
        /// the defaults for the rest.
        /// </summary>
        private void BuildCacheForListingTemplatesTable()
        {
            // The template's own ID is titled and exported as "Item ID"; it is right-aligned and
            // not editable.
            this.AddToMap(TableNamesEnum.ListingTemplates, "ListingTemplateID", "Item ID", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: "Item ID");
            this.AddToMap(TableNamesEnum.ListingTemplates, "Title", "Title", isRightAligned: false, isEditableInGrid: true, isUTCDateTime: false, stringFormat: null, exportedColumnName: "Title");
            this.AddToMap(TableNamesEnum.ListingTemplates, "Site", "Site", isRightAligned: false, isEditableInGrid: true, isUTCDateTime: false, stringFormat: null, exportedColumnName: "Site ID");
            // Passing a string as the fourth argument selects the string overload. The entry is
            // left-aligned, with "Primary Category ID" as the export name and every other flag
            // false. The next two ListingType and ListingDuration calls use the same form.
            this.AddToMap(TableNamesEnum.ListingTemplates, "PrimaryCategoryID", "Primary Category ID", "Primary Category ID");
            this.AddToMap(TableNamesEnum.ListingTemplates, "SecondaryCategory_CategoryID", "Secondary Category ID", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: "Secondary Category ID");
            this.AddToMap(TableNamesEnum.ListingTemplates, "ListingType", "Listing Type", "Listing Type");
            this.AddToMap(TableNamesEnum.ListingTemplates, "ListingDuration", "Duration", "Duration");
            // "N0" fills the stringFormat slot by position, after named arguments that also sit in
            // their own positions. Used as a .NET standard numeric format, "N0" shows 1234 as
            // 1,234 under an en-US culture. The quantity is also editable in the grid.
            this.AddToMap(TableNamesEnum.ListingTemplates, "Quantity", "Quantity", isRightAligned: true, isEditableInGrid: true, isUTCDateTime: false, "N0", exportedColumnName: "Quantity");
            this.AddToMap(TableNamesEnum.ListingTemplates, "Country", "Item Location Country", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: "Country");
            this.AddToMap(TableNamesEnum.ListingTemplates, "Currency", "Currency", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: "Currency");
            // Price columns from here on use "N2", which as a .NET numeric format renders 1234.5
            // as 1,234.50 under an en-US culture. StartPrice is exported here as "Starting Price";
            // the Listing table exports the same column as "Price".
            this.AddToMap(TableNamesEnum.ListingTemplates, "StartPrice", "Start/Fixed Price", isRightAligned: true, isEditableInGrid: true, isUTCDateTime: false, "N2", exportedColumnName: "Starting Price");
            this.AddToMap(TableNamesEnum.ListingTemplates, "BuyItNowPrice", "BIN Price", isRightAligned: true, isEditableInGrid: true, isUTCDateTime: false, "N2", exportedColumnName: "Buy It Now Price");
            this.AddToMap(TableNamesEnum.ListingTemplates, "ReservePrice", "Reserve Price", isRightAligned: true, isEditableInGrid: true, isUTCDateTime: false, "N2", exportedColumnName: "Reserve Price");
            this.AddToMap(TableNamesEnum.ListingTemplates, "BestOfferAutoAcceptPrice", "Best Offer Auto Accept Price", isRightAligned: true, isEditableInGrid: true, isUTCDateTime: false, "N2", exportedColumnName: "Best Offer Auto Accept Price");
            // The column MinimumBestOfferPrice is titled "Best Offer Auto Reject Price" and
            // exported as "Best Offer Auto Decline Amount". Lookups go by the column name, so
            // these three strings differ without affecting matching.
            this.AddToMap(TableNamesEnum.ListingTemplates, "MinimumBestOfferPrice", "Best Offer Auto Reject Price", isRightAligned: true, isEditableInGrid: true, isUTCDateTime: false, "N2", exportedColumnName: "Best Offer Auto Decline Amount");
            this.AddToMap(TableNamesEnum.ListingTemplates, "BestOfferEnabled", "Best Offer Enabled?", isRightAligned: false, isEditableInGrid: true, isUTCDateTime: false, stringFormat: null, exportedColumnName: "Best Offer Enabled");
            this.AddToMap(TableNamesEnum.ListingTemplates, "PrivateListing", "Private Listing?", isRightAligned: false, isEditableInGrid: true, isUTCDateTime: false, stringFormat: null, exportedColumnName: "Private Listing");
            // The first entry to set isBoolean, which needs the full argument list because
            // isBoolean is the last parameter. The export name here is null.
            this.AddToMap(TableNamesEnum.ListingTemplates, "Adult", "Adult Listing?", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: true);
            // This entry and the next are editable and pass isBoolean false, even though their
            // titles end with a question mark; only the flag decides whether the column is treated
            // as boolean.
            this.AddToMap(TableNamesEnum.ListingTemplates, "BindingAuction", "Binding Auction?", isRightAligned: false, isEditableInGrid: true, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.ListingTemplates, "CheckoutEnabled", "Checkout Enabled?", isRightAligned: false, isEditableInGrid: true, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.ListingTemplates, "ConditionDisplayName", "Condition Display Name", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: "Condition Display Name");
            this.AddToMap(TableNamesEnum.ListingTemplates, "ConditionID", "Condition ID", isRightAligned: true, isEditableInGrid: true, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.ListingTemplates, "ListingDesigner_LayoutID", "Listing Designer LayoutID", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            // Exported as "ListingDesigner:ThemeID". SiteIDAndListingDesignerThemeID, registered
            // later in this method, carries the same export name, so both columns hold that export
            // string under separate keys.
            this.AddToMap(TableNamesEnum.ListingTemplates, "ListingDesigner_ThemeID", "Listing Designer ThemeID", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: "ListingDesigner:ThemeID");
            this.AddToMap(TableNamesEnum.ListingTemplates, "PhotoDisplay", "Photo Display", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.ListingTemplates, "PictureSource", "Picture Source", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            // The storefront category IDs are left-aligned despite being IDs. Their exports are
            // "Store Category ID2" and "Store Category ID" respectively.
            this.AddToMap(TableNamesEnum.ListingTemplates, "Storefront_StoreCategory2ID", "Store Category2 ID", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: "Store Category ID2");
            this.AddToMap(TableNamesEnum.ListingTemplates, "Storefront_StoreCategoryID", "Store Category ID", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: "Store Category ID");
            this.AddToMap(TableNamesEnum.ListingTemplates, "PictureVariationSpecificName", "Picture Variation Name", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: "Variation Picture Specific Name");
            this.AddToMap(TableNamesEnum.ListingTemplates, "BTItemID", "BT Item ID", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.ListingTemplates, "eBayUserID", "eBay User ID", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: "eBay User ID");
            // The product reference is right-aligned with "N0" formatting and no export name.
            this.AddToMap(TableNamesEnum.ListingTemplates, "ProductID", "Product ID", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N0", exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.ListingTemplates, "CharityID", "Charity ID", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.ListingTemplates, "DonationPercent", "Donation Percent", isRightAligned: true, isEditableInGrid: true, isUTCDateTime: false, "N2", exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.ListingTemplates, "PaymentProfileID", "Payment Profile ID", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.ListingTemplates, "ReturnProfileID", "ReturnPolicy Profile ID", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.ListingTemplates, "ShippingProfileID", "Shipping Profile ID", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.ListingTemplates, "StorageLocationID", "Storage Location ID", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: "Storage Location ID");
            this.AddToMap(TableNamesEnum.ListingTemplates, "ConsignorID", "Consignor ID", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: "Consignor ID");
            this.AddToMap(TableNamesEnum.ListingTemplates, "ConsignorPolicyID", "Consignor Policy ID", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.ListingTemplates, "IsArchived", "Is Archived?", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: true);
            this.AddToMap(TableNamesEnum.ListingTemplates, "FolderID", "Folder ID", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            // The first memo column in this table. It is editable in the grid and exported as
            // "Notes", and it is the only ListingTemplates entry with both export and memo set.
            this.AddToMap(TableNamesEnum.ListingTemplates, "Notes", "Notes", isRightAligned: false, isEditableInGrid: true, isUTCDateTime: false, stringFormat: null, exportedColumnName: "Notes", isMemoField: true, isBoolean: false);
            this.AddToMap(TableNamesEnum.ListingTemplates, "IsInventoryTrackingMethodSKU", "Track inventory by SKU?", isRightAligned: false, isEditableInGrid: true, isUTCDateTime: false, stringFormat: null, exportedColumnName: "Track Inventory By SKU", isMemoField: false, isBoolean: true);
            // Uses the bool overload with isUTCDateTime set, leaving the format, export, memo and
            // boolean flags at their defaults. DateLastListingCreated follows the same form.
            this.AddToMap(TableNamesEnum.ListingTemplates, "DateLastModified", "Date last modified", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: true);
            this.AddToMap(TableNamesEnum.ListingTemplates, "DateLastListingCreated", "Last listing createdOn", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: true);
            this.AddToMap(TableNamesEnum.ListingTemplates, "CrossBorderTrade", "Cross border trade", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.ListingTemplates, "SubmissionError", "Submission error", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.ListingTemplates, "SelectedValuesForEachVariationName", "Selected Values For Each Variation Name", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: true, isBoolean: false);
            this.AddToMap(TableNamesEnum.ListingTemplates, "GalleryType", "Gallery Type", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: "Gallery Type", isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.ListingTemplates, "VATDetails_BusinessSeller", "Is Business seller?", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: true);
            this.AddToMap(TableNamesEnum.ListingTemplates, "VATDetails_RestrictedToBusiness", "Restricted to Business?", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: true);
            this.AddToMap(TableNamesEnum.ListingTemplates, "VATDetails_VATID", "VAT ID", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.ListingTemplates, "VATDetails_VATPercent", "VAT %", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: "VAT Percent", isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.ListingTemplates, "VATDetails_VATSite", "VAT Site", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            // An editable boolean with an export name. The Listing table registers the same column
            // name with the same title and export string under its own key.
            this.AddToMap(TableNamesEnum.ListingTemplates, "ForceEndListingBeforeAutoRenewal", "End Listing before eBay auto renews this Listing?", isRightAligned: false, isEditableInGrid: true, isUTCDateTime: false, stringFormat: null, exportedColumnName: "Force End Listing Before Auto Renewal", isMemoField: false, isBoolean: true);

            // The right-aligned ID column CSId uses "N0", so as a .NET numeric format it shows
            // thousands separators and no decimals.
            this.AddToMap(TableNamesEnum.ListingTemplates, "CSId", "Compatibility Set ID", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N0", exportedColumnName: null, isMemoField: false, isBoolean: false);

            // An editable "Theme" column whose export name matches the one on
            // ListingDesigner_ThemeID above. Both are stored because their column names, and so
            // their keys, differ.
            this.AddToMap(TableNamesEnum.ListingTemplates, "SiteIDAndListingDesignerThemeID", "Theme", isRightAligned: false, isEditableInGrid: true, isUTCDateTime: false, stringFormat: null, exportedColumnName: "ListingDesigner:ThemeID", isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.ListingTemplates, "MaxRecordedPrice", "Historic Maximum Price", isRightAligned: true, isEditableInGrid: true, isUTCDateTime: false, "N2", exportedColumnName: "Historic Maximum Price", isMemoField: false, isBoolean: false);
            // These column names contain a space, which stays in the key. The same two names are
            // registered for Listing, Orders, Transactions and Products, each under its own table
            // prefix.
            this.AddToMap(TableNamesEnum.ListingTemplates, "Folder IDs", "Folder IDs", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.ListingTemplates, "Folder Names", "Folder Names", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);

            // The three visibility flags are editable booleans, each exported under its own column
            // name.
            this.AddToMap(TableNamesEnum.ListingTemplates, "InternationalSiteVisibilityNA", "International Visibility NA", isRightAligned: false, isEditableInGrid: true, isUTCDateTime: false, stringFormat: null, exportedColumnName: "InternationalSiteVisibilityNA", isMemoField: false, isBoolean: true);
            this.AddToMap(TableNamesEnum.ListingTemplates, "InternationalSiteVisibilityUK", "International Visibility UK", isRightAligned: false, isEditableInGrid: true, isUTCDateTime: false, stringFormat: null, exportedColumnName: "InternationalSiteVisibilityUK", isMemoField: false, isBoolean: true);
            this.AddToMap(TableNamesEnum.ListingTemplates, "InternationalSiteVisibilityAU", "International Visibility Australia", isRightAligned: false, isEditableInGrid: true, isUTCDateTime: false, stringFormat: null, exportedColumnName: "InternationalSiteVisibilityAU", isMemoField: false, isBoolean: true);

            // The profile IDs for WL are right-aligned with no format string here; the Listing
            // table registers the same three names with "N0".
            this.AddToMap(TableNamesEnum.ListingTemplates, "WLPaymentProfileID", "WL Payment Profile", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.ListingTemplates, "WLReturnProfileID", "WL ReturnPolicy Profile", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.ListingTemplates, "WLShippingProfileID", "WL Shipping Profile", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            // The combined user and store-category columns are editable but carry no export name,
            // so only the grid uses them.
            this.AddToMap(TableNamesEnum.ListingTemplates, "eBayUserIDAndStorefront_StoreCategoryID", "Store Category (Primary)", isRightAligned: false, isEditableInGrid: true, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.ListingTemplates, "eBayUserIDAndStorefront_StoreCategory2ID", "Store Category (Secondary)", isRightAligned: false, isEditableInGrid: true, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
        }

        /// <summary>
        /// Registers the Listing grid columns, the largest set in the cache. Like ListingTemplates,
        /// it mixes full argument lists (needed to reach isMemoField or isBoolean) with shorter
        /// calls that rely on defaults.
        /// </summary>
        private void BuildCacheForListingTable()
        {
            // The listing key is right-aligned with "N0" and not exported.
            this.AddToMap(TableNamesEnum.Listing, "ListingID", "Listing ID", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N0", exportedColumnName: null);
            // The marketplace item ID is left-aligned and exported under its own column name.
            this.AddToMap(TableNamesEnum.Listing, "eBayItemID", "eBay Item ID", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: "eBayItemID");
            // Skips stringFormat by naming exportedColumnName directly, so the format stays null
            // while the export name is "Title". Title is editable in the grid.
            this.AddToMap(TableNamesEnum.Listing, "Title", "Title", isRightAligned: false, isEditableInGrid: true, isUTCDateTime: false, exportedColumnName: "Title");
            // Short bool-overload call: left-aligned, and every other flag false.
            this.AddToMap(TableNamesEnum.Listing, "ListingStatus", "Listing Status", isRightAligned: false);
            this.AddToMap(TableNamesEnum.Listing, "Site", "Site", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: "Site ID");
            this.AddToMap(TableNamesEnum.Listing, "PrimaryCategoryID", "Primary CategoryID", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: "Primary Category ID");
            this.AddToMap(TableNamesEnum.Listing, "SecondaryCategory_CategoryID", "Secondary CategoryID", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: "Secondary Category ID");
            this.AddToMap(TableNamesEnum.Listing, "FreeAddedCategory_CategoryID", "Free Added CategoryID", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "ListingType", "Listing Type", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: "Listing Type");
            this.AddToMap(TableNamesEnum.Listing, "ListingDuration", "Duration", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: "Duration");
            // Quantity is titled "Quantity Listed" and is read-only, as is QuantitySold next.
            // QuantityAvailable after them is the editable one, exported as "Available Quantity".
            this.AddToMap(TableNamesEnum.Listing, "Quantity", "Quantity Listed", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N0", exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "QuantitySold", "Quantity Sold", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N0", exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "QuantityAvailable", "Quantity Available", isRightAligned: true, isEditableInGrid: true, isUTCDateTime: false, "N0", exportedColumnName: "Available Quantity", isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "Country", "Item Location Country", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: "Country");
            this.AddToMap(TableNamesEnum.Listing, "Currency", "Currency", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: "Currency");
            // The same StartPrice column exports as "Price" here, but as "Starting Price" for
            // ListingTemplates; the export name is chosen per table.
            this.AddToMap(TableNamesEnum.Listing, "StartPrice", "Start/Fixed Price", isRightAligned: true, isEditableInGrid: true, isUTCDateTime: false, "N2", exportedColumnName: "Price");
            this.AddToMap(TableNamesEnum.Listing, "CurrentPrice", "Current Price", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N2", exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "ConvertedCurrentPrice", "Converted Current Price", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N2", exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "BuyItNowPrice", "BIN Price", isRightAligned: true, isEditableInGrid: true, isUTCDateTime: false, "N2", exportedColumnName: "Buy It Now Price", isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "ReservePrice", "Reserve Price", isRightAligned: true, isEditableInGrid: true, isUTCDateTime: false, "N2", exportedColumnName: "Reserve Price", isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "BestOfferAmount", "Best Offer Amount", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N2", exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "TotaleBayFees", "Total eBay Fees", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N2", exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "MaxBid", "Maximum Bid Amount", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N2", exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "BestOfferAutoAcceptPrice", "Best Offer Auto Accept Price", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N2", exportedColumnName: "Best Offer Auto Accept Amount", isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "MinimumBestOfferPrice", "Best Offer Auto Reject Price", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N2", exportedColumnName: "Best Offer Auto Decline Amount", isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "BestOfferCount", "Best Offer Count", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N0", exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "BestOfferStatus", "Best Offer Status", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "TotalQuestionCount", "Total Question Count", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N0", exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "WatchCount", "Watch Count", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N0", exportedColumnName: null, isMemoField: false, isBoolean: false);
            // A UTC date that also carries an export name. StartTime and EndTime next are UTC
            // without export names.
            this.AddToMap(TableNamesEnum.Listing, "ScheduleTime", "Scheduled Time", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: true, stringFormat: null, exportedColumnName: "ScheduleTime");
            this.AddToMap(TableNamesEnum.Listing, "StartTime", "Start Time", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: true, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "EndTime", "End Time", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: true, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "AdminEnded", "Admin Ended?", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: true);
            this.AddToMap(TableNamesEnum.Listing, "AutoPay", "Immediate Payment Required?", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: true);
            this.AddToMap(TableNamesEnum.Listing, "BestOfferEnabled", "Best Offer Enabled?", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: "Enable Best Offer", isMemoField: false, isBoolean: true);
            this.AddToMap(TableNamesEnum.Listing, "BuyerResponsibleForShipping", "Buyer Responsible For Shipping?", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "CategoryBasedAttributesPrefill", "Category Based Attributes Prefill?", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "CategoryMappingAllowed", "Category Mapping Allowed?", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "DisableBuyerRequirements", "Disable Buyer Requirements?", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "GetItFast", "Get It Fast?", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "IntegratedMerchantCreditCardEnabled", "Integrated Merchant Credit Card Enabled?", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "ListingDesigner_OptimalPictureSize", "Listing Designer Optimal Picture Size?", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "PrivateListing", "Private Listing?", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: "Private Listing", isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "Adult", "Adult Listing?", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: true);
            this.AddToMap(TableNamesEnum.Listing, "BindingAuction", "Binding Auction?", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "CheckoutEnabled", "Checkout Enabled?", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "HasPublicMessages", "Has Public Messages?", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "HasReservePrice", "Has Reserve Price?", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "HasUnansweredQuestions", "Has Unanswered Questions?", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "PayPerLeadEnabled", "Pay Per Lead Enabled?", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "ReserveMet", "Reserve Met?", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "SecondChanceEligible", "Second Chance Eligible?", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "DispatchTimeMax", "Dispatch Time Max", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "Location", "Item Location", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "PaymentMethods", "Payment Methods", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "PayPalEmailAddress", "PayPal Email Address", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "PostalCode", "Item Location Postal Code", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "ShipToLocations", "Ship To Locations", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "ExcludeShipToLocations", "Exclude Ship To Locations", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "ConditionDisplayName", "Condition Display Name", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: "Condition");
            this.AddToMap(TableNamesEnum.Listing, "ConditionID", "Condition ID", isRightAligned: true, isEditableInGrid: true, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "ApplicationData", "Application Data", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "GiftIcon", "Gift Icon", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "HitCount", "Hit Count", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N0", exportedColumnName: null, isMemoField: false, isBoolean: false);
            // HitCounter is exported as "Visitor Counter", while HitCount just before it is a
            // right-aligned "N0" number with no export.
            this.AddToMap(TableNamesEnum.Listing, "HitCounter", "Hit Counter", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: "Visitor Counter", isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "ItemPolicyViolation_PolicyID", "Item Policy Violation Policy ID", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "ItemPolicyViolation_PolicyText", "Item Policy Violation Policy Text", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "ListingDesigner_LayoutID", "Listing Designer Layout ID", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "ListingDesigner_ThemeID", "Listing Designer Theme ID", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "ListingEnhancement", "Listing Enhancement", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "ListingSubtype2", "Listing Subtype2", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "GalleryDuration", "Gallery Duration", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "GalleryType", "Gallery Type", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "GalleryURL", "Gallery URL", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "PhotoDisplay", "Photo Display", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "PictureSource", "Picture Source", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "Storefront_StoreCategory2ID", "Store Category2 ID", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: "Store Category ID2");
            this.AddToMap(TableNamesEnum.Listing, "Storefront_StoreCategoryID", "Store Category ID", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: "Store Category ID");
            this.AddToMap(TableNamesEnum.Listing, "Storefront_StoreURL", "Store URL", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "PictureVariationSpecificName", "Picture Variation Name", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "PictureDetails_GalleryErrorInfo", "Gallery Picture Error", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "PictureDetails_GalleryStatus", "Gallery Picture Status", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "RelistedItemID", "Relisted Item ID", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "ViewItemURL", "View Item URL", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "BidCount", "Bid Count", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N0", exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "LeadCount", "Lead Count", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N0", exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "MinimumToBid", "Minimum To Bid", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N2", exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "BTListingID", "BT Listing ID", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "eBayUserID", "eBay User ID", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: "eBay User ID");
            this.AddToMap(TableNamesEnum.Listing, "ProductID", "Product ID", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N0", exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "CharityID", "Charity ID", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "DonationPercent", "Donation Percent", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N2", exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "PaymentProfileID", "Payment Profile ID", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "ReturnProfileID", "ReturnPolicy Profile ID", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "ShippingProfileID", "Shipping Profile ID", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);

            // Add WL custom fields for Listing table.
            this.AddToMap(TableNamesEnum.Listing, "WLSchedulingError", "Scheduling/Submission Error", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            // The schedule-processed time is flagged UTC; the error column before it is plain
            // text.
            this.AddToMap(TableNamesEnum.Listing, "WLScheduleProcessedOn", "Schedule ProcessedOn", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: true, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);

            this.AddToMap(TableNamesEnum.Listing, "StorageLocationID", "Storage Location ID", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "ConsignorID", "Consignor ID", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "ConsignorPolicyID", "Consignor Policy ID", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "SecondChanceOriginalItemID", "Second Chance Original Item ID", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "HideFromSearch", "Hide From Search?", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: true);
            this.AddToMap(TableNamesEnum.Listing, "ReasonHideFromSearch", "Reason Hidden From Search", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "IsArchived", "Is Archived?", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: true);
            this.AddToMap(TableNamesEnum.Listing, "FolderID", "Folder ID", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "FeeXML", "Fee XML", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "CFNamesAndValues", "Custom Fields", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            // Notes and the eBayNotes column after it are both editable memo fields with no export
            // names, unlike the template Notes column, which is exported.
            this.AddToMap(TableNamesEnum.Listing, "Notes", "Notes", isRightAligned: false, isEditableInGrid: true, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: true, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "eBayNotes", "eBayNotes", isRightAligned: false, isEditableInGrid: true, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: true, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "SentToTwitter", "Tweeted?", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: true);
            this.AddToMap(TableNamesEnum.Listing, "SentToFacebook", "Posted to Facebook?", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: true);
            this.AddToMap(TableNamesEnum.Listing, "RelistFromeBayItemID", "Relist from eBay ID", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "IsFlagged", "Has WL Logo?", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: true);
            this.AddToMap(TableNamesEnum.Listing, "OutOfStock", "Is Out Of Stock?", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: true);
            // Exported as "TrackInventoryBySKU" here, while ListingTemplates exports the same
            // column as "Track Inventory By SKU". Consumers matching on export names see two
            // different strings.
            this.AddToMap(TableNamesEnum.Listing, "IsInventoryTrackingMethodSKU", "Track inventory by SKU?", isRightAligned: false, isEditableInGrid: true, isUTCDateTime: false, stringFormat: null, exportedColumnName: "TrackInventoryBySKU", isMemoField: false, isBoolean: true);
            this.AddToMap(TableNamesEnum.Listing, "DateLastModifiedByWL", "Date last modified", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: true, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "DateLastRefreshed", "Date Last Refreshed", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: true, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "CrossBorderTrade", "Cross Border Trade", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "DateCreated", "Date Created", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: true, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);

            this.AddToMap(TableNamesEnum.Listing, "MadeForOutletComparisonPrice", "Made For Outlet ComparisonPrice", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "MinimumAdvertisedPrice", "Minimum Advertised Price", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "MinimumAdvertisedPriceExposure", "Minimum Advertised Price Exposure", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "OriginalRetailPrice", "Original Retail Price", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "PricingTreatment", "Pricing Treatment", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "SoldOffeBay", "Sold Off eBay", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "SoldOneBay", "Sold On eBay", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            // OriginalPrice is right-aligned with "N2". The price columns just before it pass no
            // format and are left-aligned.
            this.AddToMap(TableNamesEnum.Listing, "OriginalPrice", "Original Price", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N2", exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "DateAutoListTurnedOn", "Date Auto List turned on", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: true, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "AutoListedID", "Listing ID created by Auto List", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);

            // Add as on 11-Jun-2012
            this.AddToMap(TableNamesEnum.Listing, "VATDetails_BusinessSeller", "Is Business seller?", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: true);
            this.AddToMap(TableNamesEnum.Listing, "VATDetails_RestrictedToBusiness", "Restricted to Business?", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: true);
            this.AddToMap(TableNamesEnum.Listing, "VATDetails_VATID", "VAT ID", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "VATDetails_VATPercent", "VAT %", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "VATDetails_VATSite", "VAT Site", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "UseTaxTable", "Use Tax Table?", isRightAligned: false, isEditableInGrid: true, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: true);
            this.AddToMap(TableNamesEnum.Listing, "ShippingPackage", "Shipping Package", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "ShippingIrregular", "Shipping Irregular?", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: true);

            // Add as on 24-Sep-2012
            this.AddToMap(TableNamesEnum.Listing, "WLPaymentProfileID", "WL Payment Profile", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N0", exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "WLShippingProfileID", "WL Shipping Profile", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N0", exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "WLReturnProfileID", "WL ReturnPolicy Profile", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N0", exportedColumnName: null, isMemoField: false, isBoolean: false);

            //Add as on 10-offcer-2012
            this.AddToMap(TableNamesEnum.Listing, "MarkedAsSoldOffeBay", "Sold Off-eBay?", isRightAligned: false, isEditableInGrid: true, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: true);

            // added on 23-Jan-2013
            this.AddToMap(TableNamesEnum.Listing, "SalesTaxPercent", "Sales Tax %", isRightAligned: true, isEditableInGrid: true, isUTCDateTime: false, "N2", exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "SalesTaxState", "Sales Tax State", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "ShippingIncludedInTax", "Shipping Included In Tax?", isRightAligned: false, isEditableInGrid: true, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: true);

            // added on 9-June-2014
            this.AddToMap(TableNamesEnum.Listing, "WaitingToUpload", "Waiting To Upload?", isRightAligned: false, isEditableInGrid: true, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: true);

            // added on 10-June-2014
            this.AddToMap(TableNamesEnum.Listing, "ListingTemplateID", "Listing Template ID", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N0", exportedColumnName: null, isMemoField: false, isBoolean: false);

            // added on 11-Jul-2014
            this.AddToMap(TableNamesEnum.Listing, "AvailableForPickupDropOff", "Available For Pickup / DropOff?", isRightAligned: false, isEditableInGrid: true, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: true);
            this.AddToMap(TableNamesEnum.Listing, "CeilingPrice", "Ceiling Price", isRightAligned: true, isEditableInGrid: true, isUTCDateTime: false, "N2", exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "DigitalDelivery", "Digital Delivery?", isRightAligned: false, isEditableInGrid: true, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: true);
            this.AddToMap(TableNamesEnum.Listing, "eBayPlus", "eBay Plus?", isRightAligned: false, isEditableInGrid: true, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: true);
            this.AddToMap(TableNamesEnum.Listing, "eMailDeliveryAvailable", "email Delivery Available?", isRightAligned: false, isEditableInGrid: true, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: true);
            this.AddToMap(TableNamesEnum.Listing, "FloorPrice", "Floor Price", isRightAligned: true, isEditableInGrid: true, isUTCDateTime: false, "N2", exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "GiftServices", "Gift Services", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "MaximumQuantity", "Maximum Quantity", isRightAligned: true, isEditableInGrid: true, isUTCDateTime: false, "N0", exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "TopRatedListing", "Top Rated Listing?", isRightAligned: false, isEditableInGrid: true, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: true);

            // added on 26-Jul-2014
            this.AddToMap(TableNamesEnum.Listing, "BaseListingID", "Base Listing ID", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N0", exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "NumVariations", "# of Variations", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N0", exportedColumnName: null, isMemoField: false, isBoolean: false);
            // Same title, format, editability and export name as the ListingTemplates entry for
            // this column, stored under the Listing prefix.
            this.AddToMap(TableNamesEnum.Listing, "MaxRecordedPrice", "Historic Maximum Price", isRightAligned: true, isEditableInGrid: true, isUTCDateTime: false, "N2", exportedColumnName: "Historic Maximum Price", isMemoField: false, isBoolean: false);

            // added on 17-Nov-2014
            this.AddToMap(TableNamesEnum.Listing, "UUID", "UUID", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);

            // added on 05-Dec-2014
            this.AddToMap(TableNamesEnum.Listing, "CFGroupName", "Custom Fields Group Name", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);

            // added on 10-Dec-2014
            this.AddToMap(TableNamesEnum.Listing, "ShopifyID", "Shopify Listing ID", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N0", exportedColumnName: null, isMemoField: false, isBoolean: false);

            // added on 11-Jan-2015 (Version 2.9)
            this.AddToMap(TableNamesEnum.Listing, "EligibleForPickupDropOff", "Eligible For Pickup / DropOff?", isRightAligned: false, isEditableInGrid: true, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: true);
            this.AddToMap(TableNamesEnum.Listing, "EligibleForPickupInStore", "Eligible For Pickup In Store?", isRightAligned: false, isEditableInGrid: true, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: true);

            // added on 30-Jan-2015 (Version 2.9
            this.AddToMap(TableNamesEnum.Listing, "DaysActive", "# of days active", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N0", exportedColumnName: null, isMemoField: false, isBoolean: false);

            // added on 09-Apr-2015 (Version 3.0.3)
            this.AddToMap(TableNamesEnum.Listing, "NumCompatibilities", "# of Compatibilities", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N0", exportedColumnName: null, isMemoField: false, isBoolean: false);

            // added on 14-Apr-2015 (Version 3.0.4)
            this.AddToMap(TableNamesEnum.Listing, "ForceEndListingBeforeAutoRenewal", "End Listing before eBay auto renews this Listing?", isRightAligned: false, isEditableInGrid: true, isUTCDateTime: false, stringFormat: null, exportedColumnName: "Force End Listing Before Auto Renewal", isMemoField: false, isBoolean: true);

            // Matches the ListingTemplates CSId entry: right-aligned, "N0", not exported.
            this.AddToMap(TableNamesEnum.Listing, "CSId", "Compatibility Set ID", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N0", exportedColumnName: null, isMemoField: false, isBoolean: false);
            
            // added on 13-Jul-2015 (Version 4.5)
            this.AddToMap(TableNamesEnum.Listing, "SiteIDAndListingDesignerThemeID", "Theme", isRightAligned: false, isEditableInGrid: true, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            
            // added on 17-August-2016
            this.AddToMap(TableNamesEnum.Listing, "Folder IDs", "Folder IDs", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "Folder Names", "Folder Names", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            
            // added on 17-Dec-2016
            this.AddToMap(TableNamesEnum.Listing, "InternationalSiteVisibilityNA", "International Visibility NA", isRightAligned: false, isEditableInGrid: true, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: true);
            this.AddToMap(TableNamesEnum.Listing, "InternationalSiteVisibilityUK", "International Visibility UK", isRightAligned: false, isEditableInGrid: true, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: true);
            this.AddToMap(TableNamesEnum.Listing, "InternationalSiteVisibilityAU", "International Visibility Australia", isRightAligned: false, isEditableInGrid: true, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: true);
            
            // Editable combined store-category columns with no export, mirroring the
            // ListingTemplates pair.
            this.AddToMap(TableNamesEnum.Listing, "eBayUserIDAndStorefront_StoreCategoryID", "Store Category (Primary)", isRightAligned: false, isEditableInGrid: true, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Listing, "eBayUserIDAndStorefront_StoreCategory2ID", "Store Category (Secondary)", isRightAligned: false, isEditableInGrid: true, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
        }

        /// <summary>
        /// Registers rule columns. Every entry spells out all ten arguments, and all of them pass
        /// isBoolean false and a null export name.
        /// </summary>
        private void BuildCacheForListingAutomationRulesTable()
        {
            this.AddToMap(TableNamesEnum.ListingAutomationRules, "RuleID", "Rule ID", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.ListingAutomationRules, "RuleName", "Rule Name", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            // The question-style titles in this method do not set isBoolean, so those columns are
            // not marked boolean in the map.
            this.AddToMap(TableNamesEnum.ListingAutomationRules, "ExecuteOnlyIfUnsold", "Execute Only If Unsold?", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.ListingAutomationRules, "OriginalQuantity", "List with Original Quantity?", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.ListingAutomationRules, "OriginalPrice", "List with Original Price?", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            // Right-aligned numeric settings (percentage, hours, minutes) are given no format
            // string.
            this.AddToMap(TableNamesEnum.ListingAutomationRules, "NewPricePercentage", "New Price Percentage", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.ListingAutomationRules, "Immediately", "List Immediately?", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.ListingAutomationRules, "Hours", "List after Hours", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.ListingAutomationRules, "Minutes", "List after Minutes", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.ListingAutomationRules, "WillBorrow", "Will New Listing Borrow the Rule?", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.ListingAutomationRules, "IsDisabled", "Is Rule Disabled?", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            // CreatedOn is the only UTC-flagged column for this table.
            this.AddToMap(TableNamesEnum.ListingAutomationRules, "CreatedOn", "Rule Created On", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: true, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
        }

        /// <summary>
        /// Registers the template-to-rule link columns. Every call uses the bool overload with
        /// three named flags, and every one passes isUTCDateTime false, including the date columns.
        /// Format and export therefore default to null.
        /// </summary>
        private void BuildCacheForListingTemplatesWithAutoListRuleTable()
        {
            // ListingTemplateID is titled "Item ID" here too, but it carries no export name in
            // this table.
            this.AddToMap(TableNamesEnum.ListingTemplatesWithAutoListRule, "ListingTemplateID", "Item ID", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false);
            this.AddToMap(TableNamesEnum.ListingTemplatesWithAutoListRule, "RuleID", "AutoListRule: ID", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false);
            this.AddToMap(TableNamesEnum.ListingTemplatesWithAutoListRule, "LastSuccessfulListingIDCreated", "AutoListRule: Last-Successful-ListingID-Created", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false);
            // A date column flagged as not UTC, so the map records no UTC handling for it.
            this.AddToMap(TableNamesEnum.ListingTemplatesWithAutoListRule, "LastSuccessfulListingIDCreatedOn", "AutoListRule: Last-Successful-Listing-CreatedOn", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false);
            this.AddToMap(TableNamesEnum.ListingTemplatesWithAutoListRule, "LastDateOfExecution", "AutoListRule: Last-Executed-On", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false);
            this.AddToMap(TableNamesEnum.ListingTemplatesWithAutoListRule, "LastSubmissionError", "AutoListRule: Last-Error-Message", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false);
            this.AddToMap(TableNamesEnum.ListingTemplatesWithAutoListRule, "DateCreated", "AutoListRule: Date-Created", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false);
        }

        /// <summary>
        /// Registers rule-definition columns. Every call sets only isRightAligned, so none are
        /// editable, UTC, formatted, exported, memo or boolean.
        /// </summary>
        private void BuildCacheForAutoListRuleTable()
        {
            // Titles in this table all start with "AutoListRule:", which separates them from the
            // similar columns of ListingAutomationRules in the grid.
            this.AddToMap(TableNamesEnum.AutoListRule, "RuleID", "AutoListRule: ID", isRightAligned: true);
            this.AddToMap(TableNamesEnum.AutoListRule, "RuleName", "AutoListRule: Name", isRightAligned: false);            
            // Start, end and the other date columns here are not flagged UTC, because no call in
            // this method sets that flag.
            this.AddToMap(TableNamesEnum.AutoListRule, "StartTime", "AutoListRule: Start Time", isRightAligned: false);
            this.AddToMap(TableNamesEnum.AutoListRule, "EndTime", "AutoListRule: End Time", isRightAligned: false);
            this.AddToMap(TableNamesEnum.AutoListRule, "ExecutionIntervalInDays", "AutoListRule: Frequency-in-Days", isRightAligned: true);
            this.AddToMap(TableNamesEnum.AutoListRule, "IsDisabled", "AutoListRule: Is Disabled?", isRightAligned: false);
            this.AddToMap(TableNamesEnum.AutoListRule, "NextExecutionTime", "AutoListRule: Next-Execution-Date", isRightAligned: false);
            this.AddToMap(TableNamesEnum.AutoListRule, "DateCreated", "AutoListRule: Date-Created", isRightAligned: false);
            this.AddToMap(TableNamesEnum.AutoListRule, "DateLastUpdated", "AutoListRule: Last-Updated-On", isRightAligned: false);
        }

        /// <summary>
        /// Registers the link between listings and rules: two right-aligned IDs, one UTC execution
        /// time, and two plain text columns.
        /// </summary>
        private void BuildCacheForListingRulesTable()
        {
            this.AddToMap(TableNamesEnum.ListingRules, "ListingID", "Listing ID", isRightAligned: true);
            this.AddToMap(TableNamesEnum.ListingRules, "RuleID", "Rule ID", isRightAligned: true);
            // The only UTC column in this table.
            this.AddToMap(TableNamesEnum.ListingRules, "ExecutionTime", "Rule Execution Time", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: true);
            // The positional false is a bool, so this binds to the bool overload as
            // isRightAligned. A string in that slot would instead have picked the string overload
            // and set the export name.
            this.AddToMap(TableNamesEnum.ListingRules, "eBayItemID", "Rule execution created eBay ItemID", false);
            this.AddToMap(TableNamesEnum.ListingRules, "ExecutionStatus", "Rule Execution Status", false);
        }

        /// <summary>
        /// Registers order columns. Many calls here pass flags by position; positional order
        /// follows the main AddToMap signature: isRightAligned, isEditableInGrid, isUTCDateTime,
        /// stringFormat, exportedColumnName, isMemoField, isBoolean.
        /// </summary>
        private void BuildCacheForOrdersTable()
        {
            // The order key is left-aligned but formatted "N0"; alignment and format are set
            // separately.
            this.AddToMap(TableNamesEnum.Orders, "OrderID", "Order ID", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, "N0", exportedColumnName: null);
            this.AddToMap(TableNamesEnum.Orders, "SellerUserID", "Seller User ID", isRightAligned: false);
            this.AddToMap(TableNamesEnum.Orders, "SiteID", "Order Site ID", isRightAligned: false);
            // The actual handling and shipping costs are the only editable order columns, both
            // "N2".
            this.AddToMap(TableNamesEnum.Orders, "ActualHandlingCost", "Order Actual Handling Cost Incurred", isRightAligned: true, isEditableInGrid: true, isUTCDateTime: false, "N2", exportedColumnName: null);
            this.AddToMap(TableNamesEnum.Orders, "ActualShippingCost", "Order Actual Shipping Cost Incurred", isRightAligned: true, isEditableInGrid: true, isUTCDateTime: false, "N2", exportedColumnName: null);
            // These amounts are right-aligned with no format string, so the map gives no numeric
            // format for them.
            this.AddToMap(TableNamesEnum.Orders, "AdjustmentAmount", "Order Adjustment Amount", isRightAligned: true);
            this.AddToMap(TableNamesEnum.Orders, "AmountPaid", "Order Amount Paid", isRightAligned: true);
            this.AddToMap(TableNamesEnum.Orders, "AmountSaved", "Order Amount Saved", isRightAligned: true);
            this.AddToMap(TableNamesEnum.Orders, "BuyerCheckoutMessage", "Buyer Checkout Message", isRightAligned: false);
            this.AddToMap(TableNamesEnum.Orders, "BuyerUserID", "Buyer User ID", isRightAligned: false);
            this.AddToMap(TableNamesEnum.Orders, "CheckoutStatus_eBayPaymentStatus", "Payment Status", isRightAligned: false);
            // A single positional false is isRightAligned; the rest default to false or null.
            this.AddToMap(TableNamesEnum.Orders, "CheckoutStatus_IntegratedMerchantCreditCardEnabled", "Checkout Status Integrated Merchant Credit Card Enabled?", false);
            // Three positional bools mean left-aligned, not editable, UTC. CreatedTime, PaidTime,
            // ShippedTime and the expected release date use the same form.
            this.AddToMap(TableNamesEnum.Orders, "CheckoutStatus_LastModifiedTime", "Checkout Status Last Modified Time", false, false, true);
            this.AddToMap(TableNamesEnum.Orders, "CheckoutStatus_PaymentMethod", "Payment Method", false);
            this.AddToMap(TableNamesEnum.Orders, "CheckoutStatus_Status", "Checkout Status", false);
            this.AddToMap(TableNamesEnum.Orders, "CreatedTime", "Order Created Time", false, false, true);
            this.AddToMap(TableNamesEnum.Orders, "CreatingUserRole", "Creating User Role", false);
            this.AddToMap(TableNamesEnum.Orders, "IntegratedMerchantCreditCardEnabled", "Integrated Merchant Credit Card Enabled", false);
            this.AddToMap(TableNamesEnum.Orders, "IsMultiLegShipping", "Is GSP?", false);
            this.AddToMap(TableNamesEnum.Orders, "ML_ShippingService", "GSP Shipping Service", false);
            this.AddToMap(TableNamesEnum.Orders, "ML_TotalShippingCost", "GSP Total Shipping Cost", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N2", exportedColumnName: null);
            this.AddToMap(TableNamesEnum.Orders, "ML_ShippingTimeMax", "GSP Shipping Time Max", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N0", exportedColumnName: null);
            this.AddToMap(TableNamesEnum.Orders, "ML_ShippingTimeMin", "GSP Shipping Time Min", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N0", exportedColumnName: null);
            this.AddToMap(TableNamesEnum.Orders, "ML_ShipToAddressID", "GSP Ship To Address ID", false);
            // Only three arguments, so the string overload is used: left-aligned, with all other
            // flags false and no export.
            this.AddToMap(TableNamesEnum.Orders, "OrderStatus", "Order Status");
            this.AddToMap(TableNamesEnum.Orders, "PaidTime", "Paid Time", false, false, true);
            this.AddToMap(TableNamesEnum.Orders, "PaymentHoldDetails_ExpectedReleaseDate", "Payment Hold Details: Expected Release Date", false, false, true);
            this.AddToMap(TableNamesEnum.Orders, "PaymentHoldDetails_NumOfReqSellerActions", "Payment Hold Details: Number Of Required Seller Actions", isRightAligned: true);
            this.AddToMap(TableNamesEnum.Orders, "PaymentHoldDetails_RequiredSellerActions", "Payment Hold Details: Required Seller Actions", false);
            this.AddToMap(TableNamesEnum.Orders, "PaymentHoldStatus", "Payment Hold Status", false);
            this.AddToMap(TableNamesEnum.Orders, "PaymentMethods", "Payment Methods", false);
            this.AddToMap(TableNamesEnum.Orders, "RefundAmount", "Refund Amount for Order", isRightAligned: true);
            this.AddToMap(TableNamesEnum.Orders, "RefundStatus", "Refund Status");
            this.AddToMap(TableNamesEnum.Orders, "ShippedTime", "Shipped Time", false, false, true);
            this.AddToMap(TableNamesEnum.Orders, "ShippingAddressID", "Shipping Address ID", isRightAligned: true);
            this.AddToMap(TableNamesEnum.Orders, "BillingAddressID", "Billing Address ID", isRightAligned: true);
            this.AddToMap(TableNamesEnum.Orders, "ShippingServiceSelected", "Shipping Service Selected");
            this.AddToMap(TableNamesEnum.Orders, "ShippingServiceCost", "Shipping Service Cost", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N2", exportedColumnName: null);
            this.AddToMap(TableNamesEnum.Orders, "Subtotal", "Order Sub total", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N2", exportedColumnName: null);
            this.AddToMap(TableNamesEnum.Orders, "Total", "Order Total", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N2", exportedColumnName: null);
            this.AddToMap(TableNamesEnum.Orders, "SalesTaxPercent", "Sales Tax Percent", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N2", exportedColumnName: null);
            this.AddToMap(TableNamesEnum.Orders, "SalesTaxState", "Sales Tax State");
            // Nine positional arguments reach isBoolean, the last one: false, false, false, null,
            // null and false fill the flags before it, and true marks the column boolean. The five
            // Is... flags below use the same pattern.
            this.AddToMap(TableNamesEnum.Orders, "ShippingIncludedInTax", "Shipping Included In Tax?", false, false, false, null, null, false, true);
            this.AddToMap(TableNamesEnum.Orders, "SalesTaxAmount", "Sales Tax Amount", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N2", exportedColumnName: null);
            this.AddToMap(TableNamesEnum.Orders, "PaymentTotals_Amount", "Payment Totals Amount", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N2", exportedColumnName: null);
            this.AddToMap(TableNamesEnum.Orders, "PaymentTotals_FeeOrCreditAmount", "Payment Totals Fee / Credit Amount", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N2", exportedColumnName: null);
            this.AddToMap(TableNamesEnum.Orders, "RefundTotals_Amount", "Refund Totals Amount", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N2", exportedColumnName: null);
            this.AddToMap(TableNamesEnum.Orders, "RefundTotals_FeeOrCreditAmount", "Refund Totals Fee / Credit Amount", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N2", exportedColumnName: null);
            this.AddToMap(TableNamesEnum.Orders, "Currency", "Currency");
            // A boolean column set by position, left-aligned and not editable.
            this.AddToMap(TableNamesEnum.Orders, "IsPureBTImported", "Is Pure BT Imported?", false, false, false, null, null, false, true);
            this.AddToMap(TableNamesEnum.Orders, "IsPaid", "Is Paid?", false, false, false, null, null, false, true);
            this.AddToMap(TableNamesEnum.Orders, "IsShipped", "Is Shipped?", false, false, false, null, null, false, true);
            this.AddToMap(TableNamesEnum.Orders, "IsArchived", "Is Archived?", false, false, false, null, null, false, true);
            this.AddToMap(TableNamesEnum.Orders, "IsReimbursed", "Is Reimbursed?", false, false, false, null, null, false, true);
            this.AddToMap(TableNamesEnum.Orders, "ListingSiteID", "Listing Site ID");

            // The column ExternalTransactionIDs uses the string overload with a display title
            // only.
            this.AddToMap(TableNamesEnum.Orders, "ExternalTransactionIDs", "PayPal IDs");
            // The positional third argument true makes this refresh date UTC; the remaining
            // arguments repeat the defaults.
            this.AddToMap(TableNamesEnum.Orders, "DateLastRefreshed", "Date Last Refreshed", false, false, true, null, null, false, false);

            // added on 25-Jan-2012
            this.AddToMap(TableNamesEnum.Orders, "CancelStatus", "Cancelation Status");

            // added on 13-Feb-2012
            this.AddToMap(TableNamesEnum.Orders, "SellingManagerSalesRecordNumber", "Sales Record #", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N0", exportedColumnName: null);

            // added on 18-August-2016
            this.AddToMap(TableNamesEnum.Orders, "Folder IDs", "Folder IDs", false, false);
            this.AddToMap(TableNamesEnum.Orders, "Folder Names", "Folder Names", false, false);
        }

        /// <summary>
        /// Registers line-item transaction columns: identifiers, money amounts mostly in "N2",
        /// positional booleans, statuses and profit-allocation fields. As in Orders, positional
        /// arguments follow the main AddToMap parameter order.
        /// </summary>
        private void BuildCacheForTransactionsTable()
        {
            // These first four ID columns use the string overload, so they are left-aligned with
            // no format or export.
            this.AddToMap(TableNamesEnum.Transactions, "OrderLineItemID", "Order Line Item ID");
            this.AddToMap(TableNamesEnum.Transactions, "ItemID", "Item ID");
            this.AddToMap(TableNamesEnum.Transactions, "TransactionID", "Transaction ID");
            this.AddToMap(TableNamesEnum.Transactions, "OrderID", "Order ID");
            this.AddToMap(TableNamesEnum.Transactions, "ActualHandlingCost", "Actual Handling Cost", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N2", exportedColumnName: null);
            this.AddToMap(TableNamesEnum.Transactions, "ActualShippingCost", "Actual Shipping Cost", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N2", exportedColumnName: null);
            this.AddToMap(TableNamesEnum.Transactions, "AdjustmentAmount", "Adjustment Amount", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N2", exportedColumnName: null);
            this.AddToMap(TableNamesEnum.Transactions, "AmountPaid", "Amount Paid", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N2", exportedColumnName: null);
            // Positional call that sets only isBoolean to true.
            this.AddToMap(TableNamesEnum.Transactions, "BestOfferSale", "Best Offer Sale?", false, false, false, null, null, false, true);
            this.AddToMap(TableNamesEnum.Transactions, "BuyerCheckoutMessage", "Buyer Checkout Message");
            this.AddToMap(TableNamesEnum.Transactions, "BuyerGuaranteePrice", "Buyer Guarantee Price", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N2", exportedColumnName: null);
            this.AddToMap(TableNamesEnum.Transactions, "BuyerPaidStatus", "Buyer Paid Status");
            this.AddToMap(TableNamesEnum.Transactions, "ConvertedAdjustmentAmount", "Converted Adjustment Amount", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N2", exportedColumnName: null);
            this.AddToMap(TableNamesEnum.Transactions, "ConvertedAmountPaid", "Converted Amount Paid", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N2", exportedColumnName: null);
            this.AddToMap(TableNamesEnum.Transactions, "ConvertedTransactionPrice", "Converted Transaction Price", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N2", exportedColumnName: null);
            // CreatedDate is flagged UTC through named arguments; the later date columns use the
            // positional form for the same flag.
            this.AddToMap(TableNamesEnum.Transactions, "CreatedDate", "Created Date", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: true);
            this.AddToMap(TableNamesEnum.Transactions, "DepositType", "Deposit Type");
            // FeedbackLeft passes false in the isBoolean slot, so it is not marked boolean, while
            // FeedbackReceived just below passes true.
            this.AddToMap(TableNamesEnum.Transactions, "FeedbackLeft", "Feedback Left?", false, false, false, null, null, false, false);
            this.AddToMap(TableNamesEnum.Transactions, "FeedbackLeft_CommentText", "Feedback Left Comment");
            this.AddToMap(TableNamesEnum.Transactions, "FeedbackLeft_CommentType", "Feedback Left Comment Type");
            this.AddToMap(TableNamesEnum.Transactions, "FeedbackReceived", "Feedback Received?", false, false, false, null, null, false, true);
            this.AddToMap(TableNamesEnum.Transactions, "FeedbackReceived_CommentText", "Feedback Received Comment");
            this.AddToMap(TableNamesEnum.Transactions, "FeedbackReceived_CommentType", "Feedback Received Comment Type");
            // Fee columns given only right alignment carry no format string, unlike the "N2"
            // amounts around them.
            this.AddToMap(TableNamesEnum.Transactions, "TotaleBayFees", "Total eBay Fees", isRightAligned: true);
            this.AddToMap(TableNamesEnum.Transactions, "FinalValueFee", "Final Value Fee", isRightAligned: true);

            this.AddToMap(TableNamesEnum.Transactions, "IntangibleItem", "Intangible Item?", false, false, false, null, null, false, true);
            this.AddToMap(TableNamesEnum.Transactions, "InvoiceSentTime", "Invoice Sent Time", false, false, true);
            this.AddToMap(TableNamesEnum.Transactions, "IsMultiLegShipping", "Is GSP?", false, false, false, null, null, false, true);
            this.AddToMap(TableNamesEnum.Transactions, "LCRP_ProStoresStoreName", "LCRP ProStores StoreName");
            this.AddToMap(TableNamesEnum.Transactions, "LCRP_SellerThirdPartyUsername", "LCRP Seller Third Party Username");
            this.AddToMap(TableNamesEnum.Transactions, "PaisaPayID", "PaisaPayID");
            this.AddToMap(TableNamesEnum.Transactions, "PayPalEmailAddress", "PayPal Email Address");
            this.AddToMap(TableNamesEnum.Transactions, "Platform", "Platform");
            // The purchased quantity uses "N0", giving whole numbers with group separators under
            // the .NET numeric format.
            this.AddToMap(TableNamesEnum.Transactions, "QuantityPurchased", "Quantity Purchased", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N0", exportedColumnName: null);
            this.AddToMap(TableNamesEnum.Transactions, "RefundAmount", "Refund Amount for Transaction", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N2", exportedColumnName: null);
            this.AddToMap(TableNamesEnum.Transactions, "SellerContactBuyerByEmail", "Seller Contact Buyer By Email?", false, false, false, null, null, false, true);
            this.AddToMap(TableNamesEnum.Transactions, "SellerPaidStatus", "Seller Paid Status");
            this.AddToMap(TableNamesEnum.Transactions, "ShipmentTrackingDetails", "Shipment Tracking Details");
            this.AddToMap(TableNamesEnum.Transactions, "Status_BuyerSelectedShipping", "Status: Buyer Selected Shipping?", false, false, false, null, null, false, true);
            this.AddToMap(TableNamesEnum.Transactions, "Status_CheckoutStatus", "Status: Checkout Status");
            this.AddToMap(TableNamesEnum.Transactions, "Status_CompleteStatus", "Status: Complete Status");
            this.AddToMap(TableNamesEnum.Transactions, "Status_eBayPaymentStatus", "Status: eBay Payment Status");
            this.AddToMap(TableNamesEnum.Transactions, "Status_IntegratedMerchantCreditCardEnabled", "Status: Integrated Merchant Credit Card Enabled?");
            this.AddToMap(TableNamesEnum.Transactions, "Status_LastTimeModified", "Status: Last Time Modified", false, false, true);
            this.AddToMap(TableNamesEnum.Transactions, "Status_PaymentHoldStatus", "Status: Payment Hold Status");
            this.AddToMap(TableNamesEnum.Transactions, "Status_PaymentMethodUsed", "Status: Payment Method Used");
            this.AddToMap(TableNamesEnum.Transactions, "Taxes_TotalTaxAmount", "Taxes: Total Tax Amount", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N2", exportedColumnName: null);
            this.AddToMap(TableNamesEnum.Transactions, "TotalPrice", "Total Price", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N2", exportedColumnName: null);
            this.AddToMap(TableNamesEnum.Transactions, "TotalTransactionPrice", "Total Transaction Price", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N2", exportedColumnName: null);
            // The column is TransactionPrice but the grid title reads "Sale amount per unit";
            // lookups use the column name.
            this.AddToMap(TableNamesEnum.Transactions, "TransactionPrice", "Sale amount per unit", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N2", exportedColumnName: null);
            this.AddToMap(TableNamesEnum.Transactions, "TransactionSiteID", "Transaction Site ID");
            this.AddToMap(TableNamesEnum.Transactions, "UnpaidItem_Status", "Unpaid Item Status");
            this.AddToMap(TableNamesEnum.Transactions, "UnpaidItem_Type", "Unpaid Item Type");
            this.AddToMap(TableNamesEnum.Transactions, "Variation_Quantity", "Variation Quantity", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N0", exportedColumnName: null);
            this.AddToMap(TableNamesEnum.Transactions, "Variation_SKU", "Variation SKU");
            this.AddToMap(TableNamesEnum.Transactions, "Variation_StartPrice", "Variation Start Price", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N2", exportedColumnName: null);
            // Formatted "N0" while the neighbouring price columns use "N2"; as a .NET numeric
            // format, "N0" rounds away the decimals, so 12.75 shows as 13.
            this.AddToMap(TableNamesEnum.Transactions, "Variation_UnitCost", "Variation Unit Cost", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N0", exportedColumnName: null);
            this.AddToMap(TableNamesEnum.Transactions, "Variation_UnitsAvailable", "Variation Units Available", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N0", exportedColumnName: null);

            // added on 14-Feb-2012
            this.AddToMap(TableNamesEnum.Transactions, "BTSaleID", "BT Sale ID", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N0", exportedColumnName: null);
            this.AddToMap(TableNamesEnum.Transactions, "BuyerEmailAddress", "Buyer Email Address");
            
            // The consignor and policy IDs are right-aligned "N0" numbers. Commission and the
            // payable amount after them use "N2".
            this.AddToMap(TableNamesEnum.Transactions, "ConsignorID", "Consignor ID", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N0", exportedColumnName: null);
            this.AddToMap(TableNamesEnum.Transactions, "ConsignorPolicyID", "Consignor Policy ID", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N0", exportedColumnName: null);
            this.AddToMap(TableNamesEnum.Transactions, "ConsignorCommission", "Consignor Commission", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N2", exportedColumnName: null);
            this.AddToMap(TableNamesEnum.Transactions, "AmountPayableToConsignor", "Amount Payable To Consignor", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N2", exportedColumnName: null);
            this.AddToMap(TableNamesEnum.Transactions, "DisputeID", "Dispute ID");
            this.AddToMap(TableNamesEnum.Transactions, "IsConsignorPaid", "Is Consignor Paid?", false, false, false, null, null, false, true);
            this.AddToMap(TableNamesEnum.Transactions, "Notes", "Notes");

            // added on 17-Jun-2012
            this.AddToMap(TableNamesEnum.Transactions, "InsuranceCost", "Insurance Cost", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N2", exportedColumnName: null);
            this.AddToMap(TableNamesEnum.Transactions, "InsuranceValue", "Insurance Value", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N2", exportedColumnName: null);
            this.AddToMap(TableNamesEnum.Transactions, "ItemCost", "Per unit item cost", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N2", exportedColumnName: null);
            this.AddToMap(TableNamesEnum.Transactions, "ShippingCost", "Shipping Cost", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N2", exportedColumnName: null);
            this.AddToMap(TableNamesEnum.Transactions, "PaypalFees", "Paypal Fees", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N2", exportedColumnName: null);
            this.AddToMap(TableNamesEnum.Transactions, "AdjustmentCost", "Adjustment Cost", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N2", exportedColumnName: null);
            // Exchange rates also use "N2", so as a .NET numeric format a rate such as 1.2345
            // shows as 1.23.
            this.AddToMap(TableNamesEnum.Transactions, "ExchangeRate", "Exchange Rate", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N2", exportedColumnName: null);
            this.AddToMap(TableNamesEnum.Transactions, "ExchangeRate2", "Exchange Rate2", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N2", exportedColumnName: null);
            this.AddToMap(TableNamesEnum.Transactions, "SaleStatus", "Sale Status");

            // added on 13-May-2013
            this.AddToMap(TableNamesEnum.Transactions, "FolderID", "Folder ID", isRightAligned: true);
            this.AddToMap(TableNamesEnum.Transactions, "CFNamesAndValues", "Custom Fields");

            this.AddToMap(TableNamesEnum.Transactions, "ListingSiteID", "Listing Site ID");

            // added on 18-Aug-2015 (TOBE)
            this.AddToMap(TableNamesEnum.Transactions, "CMP_ShippingServiceCost", "Shipping charged", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N2", exportedColumnName: null);
            this.AddToMap(TableNamesEnum.Transactions, "CMP_AdjustmentAmount", "Adjustments", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N2", exportedColumnName: null);
            this.AddToMap(TableNamesEnum.Transactions, "CMP_SalesTaxAmount", "Taxes charged", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N2", exportedColumnName: null);
            this.AddToMap(TableNamesEnum.Transactions, "CMP_TotaleBayFees", "eBay fees allocated", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N2", exportedColumnName: null);
            this.AddToMap(TableNamesEnum.Transactions, "CMP_FinalValueFee", "Final value fees", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N2", exportedColumnName: null);
            this.AddToMap(TableNamesEnum.Transactions, "CMP_PaypalFees", "PayPal fees", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N2", exportedColumnName: null);
            this.AddToMap(TableNamesEnum.Transactions, "CMP_HandlingCostToSeller", "Amount allocated to handling", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N2", exportedColumnName: null);
            this.AddToMap(TableNamesEnum.Transactions, "CMP_ShippingCostToSeller", "Amount allocated to shipping", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N2", exportedColumnName: null);

            // Plain string-overload entries for the variation details and the custom-field group
            // name.
            this.AddToMap(TableNamesEnum.Transactions, "VariationSpecifics", "Variation Specifics");

            this.AddToMap(TableNamesEnum.Transactions, "CFGroupName", "Custom Fields Group Name");

            // added on 17-August-2016
            this.AddToMap(TableNamesEnum.Transactions, "Folder IDs", "Folder IDs", false, false);
            this.AddToMap(TableNamesEnum.Transactions, "Folder Names", "Folder Names", false, false);
        }

        /// <summary>
        /// Registers product columns: IDs, titles, dimensions, identifiers, inventory totals and
        /// catalog text. Many entries carry export names that differ from their grid titles.
        /// </summary>
        private void BuildCacheForProductsTable()
        {
            // This ID and the three revision and merge IDs after it are right-aligned "N0" values
            // without export names.
            this.AddToMap(TableNamesEnum.Products, "ProductID", "Product ID", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N0", exportedColumnName: null);
            this.AddToMap(TableNamesEnum.Products, "RevisedIntoProductID", "Revised into Product ID", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N0", exportedColumnName: null);
            this.AddToMap(TableNamesEnum.Products, "RevisedFromProductID", "Revised from Product ID", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N0", exportedColumnName: null);
            this.AddToMap(TableNamesEnum.Products, "MergedIntoProductID", "Merged into Product ID", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N0", exportedColumnName: null);
            // The title, subtitle and condition text are left-aligned, with export names equal to
            // their titles.
            this.AddToMap(TableNamesEnum.Products, "Title", "Title", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: "Title");
            this.AddToMap(TableNamesEnum.Products, "SubTitle", "Sub Title", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: "Sub Title");
            this.AddToMap(TableNamesEnum.Products, "ConditionDescription", "Condition Description", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: "Condition Description");

            // The lot size is "N0" and is exported as "Lot Size".
            this.AddToMap(TableNamesEnum.Products, "LotSize", "Lot Size", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N0", exportedColumnName: "Lot Size");
            // Named arguments may come in any order here because every argument after the third is
            // named. The result is an editable, non-boolean, non-memo column with no format,
            // exported as "Measurement System".
            this.AddToMap(TableNamesEnum.Products, "MeasurementSystem", "Measurement System", isRightAligned: false, isEditableInGrid: true, isUTCDateTime: false, isMemoField: false, isBoolean: false, stringFormat: null, exportedColumnName: "Measurement System");

            // Package dimensions use "N2" with export names. The two weight columns that follow
            // are the editable ones.
            this.AddToMap(TableNamesEnum.Products, "PackageLength", "Package Length", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N2", exportedColumnName: "Package Length");
            this.AddToMap(TableNamesEnum.Products, "PackageWidth", "Package Width", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N2", exportedColumnName: "Package Width");
            this.AddToMap(TableNamesEnum.Products, "PackageHeight", "Package Height", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N2", exportedColumnName: "Package Height");
            this.AddToMap(TableNamesEnum.Products, "WeightMajor", "Weight Major", isRightAligned: true, isEditableInGrid: true, isUTCDateTime: false, "N2", exportedColumnName: "Weight Major");
            this.AddToMap(TableNamesEnum.Products, "WeightMinor", "Weight Minor", isRightAligned: true, isEditableInGrid: true, isUTCDateTime: false, "N2", exportedColumnName: "Weight Minor");

            // The metric dimensions and weights are "N2" but have no export names, so only the
            // grid uses them.
            this.AddToMap(TableNamesEnum.Products, "MetricPackageLength", "Metric Package Length", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N2", exportedColumnName: null);
            this.AddToMap(TableNamesEnum.Products, "MetricPackageWidth", "Metric Package Width", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N2", exportedColumnName: null);
            this.AddToMap(TableNamesEnum.Products, "MetricPackageHeight", "Metric Package Height", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N2", exportedColumnName: null);
            this.AddToMap(TableNamesEnum.Products, "MetricWeightMajor", "Metric Weight Major", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N2", exportedColumnName: null);
            this.AddToMap(TableNamesEnum.Products, "MetricWeightMinor", "Metric Weight Minor", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N2", exportedColumnName: null);

            // Identifier codes are left-aligned text with export names. They get no numeric
            // format, so values with leading zeros are not run through a number format by this
            // map.
            this.AddToMap(TableNamesEnum.Products, "UPC", "UPC", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: "UPC");
            this.AddToMap(TableNamesEnum.Products, "ISBN", "ISBN (10)", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: "ISBN");
            this.AddToMap(TableNamesEnum.Products, "ISBN_13", "ISBN (13)", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: "ISBN_13");
            this.AddToMap(TableNamesEnum.Products, "EAN", "EAN", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: "EAN");
            this.AddToMap(TableNamesEnum.Products, "Brand", "Brand", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: "Brand");
            this.AddToMap(TableNamesEnum.Products, "MPN", "MPN", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: "MPN");
            // These three reference columns use the string overload with titles only.
            this.AddToMap(TableNamesEnum.Products, "eBayProductReferenceID", "eBay Product Reference ID");
            this.AddToMap(TableNamesEnum.Products, "eBayProductID", "eBay Product ID");
            this.AddToMap(TableNamesEnum.Products, "eBayProductDetailsURL", "eBay Product Details URL");

            // TrackInventory passes isBoolean false and exports as "Track Inventory".
            this.AddToMap(TableNamesEnum.Products, "TrackInventory", "Track Inventory?", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: "Track Inventory", isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Products, "SKU", "SKU", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: "SKU");

            // OpeningQty is titled "Opening Quantity" but exported as "Qty In Stock". A separate
            // TotalQtyInStock column follows with no export name.
            this.AddToMap(TableNamesEnum.Products, "OpeningQty", "Opening Quantity", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N0", exportedColumnName: "Qty In Stock");
            this.AddToMap(TableNamesEnum.Products, "AverageUnitCost", "Average Unit Cost", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N2", exportedColumnName: null);

            // The inventory totals in this run are all right-aligned "N0", not editable and not
            // exported.
            this.AddToMap(TableNamesEnum.Products, "TotalQtyInwards", "Total Qty Inwards", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N0", exportedColumnName: null);
            this.AddToMap(TableNamesEnum.Products, "TotalQtySold", "Total Qty Sold", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N0", exportedColumnName: null);
            this.AddToMap(TableNamesEnum.Products, "TotalQtySoldAndShipped", "Total Qty Sold And Shipped", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N0", exportedColumnName: null);
            this.AddToMap(TableNamesEnum.Products, "TotalQtyShippedReturned", "Total Qty Shipped Returned", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N0", exportedColumnName: null);
            this.AddToMap(TableNamesEnum.Products, "TotalQtyInStock", "Total Qty In Stock", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N0", exportedColumnName: null);
            this.AddToMap(TableNamesEnum.Products, "TotalQtyScheduled", "Total Qty Scheduled", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N0", exportedColumnName: null);
            this.AddToMap(TableNamesEnum.Products, "TotalQtyActive", "Total Qty Active", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N0", exportedColumnName: null);
            this.AddToMap(TableNamesEnum.Products, "TotalQtyToShip", "Total Qty To Ship", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N0", exportedColumnName: null);
            this.AddToMap(TableNamesEnum.Products, "TotalQtyAvailableToList", "Total Qty Available To List", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N0", exportedColumnName: null);
            this.AddToMap(TableNamesEnum.Products, "NumListings", "Number of Listings", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N0", exportedColumnName: null);

            // The only UTC-flagged product column.
            this.AddToMap(TableNamesEnum.Products, "InventoryCountsUpdatedOn", "Inventory Counts Updated On", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: true, stringFormat: null, exportedColumnName: null);

            // IsObsolete is a boolean with no export name.
            this.AddToMap(TableNamesEnum.Products, "IsObsolete", "Is Obsolete?", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: true);

            this.AddToMap(TableNamesEnum.Products, "FolderID", "Folder ID", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);

            // The description template reference is "N0" and exported as "Description Template
            // ID". The two columns after it are unformatted and not exported.
            this.AddToMap(TableNamesEnum.Products, "AdTemplateID", "Description TemplateID", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N0", exportedColumnName: "Description Template ID", isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Products, "CISNameValueGroupID", "CIS Name Value Group ID", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Products, "CFNamesAndValues", "Custom Fields", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);

            this.AddToMap(TableNamesEnum.Products, "StorageLocationBin", "Storage Location Bin", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Products, "InventoryID", "Inventory ID", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N0", exportedColumnName: null, isMemoField: false, isBoolean: false);

            // This run of catalog text columns is left-aligned and exported, with each export name
            // given per entry.
            this.AddToMap(TableNamesEnum.Products, "ASIN", "ASIN", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: "ASIN");
            this.AddToMap(TableNamesEnum.Products, "Mfg", "Amazon Mfg", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: "Mfg");
            this.AddToMap(TableNamesEnum.Products, "AmznTitle", "Amazon Title", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: "Amazon Title");
            this.AddToMap(TableNamesEnum.Products, "AmznDescription", "Amazon Description", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: "Amazon Description");
            this.AddToMap(TableNamesEnum.Products, "Bullet1", "Amazon Bullet1", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: "Amazon Bullet1");
            this.AddToMap(TableNamesEnum.Products, "Bullet2", "Amazon Bullet2", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: "Amazon Bullet2");
            this.AddToMap(TableNamesEnum.Products, "Bullet3", "Amazon Bullet3", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: "Amazon Bullet3");
            this.AddToMap(TableNamesEnum.Products, "Bullet4", "Amazon Bullet4", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: "Amazon Bullet4");
            this.AddToMap(TableNamesEnum.Products, "Bullet5", "Amazon Bullet5", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: "Amazon Bullet5");
            this.AddToMap(TableNamesEnum.Products, "Platinum1", "Amazon Platinum1", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: "Amazon Platinum1");
            this.AddToMap(TableNamesEnum.Products, "Platinum2", "Amazon Platinum2", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: "Amazon Platinum2");
            this.AddToMap(TableNamesEnum.Products, "Platinum3", "Amazon Platinum3", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: "Amazon Platinum3");
            this.AddToMap(TableNamesEnum.Products, "Platinum4", "Amazon Platinum4", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: "Amazon Platinum4");
            this.AddToMap(TableNamesEnum.Products, "Platinum5", "Amazon Platinum5", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: "Amazon Platinum5");
            this.AddToMap(TableNamesEnum.Products, "Keyword1", "Amazon Keyword1", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: "Amazon Keyword1");
            this.AddToMap(TableNamesEnum.Products, "Keyword2", "Amazon Keyword2", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: "Amazon Keyword2");
            this.AddToMap(TableNamesEnum.Products, "Keyword3", "Amazon Keyword3", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: "Amazon Keyword3");
            this.AddToMap(TableNamesEnum.Products, "Keyword4", "Amazon Keyword4", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: "Amazon Keyword4");
            this.AddToMap(TableNamesEnum.Products, "Keyword5", "Amazon Keyword5", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: "Amazon Keyword5");
            this.AddToMap(TableNamesEnum.Products, "GenericKeywords", "Amazon Generic Keywords", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: "Amazon Generic Keywords");

            // Tags uses the string overload; Vendor next uses the bool overload with the UTC flag
            // false.
            this.AddToMap(TableNamesEnum.Products, "Tags", "Tags");

            this.AddToMap(TableNamesEnum.Products, "Vendor", "Vendor", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false);

            // Naming isMemoField and isBoolean skips exportedColumnName, which stays null. The
            // entry is a non-exported boolean.
            this.AddToMap(TableNamesEnum.Products, "IncludeStockPhotoURL", "Include Stock Photo URL?", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, isMemoField: false, isBoolean: true);
            this.AddToMap(TableNamesEnum.Products, "UseStockPhotoURLAsGallery", "Use Stock Photo URL as Gallery?", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, isMemoField: false, isBoolean: true);
            this.AddToMap(TableNamesEnum.Products, "StockPhotoURL", "Stock Photo URL", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false);

            this.AddToMap(TableNamesEnum.Products, "IncludeeBayProductDetails", "Include eBay Product Details?", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, isMemoField: false, isBoolean: true);

            // added on 17-August-2016
            this.AddToMap(TableNamesEnum.Products, "Folder IDs", "Folder IDs", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);
            this.AddToMap(TableNamesEnum.Products, "Folder Names", "Folder Names", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: null, isMemoField: false, isBoolean: false);

            // added on 07-Mar-2018
            this.AddToMap(TableNamesEnum.Products, "Length", "Length", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N2", exportedColumnName: null);
            this.AddToMap(TableNamesEnum.Products, "Width", "Width", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N2", exportedColumnName: null);
            this.AddToMap(TableNamesEnum.Products, "Height", "Height", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, "N2", exportedColumnName: null);
        }

        /// <summary>
        /// Registers the product description table: a right-aligned ID and an exported description
        /// text column.
        /// </summary>
        private void BuildCacheForProductsDescriptionTable()
        {
            // The stringFormat argument is named explicitly as null, and exportedColumnName
            // defaults to null, so the ID is not exported.
            this.AddToMap(TableNamesEnum.ProductsDescription, "ProductID", "Product ID", isRightAligned: true, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null);
            this.AddToMap(TableNamesEnum.ProductsDescription, "Description", "Description", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: "Description");
        }

        /// <summary>
        /// Registers address columns. Every entry is left-aligned text with an export name, and the
        /// grid titles carry a "Buyer" prefix that the export names lack.
        /// </summary>
        private void BuildCacheForAddressesTable()
        {
            // The column CityName is exported as "City name" and CountryName as "Country". The
            // export string does not have to match the column name.
            this.AddToMap(TableNamesEnum.Addresses, "CityName", "Buyer City name", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: "City name");
            this.AddToMap(TableNamesEnum.Addresses, "CountryName", "Buyer Country name", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: "Country");
            this.AddToMap(TableNamesEnum.Addresses, "County", "Buyer County", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: "County");
            this.AddToMap(TableNamesEnum.Addresses, "Name", "Buyer's name", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: "Buyer's name");
            this.AddToMap(TableNamesEnum.Addresses, "Phone", "Buyer Phone", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: "Phone");
            this.AddToMap(TableNamesEnum.Addresses, "PostalCode", "Buyer Postal Code", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: "Postal Code");
            this.AddToMap(TableNamesEnum.Addresses, "StateOrProvince", "Buyer State Or Province", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: "State or Province");
            this.AddToMap(TableNamesEnum.Addresses, "Street", "Buyer Street", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: "Street");
            this.AddToMap(TableNamesEnum.Addresses, "Street1", "Buyer Street1", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: "Street 1");
            this.AddToMap(TableNamesEnum.Addresses, "Street2", "Buyer Street2", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: "Street 2");
        }

        /// <summary>
        /// Registers picture columns: twelve numbered location columns built in a loop, then two
        /// thumbnail columns.
        /// </summary>
        private void BuildCacheForPicturesTable()
        {
            // The bounds are inclusive, producing indexes 1 to 12, so 12 location entries.
            for (int index = 1; index <= 12; index++)
            {
                // For index 3, this registers column "PictureLoc3" with title "Picture Location 3"
                // and export name "Picture Loc3". The export has no space before the number, while
                // the title does.
                this.AddToMap(TableNamesEnum.Pictures, string.Format("PictureLoc{0}", index), string.Format("Picture Location {0}", index), isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false, stringFormat: null, exportedColumnName: "Picture Loc" + index);
            }

            // The thumbnails use the bool overload with every flag false and no export name.
            this.AddToMap(TableNamesEnum.Pictures, "Thumbnail", "Thumbnail", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false);
            this.AddToMap(TableNamesEnum.Pictures, "Thumbnail_From_LocalPath", "Thumbnail (LocalPath)", isRightAligned: false, isEditableInGrid: false, isUTCDateTime: false);
        }

        /// <summary>
        /// The main registration path; every table method ends up here, directly or through the
        /// string overload. It builds a ColumnProperyDO from all ten values and stores it under the
        /// lowercased table and column key.
        /// </summary>
        private void AddToMap(TableNamesEnum tableName, string columnName, string columnTitle, bool isRightAligned, bool isEditableInGrid = false, bool isUTCDateTime = false, string stringFormat = null, string exportedColumnName = null, bool isMemoField = false, bool isBoolean = false)
        {
            // Passes the arguments in the same order they were received, including the table enum
            // and the column name the key is built from.
            ColumnProperyDO columnPropertyDO = new ColumnProperyDO(tableName, columnName, columnTitle, isRightAligned, isEditableInGrid, isUTCDateTime, stringFormat, exportedColumnName, isMemoField, isBoolean);
            // The key must match GetColumnProperty's construction exactly, or the entry becomes
            // unreachable. TryAdd leaves an existing entry in place and returns false, so if one
            // table registered the same column twice, the first settings would win. The
            // concatenation is never null, so the key never causes TryAdd to throw.
            this.mapOfTableAndColumnNameToColumnProperty.TryAdd((tableName.ToString() + "_" + columnName).ToLowerInvariant(), columnPropertyDO);
        }

        /// <summary>
        /// Shortcut for entries that need only a title and, optionally, an export name. It is
        /// chosen when the fourth argument is a string, or when there are only three arguments,
        /// since the other overload requires isRightAligned.
        /// </summary>
        private void AddToMap(TableNamesEnum tableName, string columnName, string columnTitle, string exportedColumnName = null)
        {
            // Forwards with left alignment and every flag false, so the only non-default value it
            // can set is exportedColumnName.
            this.AddToMap(tableName, columnName, columnTitle, false, false, false, null, exportedColumnName, false, false);
        }
    }
}
