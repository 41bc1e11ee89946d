/*
 * Builds the ordered catalogue of columns offered for exporting listing templates, as a list of
 * ViewColumnDO entries. Seven sections read a table through GetEmptyDataTable and turn each of its
 * DataColumns into an entry tagged with that table. Names found in a per-section lowercase list
 * are marked hidden instead of being left out. Fixed entries follow for folders, pictures,
 * categories, profiles, variations and shipping cost overrides, plus one entry per product custom
 * field from GetAllCustomFieldsOfType. A single running displayIndex counter runs through every
 * section, so the order of the blocks in the method is the order of DisplayIndex values in the
 * result.
 */
using Common;
using DataObject;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace DatabaseManager
{
    /// <summary>
    /// Main type implementing IDatabaseManager with base code for SQL Server databases
    /// </summary>
    public abstract partial class BaseSQLServerDatabaseManagerType : IDatabaseManager
    {

        /// <summary>
        /// Builds a new list on each call; no state is kept between calls. Every entry is created
        /// with displayIndex++, so indices run 0, 1, 2 and so on with no gaps, in the order entries
        /// are added. Inserting, removing or moving any block renumbers every entry after it. The
        /// result always has 116 fixed entries, plus one per column of the seven tables read and
        /// one per product custom field row.
        /// </summary>
        public List<ViewColumnDO> GetListOfAvailableColumnsForExportOfListingTemplates()
        {
            // Accumulates entries from every section in order; it is the only value returned.
            List<ViewColumnDO> viewColumnDOList = new List<ViewColumnDO>();

            // Post-incremented once per entry, so the first entry gets 0 and, at the return, the
            // counter equals the list's Count.
            int displayIndex = 0;

            // Names of Listing columns to flag as hidden. ConvertAll lowercases each name once so
            // the later Contains check, which compares strings exactly, matches whatever casing
            // the table reports. For example, a column reported as "GALLERYURL" or "galleryurl"
            // matches "GalleryURL".
            var columnsToHide = new List<string>
            {
                "FreeAddedCategory_CategoryID",
                "ConvertedCurrentPrice",
                "IntegratedMerchantCreditCardEnabled",
                "ThirdPartyCheckoutIntegration",
                "ShipToLocations",
                "ExcludeShipToLocations",
                "ApplicationData",
                "ItemPolicyViolation_PolicyID",
                "ItemPolicyViolation_PolicyText",
                "ListingCheckoutRedirectPreference_ProStoresStoreName",
                "ListingCheckoutRedirectPreference_SellerThirdPartyUsername",
                "ListingEnhancement",
                "ListingSubtype2",
                "GalleryURL",
                "PictureDetails_GalleryErrorInfo",
                "PictureDetails_GalleryStatus",
                "ViewItemURL",
                "FeeXML",
                "IsFlagged",
                "CFNamesAndValues",
                "DateLastModifiedByWL",
                "ApplyShippingDiscount",
                "AutoPay",
                "BuyerResponsibleForShipping",
                "CategoryBasedAttributesPrefill",
                "CategoryMappingAllowed",
                "DisableBuyerRequirements",
                "GetItFast",
                "ListingDesigner_OptimalPictureSize",
                "DispatchTimeMax",
                "PaymentMethods",
                "PayPalEmailAddress",
                "GalleryDuration",
                "BTListingID",
                "RelistFromeBayItemID",
                "OutOfStock",
                "FolderID",
                "Country",
                "Location",
                "PostalCode",
                "SelectedValuesForEachVariationName",
                "VATDetails_BusinessSeller",
                "VATDetails_RestrictedToBusiness",
            }.ConvertAll(d => d.ToLower());

            // Listings
            string filter = "ListingTemplateID = -1";

            // Only the Columns collection of the returned table is used below; its rows, if any,
            // are never read. The ID -1 filter is passed along with the table name, and each
            // section builds its own filter in the same form.
            DataTable tempDataTable = GetEmptyDataTable(TableNamesEnum.Listing, filter);
            // Entries follow the DataTable's column order, so the order of listing fields in the
            // result follows the order the table reports its columns.
            foreach (DataColumn dataColumn in tempDataTable.Columns)
            {

                // TableName records the source table. A column name can occur in several sections,
                // as CFNamesAndValues and FolderID do in both the listing and product lists, so
                // entries are told apart by TableName as well as ColumnName.
                ViewColumnDO viewColumnDO = new ViewColumnDO
                {
                    TableName = TableNamesEnum.Listing,
                    ColumnName = dataColumn.ColumnName,
                    DisplayIndex = displayIndex++
                };
                // Each column takes one DisplayIndex whether hidden or not. With N listing
                // columns, indices 0 to N-1 belong to the listing section and the first product
                // column gets N.
                viewColumnDOList.Add(viewColumnDO);

                // The column name is lowercased to match the lowercased list, which makes this a
                // case-insensitive membership test. The test is a linear scan of the list for each
                // column.
                var columnName = dataColumn.ColumnName.ToLower();
                if (columnsToHide.Contains(columnName.ToLower()))
                {
                    // IsHidden is only ever set to true in this method; columns not on the list
                    // keep whatever default ViewColumnDO gives.
                    viewColumnDO.IsHidden = true;
                }
            }

            // Products
            var excludeList = new List<string>
            {
                "ProductID",
                "Title",
                "CFNamesAndValues",
                "ConsignorID",
                "ConsignorPolicyID",
                "FolderID",
                "MergedIntoProductID",
                "RevisedFromProductID",
                "RevisedIntoProductID",
                "TotalQtyInwards",
                "TotalQtySold",
                "TotalQtySoldAndShipped",
                "TotalQtyShippedReturned",
                "TotalQtyInStock",
                "TotalQtyScheduled",
                "TotalQtyActive",
                "TotalQtyToShip",
                "TotalQtyAvailableToList",
                "NumListings",
                "InventoryCountsUpdatedOn",
                "CISNameValueGroupID",
                "eBayProductReferenceID",
                "eBayProductID",
                "eBayProductDetailsURL",
                "OpeningQty",
                "InventoryID",
                "IsObsolete",
                "TrackInventory"
            }.ConvertAll(d => d.ToLower());


            // excludeList and filter are reassigned for each section, so each list only affects
            // the table read right after it. Despite the name, listed columns are still added and
            // only marked hidden.
            filter = "ProductID = -1";
            // Product columns continue the numbering where the listing columns stopped. ProductID,
            // Title and the inventory count columns are among the names hidden here.
            tempDataTable = GetEmptyDataTable(TableNamesEnum.Products, filter);
            // Same pattern as the listing loop: one entry per DataColumn, in the order the table
            // reports them.
            foreach (DataColumn dataColumn in tempDataTable.Columns)
            {

                // Tagged Products so these entries stay distinct from listing entries with the
                // same column name.
                ViewColumnDO viewColumnDO = new ViewColumnDO
                {
                    TableName = TableNamesEnum.Products,
                    ColumnName = dataColumn.ColumnName,
                    DisplayIndex = displayIndex++
                };
                viewColumnDOList.Add(viewColumnDO);

                var columnName = dataColumn.ColumnName.ToLower();
                // Only the product excludeList is consulted here; columnsToHide from the listing
                // section plays no part in this loop.
                if (excludeList.Contains(columnName.ToLower()))
                {
                    viewColumnDO.IsHidden = true;
                }
            }

            // Listing templates
            excludeList = new List<string>
            {
                "TemplateID",
                "BTTemplateID",
                "Title"
            }.ConvertAll(d => d.ToLower());


            filter = "TemplateID = -1";
            // The ad template section hides its two ID columns and Title. Its entries follow the
            // last product entry.
            tempDataTable = GetEmptyDataTable(TableNamesEnum.AdTemplates, filter);
            // One entry per AdTemplates column, numbered after all product columns.
            foreach (DataColumn dataColumn in tempDataTable.Columns)
            {

                // Tagged AdTemplates; the single synthetic entry after this loop uses a different
                // TableName.
                ViewColumnDO viewColumnDO = new ViewColumnDO
                {
                    TableName = TableNamesEnum.AdTemplates,
                    ColumnName = dataColumn.ColumnName,
                    DisplayIndex = displayIndex++
                };
                viewColumnDOList.Add(viewColumnDO);

                var columnName = dataColumn.ColumnName.ToLower();
                // Compared against the three-name list built just above, lowercased the same way.
                if (excludeList.Contains(columnName.ToLower()))
                {
                    viewColumnDO.IsHidden = true;
                }
            }

            // A single fixed entry that is not read from any table. It is placed straight after
            // the AdTemplates columns and tagged ListingTemplates, not AdTemplates.
            ViewColumnDO viewColumnDODescTemplate = new ViewColumnDO
            {
                TableName = TableNamesEnum.ListingTemplates,
                ColumnName = "Description Template Title",
                DisplayIndex = displayIndex++
            };
            // Takes exactly one index whatever the table column counts were.
            viewColumnDOList.Add(viewColumnDODescTemplate);


            // Product images
            excludeList = new List<string>()
            {
                "ProductID".ToLower(),
            };

            // The list just above lowercases its one name inline instead of through ConvertAll.
            // The effect is the same: the list holds "productid".
            filter = "ProductID = -1";
            // The product pictures table is read with the same ID -1 form of filter as the
            // products table.
            tempDataTable = GetEmptyDataTable(TableNamesEnum.ProductPictures, filter);

            foreach (DataColumn dataColumn in tempDataTable.Columns)
            {

                // Tagged ProductPictures; only its ProductID column is hidden.
                ViewColumnDO viewColumnDO = new ViewColumnDO
                {
                    TableName = TableNamesEnum.ProductPictures,
                    ColumnName = dataColumn.ColumnName,
                    DisplayIndex = displayIndex++
                };
                viewColumnDOList.Add(viewColumnDO);

                var columnName = dataColumn.ColumnName.ToLower();
                // With a one-item list this is a single string comparison per column.
                if (excludeList.Contains(columnName.ToLower()))
                {
                    viewColumnDO.IsHidden = true;
                }
            }

            // Consignors
            excludeList = new List<string>
            {
                "ConsignorID",
                "AddressLine1",
                "AddressLine2",
                "AddressLine3",
                "City",
                "State",
                "ZipCode",
                "Country",
                "Tel01",
                "Tel02",
                "Email01",
                "Email02",
                "WebPage",
                "BTConsignorID",
                "Notes",
                "CFNamesAndValues"
            }.ConvertAll(d => d.ToLower());
            // The consignor list hides the ID and all address, phone, email, web page, notes and
            // custom field columns. Any other consignor columns stay visible.
            filter = "ConsignorID = -1";
            tempDataTable = GetEmptyDataTable(TableNamesEnum.Consignors, filter);
            // Numbering continues after the last product picture column.
            foreach (DataColumn dataColumn in tempDataTable.Columns)
            {

                // Tagged Consignors. Country appears both here and in the listing hide list, and
                // each occurrence is a separate entry with its own index.
                ViewColumnDO viewColumnDO = new ViewColumnDO
                {
                    TableName = TableNamesEnum.Consignors,
                    ColumnName = dataColumn.ColumnName,
                    DisplayIndex = displayIndex++
                };
                viewColumnDOList.Add(viewColumnDO);

                var columnName = dataColumn.ColumnName.ToLower();
                if (excludeList.Contains(columnName.ToLower()))
                {
                    viewColumnDO.IsHidden = true;
                }
            }

            // Consignor policies
            excludeList = new List<string>
            {
                "ConsignorPolicyID",
                "DateCreated",
                "DateLastUpdated"
            }.ConvertAll(d => d.ToLower());

            // Consignor policies hide their ID and the two date columns.
            filter = "ConsignorPolicyID = -1";
            tempDataTable = GetEmptyDataTable(TableNamesEnum.ConsignorPolicies, filter);
            // One entry per ConsignorPolicies column, in table order.
            foreach (DataColumn dataColumn in tempDataTable.Columns)
            {

                ViewColumnDO viewColumnDO = new ViewColumnDO
                {
                    TableName = TableNamesEnum.ConsignorPolicies,
                    ColumnName = dataColumn.ColumnName,
                    DisplayIndex = displayIndex++
                };
                viewColumnDOList.Add(viewColumnDO);

                var columnName = dataColumn.ColumnName.ToLower();
                if (excludeList.Contains(columnName.ToLower()))
                {
                    viewColumnDO.IsHidden = true;
                }
            }

            // Location
            excludeList = new List<string>
            {
                "LocationID",
                "LocationName"
            }.ConvertAll(d => d.ToLower());

            // The location list hides both LocationID and LocationName, so every visible storage
            // location column is one outside those two.
            filter = "LocationID = -1";
            // Read from StorageLocations although the section and filter speak of Location.
            tempDataTable = GetEmptyDataTable(TableNamesEnum.StorageLocations, filter);
            foreach (DataColumn dataColumn in tempDataTable.Columns)
            {
                // Tagged StorageLocations; these are the last entries that come from a table's
                // schema. Everything after is fixed or from custom field rows.
                ViewColumnDO viewColumnDO = new ViewColumnDO
                {
                    TableName = TableNamesEnum.StorageLocations,
                    ColumnName = dataColumn.ColumnName,
                    DisplayIndex = displayIndex++
                };
                viewColumnDOList.Add(viewColumnDO);

                var columnName = dataColumn.ColumnName.ToLower();
                if (excludeList.Contains(columnName.ToLower()))
                {
                    viewColumnDO.IsHidden = true;
                }
            }

            // Folders
            ViewColumnDO folderIDsColumnDO = new ViewColumnDO
            {
                TableName = TableNamesEnum.Folders,
                ColumnName = "Folder IDs",
                DisplayIndex = displayIndex++,
                IsEditableInGrid = false
            };
            // The three folder entries are the only ones in this method that set IsEditableInGrid,
            // each to false; all other entries keep the ViewColumnDO default.
            viewColumnDOList.Add(folderIDsColumnDO);

            ViewColumnDO folderNamesColumnDO = new ViewColumnDO
            {
                TableName = TableNamesEnum.Folders,
                ColumnName = "Folder Names",
                DisplayIndex = displayIndex++,
                IsEditableInGrid = false
            };
            // Second of three fixed folder entries, numbered straight after Folder IDs.
            viewColumnDOList.Add(folderNamesColumnDO);

            ViewColumnDO folderPathsColumnDO = new ViewColumnDO
            {
                TableName = TableNamesEnum.Folders,
                ColumnName = "Folder Paths",
                DisplayIndex = displayIndex++,
                IsEditableInGrid = false
            };
            // Third folder entry; the picture blocks follow directly.
            viewColumnDOList.Add(folderPathsColumnDO);

            // Picture Locations

            for (int i = 0; i < 24; i++)
            {
                // The name uses i + 1, so the 24 iterations produce "Picture Loc1" for i = 0
                // through "Picture Loc24" for i = 23.
                ViewColumnDO viewColumnDOLoc = new ViewColumnDO
                {
                    TableName = TableNamesEnum.Pictures,
                    ColumnName = "Picture Loc" + (i + 1).ToString(),
                    DisplayIndex = displayIndex++
                };
                // All 24 location entries are added before any URL entry, so the three picture
                // kinds are grouped by kind and not by picture number.
                viewColumnDOList.Add(viewColumnDOLoc);
            }

            // Picture URLs
            for (int i = 0; i < 24; i++)
            {
                // Because the loops run one after another, if "Picture Loc1" has index k, then
                // "Picture URL1" has k + 24 and "Picture Name1" has k + 48.
                ViewColumnDO viewColumnDOLoc = new ViewColumnDO
                {
                    TableName = TableNamesEnum.Pictures,
                    ColumnName = "Picture URL" + (i + 1).ToString(),
                    DisplayIndex = displayIndex++
                };
                viewColumnDOList.Add(viewColumnDOLoc);
            }

            // Picture Names
            for (int i = 0; i < 24; i++)
            {
                // Third block of 24, which makes 72 picture entries in all. None of them are
                // hidden, and all are tagged Pictures.
                ViewColumnDO viewColumnDOLoc = new ViewColumnDO
                {
                    TableName = TableNamesEnum.Pictures,
                    ColumnName = "Picture Name" + (i + 1).ToString(),
                    DisplayIndex = displayIndex++
                };
                viewColumnDOList.Add(viewColumnDOLoc);
            }

            // Custom Fields
            DataTable customFieldsTable = GetAllCustomFieldsOfType(CustomFieldTypeEnum.Product);
            // A null table and a table with no rows both skip the block without error and without
            // using an index.
            if (customFieldsTable != null && customFieldsTable.Rows.Count > 0)
            {
                // Custom field entries follow the row order of the table returned by
                // GetAllCustomFieldsOfType.
                foreach (DataRow customFieldRow in customFieldsTable.Rows)
                {

                    // The as cast gives null when CFName is DBNull or not a string. In that case
                    // an entry with a null ColumnName is still added and still uses an index.
                    // Custom field entries are never marked hidden.
                    ViewColumnDO viewColumnDO = new ViewColumnDO
                    {
                        TableName = TableNamesEnum.CustomFields,
                        ColumnName = customFieldRow["CFName"] as string,
                        DisplayIndex = displayIndex++
                    };
                    viewColumnDOList.Add(viewColumnDO);
                }
            }

            // Categories: Primary Category Name
            ViewColumnDO viewColumnDOPrimaryCatName = new ViewColumnDO
            {
                TableName = TableNamesEnum.eBayCategories,
                ColumnName = "PrimaryCategoryName",
                DisplayIndex = displayIndex++
            };
            // The category entries come after the custom fields, so their indices shift with the
            // number of product custom fields. With three custom fields, PrimaryCategoryName sits
            // three positions later than with none.
            viewColumnDOList.Add(viewColumnDOPrimaryCatName);

            // Categories: Secondary Category Name
            ViewColumnDO viewColumnDOSecondaryCatName = new ViewColumnDO
            {
                TableName = TableNamesEnum.eBayCategories,
                ColumnName = "SecondaryCategoryName",
                DisplayIndex = displayIndex++
            };
            // Numbered directly after PrimaryCategoryName; both are tagged eBayCategories.
            viewColumnDOList.Add(viewColumnDOSecondaryCatName);

            // Store Categories
            ViewColumnDO viewColumnStoreCategory1Name = new ViewColumnDO
            {
                TableName = TableNamesEnum.StoreCategories,
                ColumnName = "StoreCategory1Name",
                DisplayIndex = displayIndex++,
            };
            // Two fixed store category name entries, tagged StoreCategories.
            viewColumnDOList.Add(viewColumnStoreCategory1Name);

            ViewColumnDO viewColumnStoreCategory2Name = new ViewColumnDO
            {
                TableName = TableNamesEnum.StoreCategories,
                ColumnName = "StoreCategory2Name",
                DisplayIndex = displayIndex++,
            };
            // Second store category entry; the three profile name entries follow.
            viewColumnDOList.Add(viewColumnStoreCategory2Name);

            // Payment Profile
            ViewColumnDO viewColumnDOPaymentProfile = new ViewColumnDO
            {
                TableName = TableNamesEnum.eBayPaymentProfiles,
                ColumnName = "Payment Profile Name",
                DisplayIndex = displayIndex++
            };
            // The payment, shipping and return profile names are each tagged with their own
            // profile table.
            viewColumnDOList.Add(viewColumnDOPaymentProfile);

            // Shipping Profile
            ViewColumnDO viewColumnDOShippingProfile = new ViewColumnDO
            {
                TableName = TableNamesEnum.eBayShippingProfiles,
                ColumnName = "Shipping Profile Name",
                DisplayIndex = displayIndex++
            };
            // Shipping profile entry, numbered between the payment and return profile entries.
            viewColumnDOList.Add(viewColumnDOShippingProfile);

            // Return Profile
            ViewColumnDO viewColumnDOReturnProfile = new ViewColumnDO
            {
                TableName = TableNamesEnum.eBayReturnPolicyProfiles,
                ColumnName = "Return Profile Name",
                DisplayIndex = displayIndex++
            };
            // Return profile entry; it closes the run of eight fixed entries that starts at
            // PrimaryCategoryName.
            viewColumnDOList.Add(viewColumnDOReturnProfile);

            // Item Specifics
            ViewColumnDO viewColumnDOItemSpecifics = new ViewColumnDO
            {
                TableName = TableNamesEnum.Pictures,
                ColumnName = "Item Specifics",
                DisplayIndex = displayIndex++
            };
            // Tagged Pictures, the same TableName used by the 72 picture entries above.
            viewColumnDOList.Add(viewColumnDOItemSpecifics);

            // Variation ID
            ViewColumnDO viewColumnVariationID = new ViewColumnDO
            {
                TableName = TableNamesEnum.ListingVariations,
                ColumnName = "Variation ID",
                DisplayIndex = displayIndex++
            };
            // Starts seven fixed entries tagged ListingVariations: ID, Price, Original Price,
            // Quantity, Quantity Sold, SKU and Specifics, in that order.
            viewColumnDOList.Add(viewColumnVariationID);

            // Variation Price
            ViewColumnDO viewColumnVariationPrice = new ViewColumnDO
            {
                TableName = TableNamesEnum.ListingVariations,
                ColumnName = "Variation Price",
                DisplayIndex = displayIndex++
            };
            // Second variation entry.
            viewColumnDOList.Add(viewColumnVariationPrice);

            // Variation Original Price
            ViewColumnDO viewColumnVariationOrigPrice = new ViewColumnDO
            {
                TableName = TableNamesEnum.ListingVariations,
                ColumnName = "Variation Original Price",
                DisplayIndex = displayIndex++
            };
            // Third variation entry.
            viewColumnDOList.Add(viewColumnVariationOrigPrice);

            // Variation Quantity
            ViewColumnDO viewColumnVariationQnty = new ViewColumnDO
            {
                TableName = TableNamesEnum.ListingVariations,
                ColumnName = "Variation Quantity",
                DisplayIndex = displayIndex++
            };
            // Fourth variation entry.
            viewColumnDOList.Add(viewColumnVariationQnty);

            // Variation Quantity Sold
            ViewColumnDO viewColumnVariationQuantitySold = new ViewColumnDO
            {
                TableName = TableNamesEnum.ListingVariations,
                ColumnName = "Variation Quantity Sold",
                DisplayIndex = displayIndex++
            };
            // Fifth variation entry.
            viewColumnDOList.Add(viewColumnVariationQuantitySold);


            // Variation SKU
            ViewColumnDO viewColumnDOVariationSKU = new ViewColumnDO
            {
                TableName = TableNamesEnum.ListingVariations,
                ColumnName = "Variation SKU",
                DisplayIndex = displayIndex++
            };
            // Sixth variation entry.
            viewColumnDOList.Add(viewColumnDOVariationSKU);

            // Variation Specifics
            ViewColumnDO viewColumnDOVariationSpecifics = new ViewColumnDO
            {
                TableName = TableNamesEnum.ListingVariations,
                ColumnName = "Variation Specifics",
                DisplayIndex = displayIndex++
            };
            // Last of the seven ListingVariations entries.
            viewColumnDOList.Add(viewColumnDOVariationSpecifics);

            // Variation Picture Locs
            ViewColumnDO viewColumnDOVariationPictureLocs = new ViewColumnDO
            {
                TableName = TableNamesEnum.ListingVariationPictures,
                ColumnName = "Variation Picture Locs",
                DisplayIndex = displayIndex++
            };
            // The variation picture kinds are one entry each, unlike the 24-per-kind product
            // picture blocks. The three are tagged ListingVariationPictures.
            viewColumnDOList.Add(viewColumnDOVariationPictureLocs);

            // Variation Picture URLs
            ViewColumnDO viewColumnDOVariationPictureURLs = new ViewColumnDO
            {
                TableName = TableNamesEnum.ListingVariationPictures,
                ColumnName = "Variation Picture URLs",
                DisplayIndex = displayIndex++
            };
            // Second variation picture entry.
            viewColumnDOList.Add(viewColumnDOVariationPictureURLs);

            // Variation Picture Name
            ViewColumnDO viewColumnDOVariationPictureName = new ViewColumnDO
            {
                TableName = TableNamesEnum.ListingVariationPictures,
                ColumnName = "Variation Picture Name",
                DisplayIndex = displayIndex++
            };
            // Last variation picture entry; the shipping cost overrides follow.
            viewColumnDOList.Add(viewColumnDOVariationPictureName);

            // Domestic Shipping Costs Service1 Cost
            ViewColumnDO viewColumnDomShipCosts1 = new ViewColumnDO
            {
                TableName = TableNamesEnum.ListingShippingCostOverride,
                ColumnName = "Domestic Shipping Service1 Cost",
                DisplayIndex = displayIndex++
            };
            // Domestic overrides cover services 1 to 4 in three kinds, making 12 entries grouped
            // by kind. All four Cost entries come first, then four Additional Cost, then four
            // Surcharge. So Service1 Cost is at position d, Service1 Additional Cost at d + 4 and
            // Service1 Surcharge at d + 8.
            viewColumnDOList.Add(viewColumnDomShipCosts1);

            // Domestic Shipping Costs Service2 Cost
            ViewColumnDO viewColumnDomShipCosts2 = new ViewColumnDO
            {
                TableName = TableNamesEnum.ListingShippingCostOverride,
                ColumnName = "Domestic Shipping Service2 Cost",
                DisplayIndex = displayIndex++
            };
            // Second domestic Cost entry.
            viewColumnDOList.Add(viewColumnDomShipCosts2);

            // Domestic Shipping Costs Service3 Cost
            ViewColumnDO viewColumnDomShipCosts3 = new ViewColumnDO
            {
                TableName = TableNamesEnum.ListingShippingCostOverride,
                ColumnName = "Domestic Shipping Service3 Cost",
                DisplayIndex = displayIndex++
            };
            // Third domestic Cost entry.
            viewColumnDOList.Add(viewColumnDomShipCosts3);


            // Domestic Shipping Costs Service4 Cost
            ViewColumnDO viewColumnDomShipCosts4 = new ViewColumnDO
            {
                TableName = TableNamesEnum.ListingShippingCostOverride,
                ColumnName = "Domestic Shipping Service4 Cost",
                DisplayIndex = displayIndex++
            };
            // Fourth and last domestic Cost entry.
            viewColumnDOList.Add(viewColumnDomShipCosts4);

            // Domestic Shipping Costs Service1 Additional Cost
            ViewColumnDO viewColumnDomShipCostsAdditionalCost1 = new ViewColumnDO
            {
                TableName = TableNamesEnum.ListingShippingCostOverride,
                ColumnName = "Domestic Shipping Service1 Additional Cost",
                DisplayIndex = displayIndex++
            };
            // First of the four domestic Additional Cost entries, four positions after Service1
            // Cost.
            viewColumnDOList.Add(viewColumnDomShipCostsAdditionalCost1);

            // Domestic Shipping Costs Service2 Additional Cost
            ViewColumnDO viewColumnDomShipCostsAdditionalCost2 = new ViewColumnDO
            {
                TableName = TableNamesEnum.ListingShippingCostOverride,
                ColumnName = "Domestic Shipping Service2 Additional Cost",
                DisplayIndex = displayIndex++
            };
            // Second domestic Additional Cost entry.
            viewColumnDOList.Add(viewColumnDomShipCostsAdditionalCost2);


            // Domestic Shipping Costs Service3 Additional Cost
            ViewColumnDO viewColumnDomShipCostsAdditionalCost3 = new ViewColumnDO
            {
                TableName = TableNamesEnum.ListingShippingCostOverride,
                ColumnName = "Domestic Shipping Service3 Additional Cost",
                DisplayIndex = displayIndex++
            };
            // Third domestic Additional Cost entry.
            viewColumnDOList.Add(viewColumnDomShipCostsAdditionalCost3);

            // Domestic Shipping Costs Service4 Additional Cost
            ViewColumnDO viewColumnDomShipCostsAdditionalCost4 = new ViewColumnDO
            {
                TableName = TableNamesEnum.ListingShippingCostOverride,
                ColumnName = "Domestic Shipping Service4 Additional Cost",
                DisplayIndex = displayIndex++
            };
            // Fourth and last domestic Additional Cost entry.
            viewColumnDOList.Add(viewColumnDomShipCostsAdditionalCost4);

            // Domestic Shipping Costs Service1 Surcharge
            ViewColumnDO viewColumnDomShipCostsSurcharge1 = new ViewColumnDO
            {
                TableName = TableNamesEnum.ListingShippingCostOverride,
                ColumnName = "Domestic Shipping Service1 Surcharge",
                DisplayIndex = displayIndex++
            };
            // First of the four domestic Surcharge entries, eight positions after Service1 Cost.
            viewColumnDOList.Add(viewColumnDomShipCostsSurcharge1);

            // Domestic Shipping Costs Service2 Surcharge
            ViewColumnDO viewColumnDomShipCostsSurcharge2 = new ViewColumnDO
            {
                TableName = TableNamesEnum.ListingShippingCostOverride,
                ColumnName = "Domestic Shipping Service2 Surcharge",
                DisplayIndex = displayIndex++
            };
            // Second domestic Surcharge entry.
            viewColumnDOList.Add(viewColumnDomShipCostsSurcharge2);


            // Domestic Shipping Costs Service3 Surcharge
            ViewColumnDO viewColumnDomShipCostsSurcharge3 = new ViewColumnDO
            {
                TableName = TableNamesEnum.ListingShippingCostOverride,
                ColumnName = "Domestic Shipping Service3 Surcharge",
                DisplayIndex = displayIndex++
            };
            // Third domestic Surcharge entry.
            viewColumnDOList.Add(viewColumnDomShipCostsSurcharge3);

            // Domestic Shipping Costs Service4 Surcharge
            ViewColumnDO viewColumnDomShipCostsSurcharge4 = new ViewColumnDO
            {
                TableName = TableNamesEnum.ListingShippingCostOverride,
                ColumnName = "Domestic Shipping Service4 Surcharge",
                DisplayIndex = displayIndex++
            };
            // Fourth and last domestic Surcharge entry.
            viewColumnDOList.Add(viewColumnDomShipCostsSurcharge4);




            // Intl Shipping Costs Service1 cost
            ViewColumnDO viewColumnIntlShipCost1 = new ViewColumnDO
            {
                TableName = TableNamesEnum.ListingShippingCostOverride,
                ColumnName = "International Shipping Service1 Cost",
                DisplayIndex = displayIndex++
            };
            // International overrides cover services 1 to 5 in only two kinds, Cost and Additional
            // Cost, making 10 entries. No surcharge entries are made for international services.
            viewColumnDOList.Add(viewColumnIntlShipCost1);

            // Intl Shipping Costs Service2 cost
            ViewColumnDO viewColumnIntlShipCost2 = new ViewColumnDO
            {
                TableName = TableNamesEnum.ListingShippingCostOverride,
                ColumnName = "International Shipping Service2 Cost",
                DisplayIndex = displayIndex++
            };
            // Second international Cost entry.
            viewColumnDOList.Add(viewColumnIntlShipCost2);

            // Intl Shipping Costs Service3 cost
            ViewColumnDO viewColumnIntlShipCost3 = new ViewColumnDO
            {
                TableName = TableNamesEnum.ListingShippingCostOverride,
                ColumnName = "International Shipping Service3 Cost",
                DisplayIndex = displayIndex++
            };
            // Third international Cost entry.
            viewColumnDOList.Add(viewColumnIntlShipCost3);

            // Intl Shipping Costs Service4 cost
            ViewColumnDO viewColumnIntlShipCost4 = new ViewColumnDO
            {
                TableName = TableNamesEnum.ListingShippingCostOverride,
                ColumnName = "International Shipping Service4 Cost",
                DisplayIndex = displayIndex++
            };
            // Fourth international Cost entry.
            viewColumnDOList.Add(viewColumnIntlShipCost4);

            // Intl Shipping Costs Service5 cost
            ViewColumnDO viewColumnIntlShipCost5 = new ViewColumnDO
            {
                TableName = TableNamesEnum.ListingShippingCostOverride,
                ColumnName = "International Shipping Service5 Cost",
                DisplayIndex = displayIndex++
            };
            // Fifth and last international Cost entry.
            viewColumnDOList.Add(viewColumnIntlShipCost5);

            // Intl Shipping Costs Service1 Additional Cost
            ViewColumnDO viewColumnIntlShipCostsAdditionalCost1 = new ViewColumnDO
            {
                TableName = TableNamesEnum.ListingShippingCostOverride,
                ColumnName = "International Shipping Service1 Additional Cost",
                DisplayIndex = displayIndex++
            };
            // Additional Cost entries start five positions after International Service1 Cost,
            // following the five Cost entries.
            viewColumnDOList.Add(viewColumnIntlShipCostsAdditionalCost1);

            // Intl Shipping Costs Service2 Additional Cost
            ViewColumnDO viewColumnIntlShipCostsAdditionalCost2 = new ViewColumnDO
            {
                TableName = TableNamesEnum.ListingShippingCostOverride,
                ColumnName = "International Shipping Service2 Additional Cost",
                DisplayIndex = displayIndex++
            };
            // Second international Additional Cost entry.
            viewColumnDOList.Add(viewColumnIntlShipCostsAdditionalCost2);


            // Intl Shipping Costs Service3 Additional Cost
            ViewColumnDO viewColumnIntlShipCostsAdditionalCost3 = new ViewColumnDO
            {
                TableName = TableNamesEnum.ListingShippingCostOverride,
                ColumnName = "International Shipping Service3 Additional Cost",
                DisplayIndex = displayIndex++
            };
            // Third international Additional Cost entry.
            viewColumnDOList.Add(viewColumnIntlShipCostsAdditionalCost3);

            // Intl Shipping Costs Service4 Additional Cost
            ViewColumnDO viewColumnIntlShipCostsAdditionalCost4 = new ViewColumnDO
            {
                TableName = TableNamesEnum.ListingShippingCostOverride,
                ColumnName = "International Shipping Service4 Additional Cost",
                DisplayIndex = displayIndex++
            };
            // Fourth international Additional Cost entry.
            viewColumnDOList.Add(viewColumnIntlShipCostsAdditionalCost4);

            // Intl Shipping Costs Service5 Additional Cost
            ViewColumnDO viewColumnIntlShipCostsAdditionalCost5 = new ViewColumnDO
            {
                TableName = TableNamesEnum.ListingShippingCostOverride,
                ColumnName = "International Shipping Service5 Additional Cost",
                DisplayIndex = displayIndex++
            };
            // Fifth and last international Additional Cost entry, and the last entry added.
            viewColumnDOList.Add(viewColumnIntlShipCostsAdditionalCost5);

            // From PrimaryCategoryName on there are 40 fixed entries: 8 category, store, profile
            // and item specifics, then 7 variation, 3 variation picture, 12 domestic and 10
            // international shipping. Together with the 76 fixed entries before the custom fields,
            // that gives 116 fixed entries. The last entry's DisplayIndex is Count - 1.
            return viewColumnDOList;
        }
    }
}
