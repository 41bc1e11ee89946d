/*
 * Builds two ordered catalogues of selectable columns, one for a listing grid and one for a
 * product export, each entry a ViewColumnDO tagged with the table it belongs to. Each method
 * fetches a DataTable for several tables through GetEmptyDataTable, using a filter on an ID of -1,
 * and reads only its Columns. Every schema column becomes an entry, and some are flagged hidden or
 * not editable by matching their lower-cased names against local lists. Fixed synthetic columns
 * follow, then one entry per product custom field from GetAllCustomFieldsOfType. A single running
 * displayIndex per method makes block order the DisplayIndex order, so inserting or moving a block
 * shifts the index of every later entry.
 */
using DataObject;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Web;

namespace DatabaseManager
{
    public abstract partial class BaseSQLServerDatabaseManagerType : IDatabaseManager
    {
        /// <summary>
        /// Entries are appended in this order: Listing schema columns, five synthetic listing
        /// columns, Products schema columns, three dimension columns, two thumbnail columns, 24
        /// PictureLoc columns, ListingRules schema columns, then product custom fields. For
        /// example, with 150 Listing columns, 60 Products columns, 8 rule columns and 4 custom
        /// fields, the list holds 150+5+60+3+2+24+8+4 = 256 entries with DisplayIndex 0 to 255.
        /// </summary>
        public List<ViewColumnDO> GetListOfAvailableColumnsForListingView()
        {
            // List order and DisplayIndex order agree, because every entry is added right after it
            // takes the next index.
            List<ViewColumnDO> retVal = new();
            // Post-incremented once per entry, so the first entry gets 0. It is never reset
            // between tables, so indexes stay unique across the whole list.
            int displayIndex = 0;
            // The filter only shapes the query that GetEmptyDataTable runs. The method reads the
            // column set of the result and never its rows.
            string strListingFilter = "ListingID = -1";
            // The order of columns in this table's schema sets the display order of the first
            // block.
            DataTable emptyListingTable = GetEmptyDataTable(Common.TableNamesEnum.Listing, strListingFilter);
            string listingPrefix = GetTablePrefix(Common.TableNamesEnum.Listing);

            // Names are lower-cased here because the lookup below compares against the lower-cased
            // column name, which makes matching case-insensitive. A new entry added without
            // ToLower would never match a name that contains capitals.
            List<string> columnsToHide = new() {
                 "ApplicationData".ToLower()
                , "ApplyShippingDiscount".ToLower()
                , "AutoList".ToLower()
                , "AutoListedID".ToLower()
                , "AutoPay".ToLower()
                , "AvailableForPickupDropOff".ToLower()
                , "BaseListingID".ToLower()
                , "BindingAuction".ToLower()
                , "BTListingID".ToLower()
                , "BuyerResponsibleForShipping".ToLower()
                , "CategoryBasedAttributesPrefill".ToLower()
                , "CategoryMappingAllowed".ToLower()
                , "CeilingPrice".ToLower()
                , "CFNamesAndValues".ToLower()
                , "CheckoutEnabled".ToLower()
                , "ConvertedCurrentPrice".ToLower()
                , "CrossBorderTrade".ToLower()
                , "DateAutoListTurnedOn".ToLower()
                , "DigitalDelivery".ToLower()
                , "DisableBuyerRequirements".ToLower()
                , "DispatchTimeMax".ToLower()
                , "eBayNotes".ToLower()
                , "EligibleForPickupDropOff".ToLower()
                , "EligibleForPickupInStore".ToLower()
                , "EligibleForPickupInStore".ToLower()
                , "EmailDeliveryAvailable".ToLower()
                , "ExcludeShipToLocations".ToLower()
                , "FeeXML".ToLower()
                , "FloorPrice".ToLower()
                , "FolderID".ToLower()
                , "FreeAddedCategory_CategoryID".ToLower()
                , "GalleryDuration".ToLower()
                , "GalleryURL".ToLower()
                , "GetItFast".ToLower()
                , "GiftIcon".ToLower()
                , "GiftServices".ToLower()
                , "IntegratedMerchantCreditCardEnabled".ToLower()
                , "IsFlagged".ToLower()
                , "ItemPolicyViolation_PolicyID".ToLower()
                , "LeadCount".ToLower()
                , "ItemPolicyViolation_PolicyText".ToLower()
                , "ListingCheckoutRedirectPreference_ProStoresStoreName".ToLower()
                , "ListingCheckoutRedirectPreference_SellerThirdPartyUsername".ToLower()
                , "ListingDesigner_LayoutID".ToLower()
                , "ListingDesigner_OptimalPictureSize".ToLower()
                , "ListingDesigner_ThemeID".ToLower()
                , "ListingEnhancement".ToLower()
                , "ListingSubtype2".ToLower()
                , "ListingTemplateID".ToLower()
                , "Location".ToLower()
                , "MadeForOutletComparisonPrice".ToLower()
                , "MaxBid".ToLower()
                , "MaximumQuantity".ToLower()
                , "MinimumAdvertisedPrice".ToLower()
                , "MinimumAdvertisedPriceExposure".ToLower()
                , "MinimumToBid".ToLower()
                , "OutOfStock".ToLower()
                , "PaymentMethods".ToLower()
                , "PaymentProfileID".ToLower()
                , "PayPalEmailAddress".ToLower()
                , "PayPerLeadEnabled".ToLower()
                , "PostalCode".ToLower()
                , "PricingTreatment".ToLower()
                , "ProductID".ToLower()
                , "Quantity".ToLower()
                , "RelistFromeBayItemID".ToLower()
                , "ReturnProfileID".ToLower()
                , "SelectedValuesForEachVariationName".ToLower()
                , "SentToFacebook".ToLower()
                , "ShippingIncludedInTax".ToLower()
                , "ShippingProfileID".ToLower()
                , "ShipToLocations".ToLower()
                , "ShopifyID".ToLower()
                , "SoldOffeBay".ToLower()
                , "SoldOneBay".ToLower()
                , "Storefront_StoreURL".ToLower()
                , "ThirdPartyCheckoutIntegration".ToLower()
                , "UUID".ToLower()
                , "VATDetails_BusinessSeller".ToLower()
                , "VATDetails_RestrictedToBusiness".ToLower()
                , "VATDetails_VATID".ToLower()
                , "VATDetails_VATSite".ToLower()
                , "ViewItemURL".ToLower()
            };


            // A column that appears in both lists ends up hidden only, because the check below is
            // an else-if. For example, applicationdata is in both lists, so only IsHidden is set
            // for it.
            List<string> readOnlyColumns = new() {
                "AdminEnded".ToLower()
                , "Adult".ToLower()
                , "ApplicationData".ToLower()
                , "ApplyShippingDiscount".ToLower()
                , "AutoListedID".ToLower()
                , "AutoPay".ToLower()
                , "BestOfferCount".ToLower()
                , "BestOfferStatus".ToLower()
                , "BidCount".ToLower()
                , "BTListingID".ToLower()
                , "BuyerResponsibleForShipping".ToLower()
                , "CategoryBasedAttributesPrefill".ToLower()
                , "CategoryMappingAllowed".ToLower()
                , "CFNamesAndValues".ToLower()
                , "CharityID".ToLower()
                , "ConditionDisplayName".ToLower()
                , "ConvertedCurrentPrice".ToLower()
                , "Country".ToLower()
                , "CurrentPrice".ToLower()
                , "DateAutoListTurnedOn".ToLower()
                , "DateCreated".ToLower()
                , "DateLastModifiedByWL".ToLower()
                , "DateLastRefreshed".ToLower()
                , "DisableBuyerRequirements".ToLower()
                , "DispatchTimeMax".ToLower()
                , "eBayItemID".ToLower()
                , "eBayNotes".ToLower()
                , "EndTime".ToLower()
                , "ExcludeShipToLocations".ToLower()
                , "FeeXML".ToLower()
                , "FolderID".ToLower()
                , "FreeAddedCategory_CategoryID".ToLower()
                , "GalleryDuration".ToLower()
                , "GalleryType".ToLower()
                , "GalleryURL".ToLower()
                , "GetItFast".ToLower()
                , "GiftIcon".ToLower()
                , "HasPublicMessages".ToLower()
                , "HasReservePrice".ToLower()
                , "HasUnansweredQuestions".ToLower()
                , "HideFromSearch".ToLower()
                , "HitCount".ToLower()
                , "IntegratedMerchantCreditCardEnabled".ToLower()
                , "IsFlagged".ToLower()
                , "ItemPolicyViolation_PolicyID".ToLower()
                , "ItemPolicyViolation_PolicyText".ToLower()
                , "LeadCount".ToLower()
                , "ListingCheckoutRedirectPreference_ProStoresStoreName".ToLower()
                , "ListingCheckoutRedirectPreference_SellerThirdPartyUsername".ToLower()
                , "ListingDesigner_LayoutID".ToLower()
                , "ListingDesigner_OptimalPictureSize".ToLower()
                , "ListingEnhancement".ToLower()
                , "ListingID".ToLower()
                , "ListingStatus".ToLower()
                , "ListingSubtype2".ToLower()
                , "ListingTemplateID".ToLower()
                , "Location".ToLower()
                , "MadeForOutletComparisonPrice".ToLower()
                , "MaxBid".ToLower()
                , "MinimumAdvertisedPrice".ToLower()
                , "MinimumAdvertisedPriceExposure".ToLower()
                , "MinimumToBid".ToLower()
                , "OriginalPrice".ToLower()
                , "OriginalRetailPrice".ToLower()
                , "OutOfStock".ToLower()
                , "PaymentMethods".ToLower()
                , "PaypalEmailAddress".ToLower()
                , "PayPerLeadEnabled".ToLower()
                , "PhotoDisplay".ToLower()
                , "PictureDetails_GalleryErrorInfo".ToLower()
                , "PictureDetails_GalleryStatus".ToLower()
                , "PictureSource".ToLower()
                , "PictureVariationSpecificName".ToLower()
                , "PostalCode".ToLower()
                , "PricingTreatment".ToLower()
                , "PrimaryCategoryID".ToLower()
                , "ProductID".ToLower()
                , "Quantity".ToLower()
                , "QuantitySold".ToLower()
                , "ReasonHideFromSearch".ToLower()
                , "RelistedItemID".ToLower()
                , "RelistFromeBayItemID".ToLower()
                , "ReserveMet".ToLower()
                , "SalesTaxPercent".ToLower()
                , "SalesTaxState".ToLower()
                , "SecondaryCategory_CategoryID".ToLower()
                , "SecondChanceEligible".ToLower()
                , "SecondChanceOriginalItemID".ToLower()
                , "SelectedValuesForEachVariationName".ToLower()
                , "SentToFacebook".ToLower()
                , "SentToTwitter".ToLower()
                , "ShippingIncludedInTax".ToLower()
                , "ShipToLocations".ToLower()
                , "SoldOffeBay".ToLower()
                , "SoldOneBay".ToLower()
                , "StartTime".ToLower()
                , "Storefront_StoreURL".ToLower()
                , "ThirdPartyCheckoutIntegration".ToLower()
                , "TotaleBayFees".ToLower()
                , "TotalQuestionCount".ToLower()
                , "VATDetails_BusinessSeller".ToLower()
                , "VATDetails_RestrictedToBusiness".ToLower()
                , "VATDetails_VATID".ToLower()
                , "VATDetails_VATSite".ToLower()
                , "ViewItemURL".ToLower()
                , "WaitingToUpload".ToLower()
                , "WatchCount".ToLower()
                , "WLScheduleProcessedOn".ToLower()
                , "WLSchedulingError".ToLower()
            };

            // Each DataColumn of the Listing schema yields exactly one entry, in schema order.
            foreach (DataColumn dc in emptyListingTable.Columns)
            {
                // DisplayIndex takes the current counter value and then increments it. Entry n of
                // this loop therefore gets index n.
                ViewColumnDO vcDO = new()
                {
                    TableName = Common.TableNamesEnum.Listing,
                    ColumnName = dc.ColumnName,
                    DisplayIndex = displayIndex++
                };

                retVal.Add(vcDO);
                string lower_ColumnName = dc.ColumnName.ToLower();

                // Hidden wins over read-only. A column in neither list keeps the default IsHidden
                // and IsEditableInGrid of ViewColumnDO.
                if (columnsToHide.Contains(lower_ColumnName.ToLower()))
                    vcDO.IsHidden = true;
                else if (readOnlyColumns.Contains(lower_ColumnName.ToLower()))
                    vcDO.IsEditableInGrid = false;
            };

            //InternationalSiteVisibilityNA
            ViewColumnDO vcNAInternationSiteVisibility = new()
            {
                TableName = Common.TableNamesEnum.Listing,
                ColumnName = "InternationalSiteVisibilityNA",
                ColumnTitle = "International Site Visibility - North America",
                DisplayIndex = displayIndex++
            };
            // These visibility entries do not come from the schema and are never checked against
            // the hide or read-only lists. Unlike the schema entries, they carry an explicit
            // ColumnTitle.
            retVal.Add(vcNAInternationSiteVisibility);

            //InternationalSiteVisibilityUK
            ViewColumnDO vcUKInternationSiteVisibility = new()
            {
                TableName = Common.TableNamesEnum.Listing,
                ColumnName = "InternationalSiteVisibilityUK",
                ColumnTitle = "International Site Visibility - UK",
                DisplayIndex = displayIndex++
            };

            // This entry takes the next index after the North America entry.
            retVal.Add(vcUKInternationSiteVisibility);

            //InternationalSiteVisibilityAU
            ViewColumnDO vcAUInternationSiteVisibility = new()
            {
                TableName = Common.TableNamesEnum.Listing,
                ColumnName = "InternationalSiteVisibilityAU",
                ColumnTitle = "International Site Visibility - AU",
                DisplayIndex = displayIndex++
            };

            // This is the last of the three visibility entries, one index after the UK entry.
            retVal.Add(vcAUInternationSiteVisibility);


            //"Folder IDs"
            ViewColumnDO vcFolderIDs = new()
            {
                TableName = Common.TableNamesEnum.Listing,
                ColumnName = "Folder IDs",
                DisplayIndex = displayIndex++,
                IsEditableInGrid = false
            };

            // Folder IDs is a synthetic Listing column whose name contains a space. It is
            // explicitly not editable in the grid.
            retVal.Add(vcFolderIDs);

            //"Folder Names"
            ViewColumnDO vcFolderNames = new()
            {
                TableName = Common.TableNamesEnum.Listing,
                ColumnName = "Folder Names",
                DisplayIndex = displayIndex++,
                IsEditableInGrid = false
            };

            // Folder Names is likewise marked not editable. It closes the Listing part of the
            // list.
            retVal.Add(vcFolderNames);

            //Product
            strListingFilter = "ProductID = -1";
            // Same schema-only read as for Listing, keyed on ProductID.
            DataTable emptyProductTable = GetEmptyDataTable(Common.TableNamesEnum.Products, strListingFilter);
            string productPrefix = GetTablePrefix(Common.TableNamesEnum.Products);

            // Assigning a new list replaces the Listing hide names entirely. The Listing loop has
            // already finished using them, so the blocks cannot interfere.
            columnsToHide = new() {
                "AmznDescription".ToLower()
                , "CFNamesAndValues".ToLower()
                , "CISNameValueGroupID".ToLower()
                , "ConsignorID".ToLower()
                , "ConsignorPolicyID".ToLower()
                , "eBayProductDetailsURL".ToLower()
                , "FolderID".ToLower()
                , "InventoryCountsUpdatedOn".ToLower()
                , "InventoryID".ToLower()
                , "IsObsolete".ToLower()
                , "MergedIntoProductID".ToLower()
                , "MetricPackageHeight".ToLower()
                , "MetricPackageLength".ToLower()
                , "MetricPackageWidth".ToLower()
                , "MetricWeightMajor".ToLower()
                , "MetricWeightMinor".ToLower()
                , "NumListings".ToLower()
                , "OpeningQty".ToLower()
                , "PackageHeight".ToLower()
                , "PackageLength".ToLower()
                , "PackageWidth".ToLower()
                , "ProductID".ToLower()
                , "RevisedFromProductID".ToLower()
                , "RevisedIntoProductID".ToLower()
                , "StockPhotoURL".ToLower()
                , "Title".ToLower()
                , "TotalQtyActive".ToLower()
                , "TotalQtyAvailableToList".ToLower()
                , "TotalQtyInStock".ToLower()
                , "TotalQtyInwards".ToLower()
                , "TotalQtyScheduled".ToLower()
                , "TotalQtyShippedReturned".ToLower()
                , "TotalQtySold".ToLower()
                , "TotalQtySoldAndShipped".ToLower()
                , "TotalQtyToShip".ToLower()
                , "TrackInventory".ToLower()
            };

            // The read-only list is reused. Clear followed by one Add leaves inventoryid as its
            // only name, so no Listing read-only rule carries over to Products.
            readOnlyColumns.Clear();
            readOnlyColumns.Add("InventoryID".ToLower());

            // Each Products schema column becomes an entry tagged Products, continuing the index
            // from where the Listing block stopped.
            foreach (DataColumn dc in emptyProductTable.Columns)
            {
                ViewColumnDO vcDO = new()
                {
                    TableName = Common.TableNamesEnum.Products,
                    ColumnName = dc.ColumnName,
                    DisplayIndex = displayIndex++
                };

                retVal.Add(vcDO);
                string lower_ColumnName = dc.ColumnName.ToLower();

                // The same precedence applies here: a hide match skips the read-only check.
                if (columnsToHide.Contains(lower_ColumnName.ToLower()))
                    vcDO.IsHidden = true;
                else if (readOnlyColumns.Contains(lower_ColumnName.ToLower()))
                    vcDO.IsEditableInGrid = false;
            };

            //Height
            ViewColumnDO vcHeight = new()
            {
                TableName = Common.TableNamesEnum.Products,
                ColumnName = "Height",
                DisplayIndex = displayIndex++
            };

            // Height, Width and Length are added as Products entries that are not in the schema.
            // They get no hide or read-only flags.
            retVal.Add(vcHeight);

            //Width
            ViewColumnDO vcWidth = new()
            {
                TableName = Common.TableNamesEnum.Products,
                ColumnName = "Width",
                DisplayIndex = displayIndex++
            };

            // Width takes the index right after Height.
            retVal.Add(vcWidth);

            //Length
            ViewColumnDO vcLength = new()
            {
                TableName = Common.TableNamesEnum.Products,
                ColumnName = "Length",
                DisplayIndex = displayIndex++
            };

            // Length takes the index right after Width and closes the dimension group.
            retVal.Add(vcLength);

            //Thumbnail
            ViewColumnDO vcThumbnail = new()
            {
                TableName = Common.TableNamesEnum.Pictures,
                ColumnName = "Thumbnail",
                DisplayIndex = displayIndex++
            };

            // The thumbnail columns are tagged Pictures, not Products, even though they sit
            // in the product part of the list.
            retVal.Add(vcThumbnail);

            //Thumbnail_From_LocalPath
            ViewColumnDO vcThumbnailFromLocalPath = new()
            {
                TableName = Common.TableNamesEnum.Pictures,
                ColumnName = "Thumbnail_From_LocalPath",
                DisplayIndex = displayIndex++
            };

            // This second thumbnail entry also belongs to Pictures and immediately precedes the
            // numbered picture locations.
            retVal.Add(vcThumbnailFromLocalPath);


            // The variable is reused for every numbered picture entry and is overwritten on each
            // pass.
            ViewColumnDO vcDO2;
            // The loop produces exactly 24 entries. The names count from 1 because incr + 1 is
            // used, giving PictureLoc1 through PictureLoc24 with no space before the number.
            for (int incr = 0; incr < 24; incr++)
            {
                vcDO2 = new()
                {
                    TableName = Common.TableNamesEnum.Pictures,
                    ColumnName = "PictureLoc" + (incr + 1).ToString(),
                    DisplayIndex = displayIndex++
                };
                // The indexes of these 24 entries are consecutive and follow
                // Thumbnail_From_LocalPath.
                retVal.Add(vcDO2);
            }




            //Template
            strListingFilter = "ListingID = -1";
            // Only the column set of the rules table is used.
            DataTable emptyListingTemplateTable = GetEmptyDataTable(Common.TableNamesEnum.ListingRules, strListingFilter);
            string listingTemplatePrefix = GetTablePrefix(Common.TableNamesEnum.ListingTemplates);

            // In the rules block only two names are hidden.
            columnsToHide = new() {
                 "eBayItemID".ToLower()
                , "ListingID".ToLower()
            };

            // The read-only names are swapped to the two execution columns, and the product name
            // is removed first by Clear.
            readOnlyColumns.Clear();
            readOnlyColumns.Add("ExecutionStatus".ToLower());
            readOnlyColumns.Add("ExecutionTime".ToLower());

            // Rule columns are tagged ListingRules, the table whose schema was read, with indexes
            // continuing after PictureLoc24.
            foreach (DataColumn dc in emptyListingTemplateTable.Columns)
            {
                ViewColumnDO vcDO = new()
                {
                    TableName = Common.TableNamesEnum.ListingRules,
                    ColumnName = dc.ColumnName,
                    DisplayIndex = displayIndex++
                };

                retVal.Add(vcDO);
                string lower_ColumnName = dc.ColumnName.ToLower();

                // Hidden takes precedence over read-only here as well.
                if (columnsToHide.Contains(lower_ColumnName.ToLower()))
                    vcDO.IsHidden = true;
                else if (readOnlyColumns.Contains(lower_ColumnName.ToLower()))
                    vcDO.IsEditableInGrid = false;
            };

            //Custom Fields
            foreach (DataRow dr in GetAllCustomFieldsOfType(Common.CustomFieldTypeEnum.Product).Rows)
            {
                // One entry per custom-field row. CFName is read with as string, so a value that
                // is not a string, such as DBNull, yields a null ColumnName. These entries also
                // set IsCustomField to true.
                ViewColumnDO vcDO = new()
                {
                    TableName = Common.TableNamesEnum.CustomFields,
                    ColumnName = dr["CFName"] as string,
                    DisplayIndex = displayIndex++,
                    IsCustomField = true
                };
                retVal.Add(vcDO);
            }

            // The last DisplayIndex equals the entry count minus one.
            return retVal;
        }
        /// <summary>
        /// Builds the export catalogue in this order: Products columns, AdTemplates columns, one
        /// description-template title, ProductsDescription columns, Consignors columns,
        /// ConsignorPolicies columns, two folder columns, 72 picture columns, then custom fields.
        /// Schema entries are only ever hidden, never marked read-only. Its index starts again at
        /// 0, independent of the listing-view method.
        /// </summary>
        public List<ViewColumnDO> GetListOfAvailableColumnsForExportOfProducts()
        {
            // The list is freshly built on every call.
            List<ViewColumnDO> retVal = new();
            // This counter is shared by every block in this method, exactly as in the listing-view
            // method.
            int displayIndex = 0;

            //Product
            string strListingFilter = "ProductID = -1";
            // The same Products schema read as in the listing view, but with a different hide
            // list.
            DataTable emptyProductTable = GetEmptyDataTable(Common.TableNamesEnum.Products, strListingFilter);

            // This list differs from the listing view's product list. For example, Title,
            // TrackInventory and the Package dimensions are not in it, so they are offered visibly
            // for export.
            List<string> columnsToHide = new() {
                 "CFNamesAndValues".ToLower()
                , "ConsignorID".ToLower()
                , "ConsignorPolicyID".ToLower()
                , "FolderID".ToLower()
                , "MergedIntoProductID".ToLower()
                , "RevisedFromProductID".ToLower()
                , "RevisedIntoProductID".ToLower()
                , "TotalQtyInwards".ToLower()
                , "TotalQtySold".ToLower()
                , "TotalQtySoldAndShipped".ToLower()
                , "TotalQtyShippedReturned".ToLower()
                , "TotalQtyInStock".ToLower()
                , "TotalQtyScheduled".ToLower()
                , "TotalQtyActive".ToLower()
                , "TotalQtyToShip".ToLower()
                , "TotalQtyAvailableToList".ToLower()
                , "NumListings".ToLower()
                , "InventoryCountsUpdatedOn".ToLower()
                , "CISNameValueGroupID".ToLower()
                , "eBayProductReferenceID".ToLower()
                , "eBayProductID".ToLower()
                , "eBayProductDetailsURL".ToLower()
                , "OpeningQty".ToLower()
            };

            // Products columns get indexes starting at 0, in schema order.
            foreach (DataColumn dc in emptyProductTable.Columns)
            {
                ViewColumnDO vcDO = new()
                {
                    TableName = Common.TableNamesEnum.Products,
                    ColumnName = dc.ColumnName,
                    DisplayIndex = displayIndex++
                };

                retVal.Add(vcDO);
                string lower_ColumnName = dc.ColumnName.ToLower();

                // There is no read-only branch here; a column is either hidden or left at its
                // defaults.
                if (columnsToHide.Contains(lower_ColumnName.ToLower()))
                    vcDO.IsHidden = true;
            };


            //Template
            strListingFilter = "TemplateID = -1";
            // AdTemplates schema, keyed on TemplateID.
            DataTable emptyListingTemplateTable = GetEmptyDataTable(Common.TableNamesEnum.AdTemplates, strListingFilter);

            // A separate list variable is used for each table, so earlier hide names are never
            // matched against later tables.
            List<string> columnsToHide2 = new() {
                  "TemplateID".ToLower()
                , "BTTemplateID".ToLower()
                 ,"Title".ToLower()
            };

            // AdTemplates columns continue the index after the last Products column.
            foreach (DataColumn dc in emptyListingTemplateTable.Columns)
            {
                ViewColumnDO vcDO = new()
                {
                    TableName = Common.TableNamesEnum.AdTemplates,
                    ColumnName = dc.ColumnName,
                    DisplayIndex = displayIndex++
                };

                retVal.Add(vcDO);
                string lower_ColumnName = dc.ColumnName.ToLower();

                // Only TemplateID, BTTemplateID and Title are hidden among the AdTemplates
                // columns.
                if (columnsToHide2.Contains(lower_ColumnName.ToLower()))
                    vcDO.IsHidden = true;
            };


            //Description Template
            ViewColumnDO vcTest11 = new()
            {
                TableName = Common.TableNamesEnum.ListingTemplates,
                ColumnName = "Description Template Title",
                DisplayIndex = displayIndex++,
            };

            // This single synthetic entry is tagged ListingTemplates and sits between the
            // AdTemplates block and the ProductsDescription block.
            retVal.Add(vcTest11);

            //DescriptionTemplate
            strListingFilter = "ProductID = -1";
            // ProductsDescription schema, again keyed on ProductID.
            DataTable emptyDescriptionTemplateTable = GetEmptyDataTable(Common.TableNamesEnum.ProductsDescription, strListingFilter);

            // Only ProductID is hidden, so every other description column is offered.
            List<string> columnsToHide3 = new() {
                 "ProductID".ToLower()
            };

            // Each ProductsDescription column is tagged with that table and follows the
            // description-template title entry.
            foreach (DataColumn dc in emptyDescriptionTemplateTable.Columns)
            {
                ViewColumnDO vcDO = new()
                {
                    TableName = Common.TableNamesEnum.ProductsDescription,
                    ColumnName = dc.ColumnName,
                    DisplayIndex = displayIndex++
                };

                retVal.Add(vcDO);
                string lower_ColumnName = dc.ColumnName.ToLower();

                // The one-name list means only a column named productid, in any case, is hidden.
                if (columnsToHide3.Contains(lower_ColumnName.ToLower()))
                    vcDO.IsHidden = true;
            };


            //Consignors
            strListingFilter = "ConsignorID = -1";
            // Consignors schema, keyed on ConsignorID.
            DataTable emptyConsignorsTable = GetEmptyDataTable(Common.TableNamesEnum.Consignors, strListingFilter);

            // This list hides the ID, the address, phone, email and web fields, BTConsignorID,
            // Notes and CFNamesAndValues. All other consignor columns stay visible.
            List<string> columnsToHide4 = new() {
                 "ConsignorID".ToLower(), "AddressLine1".ToLower(), "AddressLine2".ToLower(), "AddressLine3".ToLower(), "City".ToLower(), "State".ToLower(), "ZipCode".ToLower(), "Country".ToLower(), "Tel01".ToLower(), "Tel02".ToLower(), "Email01".ToLower(), "Email02".ToLower(), "WebPage".ToLower(), "BTConsignorID".ToLower(), "Notes".ToLower(), "CFNamesAndValues".ToLower()
            };

            // Consignor entries continue the running index after the description columns.
            foreach (DataColumn dc in emptyConsignorsTable.Columns)
            {
                ViewColumnDO vcDO = new()
                {
                    TableName = Common.TableNamesEnum.Consignors,
                    ColumnName = dc.ColumnName,
                    DisplayIndex = displayIndex++
                };

                retVal.Add(vcDO);
                string lower_ColumnName = dc.ColumnName.ToLower();

                // A match sets only IsHidden; the entry still keeps its index and its place in the
                // list.
                if (columnsToHide4.Contains(lower_ColumnName.ToLower()))
                    vcDO.IsHidden = true;
            };


            //ConsignorPolicy
            strListingFilter = "ConsignorPolicyID = -1";
            // ConsignorPolicies schema, keyed on ConsignorPolicyID.
            DataTable emptyConsignorPoliciesTable = GetEmptyDataTable(Common.TableNamesEnum.ConsignorPolicies, strListingFilter);

            // The policy's ID and its two date columns are hidden.
            List<string> columnsToHide5 = new() {
                "ConsignorPolicyID".ToLower(), "DateCreated".ToLower(), "DateLastUpdated".ToLower()
            };

            // Policy columns follow the consignor columns in index order.
            foreach (DataColumn dc in emptyConsignorPoliciesTable.Columns)
            {
                ViewColumnDO vcDO = new()
                {
                    TableName = Common.TableNamesEnum.ConsignorPolicies,
                    ColumnName = dc.ColumnName,
                    DisplayIndex = displayIndex++
                };

                retVal.Add(vcDO);
                string lower_ColumnName = dc.ColumnName.ToLower();

                // Hiding is decided per column by lower-cased name, as in every other block.
                if (columnsToHide5.Contains(lower_ColumnName.ToLower()))
                    vcDO.IsHidden = true;
            };


            //Folder
            //"Folder IDs"
            ViewColumnDO vcFolderIDs = new()
            {
                TableName = Common.TableNamesEnum.Folders,
                ColumnName = "Folder IDs",
                DisplayIndex = displayIndex++,
                IsEditableInGrid = false
            };

            // Here the folder columns are tagged Folders, whereas the listing view tags them
            // Listing. They are still marked not editable.
            retVal.Add(vcFolderIDs);

            //"Folder Names"
            ViewColumnDO vcFolderNames = new()
            {
                TableName = Common.TableNamesEnum.Folders,
                ColumnName = "Folder Names",
                DisplayIndex = displayIndex++,
                IsEditableInGrid = false
            };

            // Folder Names takes the index after Folder IDs.
            retVal.Add(vcFolderNames);

            //Picture loc
            ViewColumnDO vcDO2;
            // Three separate 24-pass loops make 72 entries grouped by kind rather than
            // interleaved. If Picture Loc1 gets index N, then Picture URL1 gets N+24 and Picture
            // Name1 gets N+48.
            for (int incr = 0; incr < 24; incr++)
            {
                vcDO2 = new()
                {
                    TableName = Common.TableNamesEnum.ProductPictures,
                    ColumnName = "Picture Loc" + (incr + 1).ToString(),
                    DisplayIndex = displayIndex++
                };
                // These names have a space, as in Picture Loc1, unlike the listing view's
                // PictureLoc1.
                retVal.Add(vcDO2);
            }
            //Picture url
            for (int incr = 0; incr < 24; incr++)
            {
                // The URL group starts right after Picture Loc24.
                vcDO2 = new()
                {
                    TableName = Common.TableNamesEnum.ProductPictures,
                    ColumnName = "Picture URL" + (incr + 1).ToString(),
                    DisplayIndex = displayIndex++
                };
                // Picture URL1 through Picture URL24 take consecutive indexes.
                retVal.Add(vcDO2);
            }
            //Picture name
            for (int incr = 0; incr < 24; incr++)
            {
                // The name group starts right after Picture URL24.
                vcDO2 = new()
                {
                    TableName = Common.TableNamesEnum.ProductPictures,
                    ColumnName = "Picture Name" + (incr + 1).ToString(),
                    DisplayIndex = displayIndex++
                };
                // Picture Name24 is the last fixed entry before the custom fields.
                retVal.Add(vcDO2);
            }


            //Custom Fields
            DataTable dtCF = GetAllCustomFieldsOfType(Common.CustomFieldTypeEnum.Product);

            // A null or empty custom-field table adds nothing, and the list ends with the picture
            // columns.
            if (dtCF != null && dtCF.Rows.Count > 0)
            {
                foreach (DataRow dr in dtCF.Rows)
                {
                    // These entries leave IsCustomField at its default and are tagged only with
                    // the CustomFields table name. A CFName that is not a string yields a null
                    // ColumnName.
                    ViewColumnDO vcDO = new()
                    {
                        TableName = Common.TableNamesEnum.CustomFields,
                        ColumnName = dr["CFName"] as string,
                        DisplayIndex = displayIndex++
                    };
                    retVal.Add(vcDO);
                }
            }


            // The entry count equals the sum of the five schema column counts, plus 75 fixed
            // entries, plus the custom-field rows.
            return retVal;
        }
    }
}
