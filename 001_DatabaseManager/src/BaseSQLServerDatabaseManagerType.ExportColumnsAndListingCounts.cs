/*
 * Builds the catalogs of columns offered for listing and sales exports, and runs a set of small
 * SQL queries and updates on listings, products, listing templates and storage locations. The
 * export catalogs read column names from table schemas through GetEmptyDataTable and add fixed
 * columns that no schema provides, numbering every entry with one running DisplayIndex. The query
 * methods build SQL text from TableNamesEnum names and fill DbParameter arrays from
 * GetDbParameters in the same order as the @p placeholders. They then pass the SQL to
 * ExecuteSelectSQL or ExecuteSQL. Count methods read the first cell of the first row and fall back
 * to 0 or false when no table or row comes back. The storage-location methods share the Country,
 * PostalCode and Location triple: distinct triples are listed, a triple is found or saved as a
 * storage location, and listings with that triple get its LocationID.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration.Provider;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;
using Common;
using DataObject;
using eBayAPIManager;
using eBayAPIManager.ebaySvc;
using EtsyAPIManager;
using GlobalData;
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Smo;
using ShopifyShared;
using Tweetinvi.Models;

namespace DatabaseManager
{
    public abstract partial class BaseSQLServerDatabaseManagerType : IDatabaseManager
    {
        /// <summary>
        /// Lists every column an export of listings can offer, in DisplayIndex order. Schema
        /// columns come from Listing, Products, AdTemplates, ProductsDescription, Consignors,
        /// ConsignorPolicies and StorageLocations. Fixed names are added between and after them for
        /// the description template title, folders, pictures, product custom fields, categories,
        /// business profiles, item specifics, compatibilities, variations and shipping cost
        /// overrides. A column named in a table's ignore list is still listed and numbered; it is
        /// only flagged IsHidden.
        /// </summary>
        public List<ViewColumnDO> GetListOfAvailableColumnsForExportOfListings()
        {
            List<ViewColumnDO> viewColumns = new List<ViewColumnDO>();

            // One counter serves the whole method. Each added column takes the current value and
            // then increments it, so DisplayIndex runs 0, 1, 2 and so on across all groups with no
            // gaps. If Listing has 120 columns, they take 0 to 119 and the first Products column
            // gets 120.
            int colIndex = 0;
            // The -1 key filter is used so the returned table carries the Listing columns; the
            // loop below reads only Columns, never Rows.
            string whereClause = "ListingID = -1";
            DataTable listingDataTable = GetEmptyDataTable(TableNamesEnum.Listing, whereClause);
            // Names are lowercased here, and each column name is lowercased before the lookup, so
            // matching ignores case. A column in this list stays selectable for export but starts
            // hidden.
            List<string> listingColumnNamesToIgnore = new List<string>
            {
                ListingFieldsEnum.FreeAddedCategory_CategoryID.ToString().ToLower(),
                ListingExtendedFieldsEnum.ConvertedCurrentPrice.ToString().ToLower(),
                ListingFieldsEnum.IntegratedMerchantCreditCardEnabled.ToString().ToLower(),
                ListingFieldsEnum.ThirdPartyCheckoutIntegration.ToString().ToLower(),
                ListingFieldsEnum.ShipToLocations.ToString().ToLower(),
                ListingFieldsEnum.ExcludeShipToLocations.ToString().ToLower(),
                ListingFieldsEnum.ApplicationData.ToString().ToLower(),
                ListingFieldsEnum.ItemPolicyViolation_PolicyID.ToString().ToLower(),
                ListingFieldsEnum.ItemPolicyViolation_PolicyText.ToString().ToLower(),
                ListingFieldsEnum.ListingCheckoutRedirectPreference_ProStoresStoreName.ToString().ToLower(),
                ListingFieldsEnum.ListingCheckoutRedirectPreference_SellerThirdPartyUsername.ToString().ToLower(),
                ListingFieldsEnum.ListingEnhancement.ToString().ToLower(),
                ListingFieldsEnum.ListingSubtype2.ToString().ToLower(),
                ListingFieldsEnum.GalleryURL.ToString().ToLower(),
                ListingFieldsEnum.PictureDetails_GalleryErrorInfo.ToString().ToLower(),
                ListingFieldsEnum.PictureDetails_GalleryStatus.ToString().ToLower(),
                ListingFieldsEnum.ViewItemURL.ToString().ToLower(),
                ListingFieldsEnum.FeeXML.ToString().ToLower(),
                ListingFieldsEnum.IsFlagged.ToString().ToLower(),
                ListingFieldsEnum.CFNamesAndValues.ToString().ToLower(),
                ListingFieldsEnum.DateLastModifiedByWL.ToString().ToLower(),
                ListingFieldsEnum.ApplyShippingDiscount.ToString().ToLower(),
                ListingFieldsEnum.AutoPay.ToString().ToLower(),
                ListingFieldsEnum.BuyerResponsibleForShipping.ToString().ToLower(),
                ListingFieldsEnum.CategoryBasedAttributesPrefill.ToString().ToLower(),
                ListingFieldsEnum.CategoryMappingAllowed.ToString().ToLower(),
                ListingFieldsEnum.DisableBuyerRequirements.ToString().ToLower(),
                ListingFieldsEnum.GetItFast.ToString().ToLower(),
                ListingFieldsEnum.ListingDesigner_OptimalPictureSize.ToString().ToLower(),
                ListingFieldsEnum.DispatchTimeMax.ToString().ToLower(),
                ListingFieldsEnum.PaymentMethods.ToString().ToLower(),
                ListingFieldsEnum.PayPalEmailAddress.ToString().ToLower(),
                ListingFieldsEnum.GalleryDuration.ToString().ToLower(),
                ListingFieldsEnum.BTListingID.ToString().ToLower(),
                ListingFieldsEnum.RelistFromeBayItemID.ToString().ToLower(),
                ListingFieldsEnum.OutOfStock.ToString().ToLower(),
                ListingFieldsEnum.FolderID.ToString().ToLower(),
                ListingFieldsEnum.Country.ToString().ToLower(),
                ListingFieldsEnum.Location.ToString().ToLower(),
                ListingFieldsEnum.PostalCode.ToString().ToLower(),
                ListingFieldsEnum.MadeForOutletComparisonPrice.ToString().ToLower(),
                ListingFieldsEnum.MinimumAdvertisedPrice.ToString().ToLower(),
                ListingFieldsEnum.MinimumAdvertisedPriceExposure.ToString().ToLower(),
                ListingFieldsEnum.PricingTreatment.ToString().ToLower(),
                ListingFieldsEnum.SoldOffeBay.ToString().ToLower(),
                ListingFieldsEnum.SoldOneBay.ToString().ToLower(),
                ListingFieldsEnum.SelectedValuesForEachVariationName.ToString().ToLower(),
                ListingFieldsEnum.PhotoDisplay.ToString().ToLower(),
                ListingFieldsEnum.SentToTwitter.ToString().ToLower(),
                ListingFieldsEnum.SentToFacebook.ToString().ToLower(),
                ListingFieldsEnum.VATDetails_BusinessSeller.ToString().ToLower(),
                ListingFieldsEnum.VATDetails_RestrictedToBusiness.ToString().ToLower(),
                ListingFieldsEnum.SentToFacebook.ToString().ToLower()
            };
            ViewColumnDO viewColumn;
            // Columns are taken in the order the returned table holds them, so the export order
            // follows the Listing schema.
            foreach (DataColumn col in listingDataTable.Columns)
            {
                // TableName records the source table, so columns of the same name from different
                // tables stay separate entries; FolderID, for example, appears in both the Listing
                // and Products ignore lists.
                viewColumn = new ViewColumnDO
                {
                    TableName = TableNamesEnum.Listing,
                    ColumnName = col.ColumnName,
                    DisplayIndex = colIndex++
                };
                viewColumns.Add(viewColumn);
                
                string lowerCaseColumnName = col.ColumnName.ToLower();
                // A match only hides the column; it stays in the list and keeps the DisplayIndex
                // it already took.
                if (listingColumnNamesToIgnore.Contains(lowerCaseColumnName.ToLower()))
                {
                    viewColumn.IsHidden = true;
                }
            }

            // Products come straight after Listing and use the same schema-read and hide pattern.
            whereClause = "ProductID = -1";
            DataTable productTable = GetEmptyDataTable(TableNamesEnum.Products, whereClause);
            // Hides the product key, Title, the custom-field column, the consignor, folder,
            // revision and merge links, the inventory totals and counts, and the product-reference
            // columns. All other product columns start visible.
            List<string> productColumnNamesToIgnore = new List<string>
            {
                ProductFieldsEnum.ProductID.ToString().ToLower(),
                ProductFieldsEnum.Title.ToString().ToLower(),
                ProductFieldsEnum.CFNamesAndValues.ToString().ToLower(),
                ProductFieldsEnum.ConsignorID.ToString().ToLower(),
                ProductFieldsEnum.ConsignorPolicyID.ToString().ToLower(),
                ProductFieldsEnum.FolderID.ToString().ToLower(),
                ProductFieldsEnum.MergedIntoProductID.ToString().ToLower(),
                ProductFieldsEnum.RevisedFromProductID.ToString().ToLower(),
                ProductFieldsEnum.RevisedIntoProductID.ToString().ToLower(),
                ProductFieldsEnum.TotalQtyInwards.ToString().ToLower(),
                ProductFieldsEnum.TotalQtySold.ToString().ToLower(),
                ProductFieldsEnum.TotalQtySoldAndShipped.ToString().ToLower(),
                ProductFieldsEnum.TotalQtyShippedReturned.ToString().ToLower(),
                ProductFieldsEnum.TotalQtyInStock.ToString().ToLower(),
                ProductFieldsEnum.TotalQtyScheduled.ToString().ToLower(),
                ProductFieldsEnum.TotalQtyActive.ToString().ToLower(),
                ProductFieldsEnum.TotalQtyToShip.ToString().ToLower(),
                ProductFieldsEnum.TotalQtyAvailableToList.ToString().ToLower(),
                ProductFieldsEnum.NumListings.ToString().ToLower(),
                ProductFieldsEnum.InventoryCountsUpdatedOn.ToString().ToLower(),
                ProductFieldsEnum.CISNameValueGroupID.ToString().ToLower(),
                ProductFieldsEnum.eBayProductReferenceID.ToString().ToLower(),
                ProductFieldsEnum.eBayProductID.ToString().ToLower(),
                ProductFieldsEnum.eBayProductDetailsURL.ToString().ToLower(),
                ProductFieldsEnum.OpeningQty.ToString().ToLower(),
                ProductFieldsEnum.InventoryID.ToString().ToLower(),
                ProductFieldsEnum.IsObsolete.ToString().ToLower(),
                ProductFieldsEnum.TrackInventory.ToString().ToLower()
            };
            // Numbering continues from where the Listing loop stopped.
            foreach (DataColumn col in productTable.Columns)
            {
                viewColumn = new ViewColumnDO
                {
                    TableName = TableNamesEnum.Products,
                    ColumnName = col.ColumnName,
                    DisplayIndex = colIndex++
                };
                viewColumns.Add(viewColumn);

                string lowerCaseColumnName = col.ColumnName.ToLower();
                if (productColumnNamesToIgnore.Contains(lowerCaseColumnName.ToLower()))
                {
                    viewColumn.IsHidden = true;
                }
            }

            // Listing templates are read from the AdTemplates table, keyed by TemplateID.
            whereClause = "TemplateID = -1";
            DataTable listingTemplateTable = GetEmptyDataTable(TableNamesEnum.AdTemplates, whereClause);
            // Only the template keys and Title are hidden; the rest of the template columns start
            // visible.
            List<string> templateColumnNamesToIgnore = new List<string>
            {
                ListingTemplateFieldsEnum.TemplateID.ToString().ToLower(),
                ListingTemplateFieldsEnum.BTTemplateID.ToString().ToLower(),
                ListingTemplateFieldsEnum.Title.ToString().ToLower()
            };
            foreach (DataColumn col in listingTemplateTable.Columns)
            {
                viewColumn = new ViewColumnDO
                {
                    TableName = TableNamesEnum.AdTemplates,
                    ColumnName = col.ColumnName,
                    DisplayIndex = colIndex++
                };
                viewColumns.Add(viewColumn);

                string lowerCaseColumnName = col.ColumnName.ToLower();
                if (templateColumnNamesToIgnore.Contains(lowerCaseColumnName.ToLower()))
                {
                    viewColumn.IsHidden = true;
                }
            }

            // Get Description Template name
            viewColumn = new ViewColumnDO
            {
                TableName = TableNamesEnum.ListingTemplates,
                ColumnName = "Description Template Title",
                DisplayIndex = colIndex++
            };
            // This entry is not read from any schema. It is tagged ListingTemplates, a different
            // TableNamesEnum value from the AdTemplates table read just above, and it sits between
            // the template and product description columns.
            viewColumns.Add(viewColumn);

            // ProductsDescription is keyed by ProductID, so it uses the same filter as Products.
            whereClause = "ProductID = -1";
            DataTable eBayTemplateTable = GetEmptyDataTable(TableNamesEnum.ProductsDescription, whereClause);
            // Only ProductID is hidden; it is named through ProductFieldsEnum because the column
            // name is the same in both tables.
            List<string> ebayProdTemplateColumnNamesToIgnore = new List<string>
            {
                ProductFieldsEnum.ProductID.ToString().ToLower()
            };
            foreach (DataColumn col in eBayTemplateTable.Columns)
            {
                viewColumn = new ViewColumnDO
                {
                    TableName = TableNamesEnum.ProductsDescription,
                    ColumnName = col.ColumnName,
                    DisplayIndex = colIndex++
                };
                viewColumns.Add(viewColumn);

                string lowerCaseColumnName = col.ColumnName.ToLower();
                if (ebayProdTemplateColumnNamesToIgnore.Contains(lowerCaseColumnName.ToLower()))
                {
                    viewColumn.IsHidden = true;
                }
            }

            // Consignor columns follow, read and hidden the same way.
            whereClause = "ConsignorID = -1";
            DataTable consignorTable = GetEmptyDataTable(TableNamesEnum.Consignors, whereClause);
            // Hides the key, address, phone, email, web page, notes and custom-field columns, so
            // mostly the consignor's naming columns remain visible by default.
            List<string> consignorColumnNamesToIgnore = new List<string>
            {
                ConsignorFieldsEnum.ConsignorID.ToString().ToLower(),
                ConsignorFieldsEnum.AddressLine1.ToString().ToLower(),
                ConsignorFieldsEnum.AddressLine2.ToString().ToLower(),
                ConsignorFieldsEnum.AddressLine3.ToString().ToLower(),
                ConsignorFieldsEnum.City.ToString().ToLower(),
                ConsignorFieldsEnum.State.ToString().ToLower(),
                ConsignorFieldsEnum.ZipCode.ToString().ToLower(),
                ConsignorFieldsEnum.Country.ToString().ToLower(),
                ConsignorFieldsEnum.Tel01.ToString().ToLower(),
                ConsignorFieldsEnum.Tel02.ToString().ToLower(),
                ConsignorFieldsEnum.Email01.ToString().ToLower(),
                ConsignorFieldsEnum.Email02.ToString().ToLower(),
                ConsignorFieldsEnum.WebPage.ToString().ToLower(),
                ConsignorFieldsEnum.BTConsignorID.ToString().ToLower(),
                ConsignorFieldsEnum.Notes.ToString().ToLower(),
                ConsignorFieldsEnum.CFNamesAndValues.ToString().ToLower()
            };
            foreach (DataColumn col in consignorTable.Columns)
            {
                viewColumn = new ViewColumnDO
                {
                    TableName = TableNamesEnum.Consignors,
                    ColumnName = col.ColumnName,
                    DisplayIndex = colIndex++
                };
                viewColumns.Add(viewColumn);

                string lowerCaseColumnName = col.ColumnName.ToLower();
                if (consignorColumnNamesToIgnore.Contains(lowerCaseColumnName.ToLower()))
                {
                    viewColumn.IsHidden = true;
                }
            }

            // Consignor policy columns follow, keyed by ConsignorPolicyID.
            whereClause = "ConsignorPolicyID = -1";
            DataTable consignorPolicyTable = GetEmptyDataTable(TableNamesEnum.ConsignorPolicies, whereClause);
            // Hides the key, the per-listing charge and the two date columns.
            List<string> consignorPolicyColumnNamesToIgnore = new List<string>
            {
                ConsignorPolicyFieldsEnum.ConsignorPolicyID.ToString().ToLower(),
                ConsignorPolicyFieldsEnum.AmountToChargeForEachListing.ToString().ToLower(),
                ConsignorPolicyFieldsEnum.DateCreated.ToString().ToLower(),
                ConsignorPolicyFieldsEnum.DateLastUpdated.ToString().ToLower()
            };
            foreach (DataColumn col in consignorPolicyTable.Columns)
            {
                viewColumn = new ViewColumnDO
                {
                    TableName = TableNamesEnum.ConsignorPolicies,
                    ColumnName = col.ColumnName,
                    DisplayIndex = colIndex++
                };
                viewColumns.Add(viewColumn);

                string lowerCaseColumnName = col.ColumnName.ToLower();
                if (consignorPolicyColumnNamesToIgnore.Contains(lowerCaseColumnName.ToLower()))
                {
                    viewColumn.IsHidden = true;
                }
            }

            // Storage location columns close the schema-based groups; every entry added after this
            // one uses a fixed name.
            whereClause = "LocationID = -1";
            DataTable storageLocationTable = GetEmptyDataTable(TableNamesEnum.StorageLocations, whereClause);
            // Both LocationID and LocationName start hidden, so only the table's remaining columns
            // are visible by default.
            List<string> storageLocationColumnNamesToIgnore = new List<string>
            {
                StorageLocationFieldsEnum.LocationID.ToString().ToLower(),
                StorageLocationFieldsEnum.LocationName.ToString().ToLower()
            };
            foreach (DataColumn col in storageLocationTable.Columns)
            {
                viewColumn = new ViewColumnDO
                {
                    TableName = TableNamesEnum.StorageLocations,
                    ColumnName = col.ColumnName,
                    DisplayIndex = colIndex++
                };
                viewColumns.Add(viewColumn);

                string lowerCaseColumnName = col.ColumnName.ToLower();
                if (storageLocationColumnNamesToIgnore.Contains(lowerCaseColumnName.ToLower()))
                {
                    viewColumn.IsHidden = true;
                }
            }

            //Folder Extended Columns
            viewColumn = new ViewColumnDO
            {
                TableName = TableNamesEnum.Folders,
                ColumnName = "Folder IDs",
                DisplayIndex = colIndex++,
                IsEditableInGrid = false
            };
            // The three folder entries are the only ones in this method that set IsEditableInGrid
            // to false; every other entry keeps ViewColumnDO's default for that property.
            viewColumns.Add(viewColumn);

            viewColumn = new ViewColumnDO
            {
                TableName = TableNamesEnum.Folders,
                ColumnName = "Folder Names",
                DisplayIndex = colIndex++,
                IsEditableInGrid = false
            };
            viewColumns.Add(viewColumn);

            viewColumn = new ViewColumnDO
            {
                TableName = TableNamesEnum.Folders,
                ColumnName = "Folder Paths",
                DisplayIndex = colIndex++,
                IsEditableInGrid = false
            };
            viewColumns.Add(viewColumn);


            // Three blocks of 24 add 72 picture columns: all of "Picture Loc1" to "Picture Loc24"
            // first, then URL1 to URL24, then Name1 to Name24. picNum runs from 0 to 23 and the
            // name uses picNum + 1, so numbering starts at 1. Changing the 24 in one loop but not
            // the others would make the blocks uneven.
            for (int picNum = 0; picNum < 24; picNum++)
            {
                viewColumn = new ViewColumnDO
                {
                    TableName = TableNamesEnum.ProductPictures,
                    ColumnName = "Picture Loc" + (picNum + 1),
                    DisplayIndex = colIndex++
                };
                viewColumns.Add(viewColumn);
            }
            // Second block: picture URLs, numbered 1 to 24, each following the last location
            // column.
            for (int picNum = 0; picNum < 24; picNum++)
            {

                viewColumn = new ViewColumnDO
                {
                    TableName = TableNamesEnum.ProductPictures,
                    ColumnName = "Picture URL" + (picNum + 1),
                    DisplayIndex = colIndex++
                };
                viewColumns.Add(viewColumn);
            }
            // Third block: picture names, numbered 1 to 24.
            for (int picNum = 0; picNum < 24; picNum++)
            {
                viewColumn = new ViewColumnDO
                {
                    TableName = TableNamesEnum.ProductPictures,
                    ColumnName = "Picture Name" + (picNum + 1),
                    DisplayIndex = colIndex++
                };
                viewColumns.Add(viewColumn);
            }

            // Each product custom field becomes its own column, named from its CFName cell. Their
            // number depends on the data, so every DisplayIndex after this point shifts when
            // custom fields are added or removed.
            DataTable customFieldTable = GetAllCustomFieldsOfType(CustomFieldTypeEnum.Product);
            // A null or empty result adds no columns, and the method goes on with the fixed
            // entries below.
            if (customFieldTable != null && customFieldTable.Rows.Count > 0)
            {
                foreach (DataRow row in customFieldTable.Rows)
                {
                    // row["CFName"] as string yields null when the cell is DBNull or not a string,
                    // and such a field is then listed with a null ColumnName.
                    viewColumn = new ViewColumnDO
                    {
                        TableName = TableNamesEnum.CustomFields,
                        ColumnName = row["CFName"] as string,
                        DisplayIndex = colIndex++
                    };
                    viewColumns.Add(viewColumn);
                }
            }

            // The category, store category and profile entries carry names, not IDs. Each is
            // tagged with the table the name belongs to.
            viewColumn = new ViewColumnDO
            {
                TableName = TableNamesEnum.eBayCategories,
                ColumnName = "PrimaryCategoryName",
                DisplayIndex = colIndex++
            };
            viewColumns.Add(viewColumn);

            viewColumn = new ViewColumnDO
            {
                TableName = TableNamesEnum.eBayCategories,
                ColumnName = "SecondaryCategoryName",
                DisplayIndex = colIndex++
            };
            viewColumns.Add(viewColumn);

            viewColumn = new ViewColumnDO
            {
                TableName = TableNamesEnum.StoreCategories,
                ColumnName = "StoreCategory1Name",
                DisplayIndex = colIndex++
            };
            viewColumns.Add(viewColumn);

            viewColumn = new ViewColumnDO
            {
                TableName = TableNamesEnum.StoreCategories,
                ColumnName = "StoreCategory2Name",
                DisplayIndex = colIndex++
            };
            viewColumns.Add(viewColumn);

            viewColumn = new ViewColumnDO
            {
                TableName = TableNamesEnum.eBayPaymentProfiles,
                ColumnName = "Payment Profile Name",
                DisplayIndex = colIndex++
            };
            viewColumns.Add(viewColumn);

            viewColumn = new ViewColumnDO
            {
                TableName = TableNamesEnum.eBayShippingProfiles,
                ColumnName = "Shipping Profile Name",
                DisplayIndex = colIndex++
            };
            viewColumns.Add(viewColumn);

            viewColumn = new ViewColumnDO
            {
                TableName = TableNamesEnum.eBayReturnPolicyProfiles,
                ColumnName = "Return Profile Name",
                DisplayIndex = colIndex++
            };
            viewColumns.Add(viewColumn);

            // Item specifics and compatibilities each take a single column, not one column per
            // specific or per compatibility.
            viewColumn = new ViewColumnDO
            {
                TableName = TableNamesEnum.ListingItemSpecifics,
                ColumnName = "Item Specifics",
                DisplayIndex = colIndex++
            };
            viewColumns.Add(viewColumn);

            viewColumn = new ViewColumnDO
            {
                TableName = TableNamesEnum.ListingCompatibilities,
                ColumnName = "Compatibilities",
                DisplayIndex = colIndex++
            };
            viewColumns.Add(viewColumn);

            // Seven variation columns follow, then three variation picture columns. Unlike listing
            // pictures, those are not numbered: there is one column for each kind.
            viewColumn = new ViewColumnDO
            {
                TableName = TableNamesEnum.ListingVariations,
                ColumnName = "Variation ID",
                DisplayIndex = colIndex++
            };
            viewColumns.Add(viewColumn);

            viewColumn = new ViewColumnDO
            {
                TableName = TableNamesEnum.ListingVariations,
                ColumnName = "Variation Price",
                DisplayIndex = colIndex++
            };
            viewColumns.Add(viewColumn);

            viewColumn = new ViewColumnDO
            {
                TableName = TableNamesEnum.ListingVariations,
                ColumnName = "Variation Original Price",
                DisplayIndex = colIndex++
            };
            viewColumns.Add(viewColumn);

            viewColumn = new ViewColumnDO
            {
                TableName = TableNamesEnum.ListingVariations,
                ColumnName = "Variation Quantity",
                DisplayIndex = colIndex++
            };
            viewColumns.Add(viewColumn);

            viewColumn = new ViewColumnDO
            {
                TableName = TableNamesEnum.ListingVariations,
                ColumnName = "Variation Quantity Sold",
                DisplayIndex = colIndex++
            };
            viewColumns.Add(viewColumn);

            viewColumn = new ViewColumnDO
            {
                TableName = TableNamesEnum.ListingVariations,
                ColumnName = "Variation SKU",
                DisplayIndex = colIndex++
            };
            viewColumns.Add(viewColumn);

            viewColumn = new ViewColumnDO
            {
                TableName = TableNamesEnum.ListingVariations,
                ColumnName = "Variation Specifics",
                DisplayIndex = colIndex++
            };
            viewColumns.Add(viewColumn);

            viewColumn = new ViewColumnDO
            {
                TableName = TableNamesEnum.ListingVariationPictures,
                ColumnName = "Variation Picture Locs",
                DisplayIndex = colIndex++
            };
            viewColumns.Add(viewColumn);

            viewColumn = new ViewColumnDO
            {
                TableName = TableNamesEnum.ListingVariationPictures,
                ColumnName = "Variation Picture URLs",
                DisplayIndex = colIndex++
            };
            viewColumns.Add(viewColumn);

            viewColumn = new ViewColumnDO
            {
                TableName = TableNamesEnum.ListingVariationPictures,
                ColumnName = "Variation Picture Name",
                DisplayIndex = colIndex++
            };
            viewColumns.Add(viewColumn);


            //Domestic Shipping 1-4
            viewColumn = new ViewColumnDO
            {
                TableName = TableNamesEnum.ListingShippingCostOverride,
                ColumnName = "Domestic Shipping Service1 Cost",
                DisplayIndex = colIndex++
            };
            // The domestic block covers services 1 to 4 in three passes: all costs, then all
            // additional costs, then all surcharges, 12 columns in all.
            viewColumns.Add(viewColumn);

            viewColumn = new ViewColumnDO
            {
                TableName = TableNamesEnum.ListingShippingCostOverride,
                ColumnName = "Domestic Shipping Service2 Cost",
                DisplayIndex = colIndex++
            };
            viewColumns.Add(viewColumn);

            viewColumn = new ViewColumnDO
            {
                TableName = TableNamesEnum.ListingShippingCostOverride,
                ColumnName = "Domestic Shipping Service3 Cost",
                DisplayIndex = colIndex++
            };
            viewColumns.Add(viewColumn);

            viewColumn = new ViewColumnDO
            {
                TableName = TableNamesEnum.ListingShippingCostOverride,
                ColumnName = "Domestic Shipping Service4 Cost",
                DisplayIndex = colIndex++
            };
            viewColumns.Add(viewColumn);

            viewColumn = new ViewColumnDO
            {
                TableName = TableNamesEnum.ListingShippingCostOverride,
                ColumnName = "Domestic Shipping Service1 Additional Cost",
                DisplayIndex = colIndex++
            };
            // Additional costs begin only after all four base costs; they are not interleaved
            // service by service.
            viewColumns.Add(viewColumn);

            viewColumn = new ViewColumnDO
            {
                TableName = TableNamesEnum.ListingShippingCostOverride,
                ColumnName = "Domestic Shipping Service2 Additional Cost",
                DisplayIndex = colIndex++
            };
            viewColumns.Add(viewColumn);

            viewColumn = new ViewColumnDO
            {
                TableName = TableNamesEnum.ListingShippingCostOverride,
                ColumnName = "Domestic Shipping Service3 Additional Cost",
                DisplayIndex = colIndex++
            };
            viewColumns.Add(viewColumn);

            viewColumn = new ViewColumnDO
            {
                TableName = TableNamesEnum.ListingShippingCostOverride,
                ColumnName = "Domestic Shipping Service4 Additional Cost",
                DisplayIndex = colIndex++
            };
            viewColumns.Add(viewColumn);

            viewColumn = new ViewColumnDO
            {
                TableName = TableNamesEnum.ListingShippingCostOverride,
                ColumnName = "Domestic Shipping Service1 Surcharge",
                DisplayIndex = colIndex++
            };
            // Surcharge columns exist only for domestic services; the international block below
            // has cost and additional cost only.
            viewColumns.Add(viewColumn);

            viewColumn = new ViewColumnDO
            {
                TableName = TableNamesEnum.ListingShippingCostOverride,
                ColumnName = "Domestic Shipping Service2 Surcharge",
                DisplayIndex = colIndex++
            };
            viewColumns.Add(viewColumn);

            viewColumn = new ViewColumnDO
            {
                TableName = TableNamesEnum.ListingShippingCostOverride,
                ColumnName = "Domestic Shipping Service3 Surcharge",
                DisplayIndex = colIndex++
            };
            viewColumns.Add(viewColumn);

            viewColumn = new ViewColumnDO
            {
                TableName = TableNamesEnum.ListingShippingCostOverride,
                ColumnName = "Domestic Shipping Service4 Surcharge",
                DisplayIndex = colIndex++
            };
            viewColumns.Add(viewColumn);

            //International 1-5
            viewColumn = new ViewColumnDO
            {
                TableName = TableNamesEnum.ListingShippingCostOverride,
                ColumnName = "International Shipping Service1 Cost",
                DisplayIndex = colIndex++
            }; viewColumns.Add(viewColumn);

            // The international block covers services 1 to 5 with cost and additional cost, 10
            // columns in all. Service 1's cost entry is built and added on a single line just
            // above.
            viewColumn = new ViewColumnDO
            {
                TableName = TableNamesEnum.ListingShippingCostOverride,
                ColumnName = "International Shipping Service2 Cost",
                DisplayIndex = colIndex++
            };
            viewColumns.Add(viewColumn);

            viewColumn = new ViewColumnDO
            {
                TableName = TableNamesEnum.ListingShippingCostOverride,
                ColumnName = "International Shipping Service3 Cost",
                DisplayIndex = colIndex++
            };
            viewColumns.Add(viewColumn);

            viewColumn = new ViewColumnDO
            {
                TableName = TableNamesEnum.ListingShippingCostOverride,
                ColumnName = "International Shipping Service4 Cost",
                DisplayIndex = colIndex++
            };
            viewColumns.Add(viewColumn);

            viewColumn = new ViewColumnDO
            {
                TableName = TableNamesEnum.ListingShippingCostOverride,
                ColumnName = "International Shipping Service5 Cost",
                DisplayIndex = colIndex++
            };
            viewColumns.Add(viewColumn);

            viewColumn = new ViewColumnDO
            {
                TableName = TableNamesEnum.ListingShippingCostOverride,
                ColumnName = "International Shipping Service1 Additional Cost",
                DisplayIndex = colIndex++
            };
            viewColumns.Add(viewColumn);

            viewColumn = new ViewColumnDO
            {
                TableName = TableNamesEnum.ListingShippingCostOverride,
                ColumnName = "International Shipping Service2 Additional Cost",
                DisplayIndex = colIndex++
            };
            viewColumns.Add(viewColumn);

            viewColumn = new ViewColumnDO
            {
                TableName = TableNamesEnum.ListingShippingCostOverride,
                ColumnName = "International Shipping Service3 Additional Cost",
                DisplayIndex = colIndex++
            };
            viewColumns.Add(viewColumn);

            viewColumn = new ViewColumnDO
            {
                TableName = TableNamesEnum.ListingShippingCostOverride,
                ColumnName = "International Shipping Service4 Additional Cost",
                DisplayIndex = colIndex++
            };
            viewColumns.Add(viewColumn);

            viewColumn = new ViewColumnDO
            {
                TableName = TableNamesEnum.ListingShippingCostOverride,
                ColumnName = "International Shipping Service5 Additional Cost",
                DisplayIndex = colIndex++
            };
            viewColumns.Add(viewColumn);

            // The list is already ordered by DisplayIndex, because entries are added in the same
            // order the counter rises.
            return viewColumns;
        }
        /// <summary>
        /// Builds the columns offered for a sales export from the tables that the sales grid reads
        /// (GetTransactionsViewSQLFromClause), in its join order: line item, order, listing,
        /// product, listing rule and shipping address. Every column of each table is listed in
        /// table order, none hidden, and one running counter gives every column its DisplayIndex.
        /// </summary>
        public List<ViewColumnDO> GetListOfAvailableColumnsForExportOfSales()
        {
            List<ViewColumnDO> viewColumns = new List<ViewColumnDO>();

            // Shared by all six tables, so numbering carries on from one table into the next
            // instead of restarting at 0.
            int colIndex = 0;
            // Each filter is on the table's key and matches no row, so only the columns are read.
            var tablesAndWhereClauses = new (TableNamesEnum Table, string WhereClause)[]
            {
                (TableNamesEnum.Transactions, "OrderLineItemID IS NULL"),
                (TableNamesEnum.Orders, "OrderID IS NULL"),
                (TableNamesEnum.Listing, "ListingID = -1"),
                (TableNamesEnum.Products, "ProductID = -1"),
                (TableNamesEnum.ListingRules, "ListingID = -1"),
                (TableNamesEnum.Addresses, "AddressID IS NULL")
            };
            // Each tuple is deconstructed into the table and its filter. The array order fixes the
            // order of the columns in the result.
            foreach (var (table, whereClause) in tablesAndWhereClauses)
            {
                // GetEmptyDataTable runs one query per table, six in all; only the returned
                // Columns are used.
                foreach (DataColumn col in GetEmptyDataTable(table, whereClause).Columns)
                {
                    // There is no ignore list here, so every entry keeps ViewColumnDO's default
                    // IsHidden. No fixed extra columns are added after the schema columns either.
                    viewColumns.Add(new ViewColumnDO
                    {
                        TableName = table,
                        ColumnName = col.ColumnName,
                        DisplayIndex = colIndex++
                    });
                }
            }

            return viewColumns;
        }
        /// <summary>
        /// Returns eBayItemID and eBayUserID of Listing rows that have no FeeXML, skipping item IDs
        /// that start with 'WL-' and item IDs already present as an ItemID in AccountEntries. A
        /// maxItemsToFetch above 0 caps the number of rows; 0 or a negative value returns every
        /// match.
        /// </summary>
        public DataTable GetAlleBayItemIDsWithouteBayFees(long maxItemsToFetch = 0)
        {
            string sql;

            if (maxItemsToFetch > 0)
            {
                // The cap is a long written into the SQL text, not a parameter; with 50 the query
                // begins "SELECT TOP 50 eBayItemID". There is no ORDER BY, so SQL Server picks
                // which matching rows fill the cap.
                sql = "SELECT TOP " + maxItemsToFetch.ToString() + " eBayItemID, eBayUserID FROM " + Common.TableNamesEnum.Listing + " WHERE FeeXML IS NULL AND eBayItemID NOT LIKE 'WL-%' AND eBayItemID NOT IN (SELECT DISTINCT ItemID"
                    + " FROM AccountEntries)";

            }
            else
            {
                // This is the same query without TOP.
                sql = "SELECT eBayItemID, eBayUserID FROM " + Common.TableNamesEnum.Listing + " WHERE FeeXML IS NULL AND eBayItemID NOT LIKE 'WL-%' AND eBayItemID NOT IN (SELECT DISTINCT ItemID"
                               + " FROM AccountEntries)";
            }
            // Passes null for the parameters, since neither query has placeholders.
            return ExecuteSelectSQL(sql, null);
        }
        /// <summary>
        /// Returns true when at least one Listing row has this eBayItemID. A null or empty result
        /// counts as not found.
        /// </summary>
        public bool IsItemInDb(string itemID)
        {
            string sql = "SELECT COALESCE(COUNT(*),0) FROM " + Common.TableNamesEnum.Listing + " WHERE eBayItemID = @p1";

            DbParameter[] parameters = GetDbParameters(1);
            int currParamNum = 0;
            // The item ID is bound as @p1 rather than written into the SQL text.
            parameters[currParamNum++].Value = itemID;

            DataTable resultTable = this.ExecuteSelectSQL(sql, parameters);
            if (resultTable == null || resultTable.Rows.Count == 0)
            {
                return false;
            }
            // COUNT(*) is read through Convert.ToInt64 and compared with 0, so three rows with the
            // same item ID still give true.
            return Convert.ToInt64(resultTable.Rows[0][0]) > 0;
        }
        /// <summary>
        /// Counts the ListingTemplates rows tied to the product; returns 0 when no table or row
        /// comes back.
        /// </summary>
        public int GetCountOfListingTemplatesForProduct(long productID)
        {
            string sql = "SELECT COALESCE(COUNT(*),0) FROM " + Common.TableNamesEnum.ListingTemplates + " WHERE ProductID = @p1";

            DbParameter[] parameters = GetDbParameters(1);
            int currParamNum = 0;
            parameters[currParamNum++].Value = productID;

            DataTable resultTable = this.ExecuteSelectSQL(sql, parameters);
            if (resultTable == null || resultTable.Rows.Count == 0)
            {
                return 0;
            }
            return Convert.ToInt32(resultTable.Rows[0][0]);
        }
        public DataTable GetAllListingTemplates(bool includeArchived)
        {
            string sql = "SELECT * FROM " + Common.TableNamesEnum.ListingTemplates;
            DbParameter[] parameters = null;
            if (!includeArchived)
            {
                sql += " WHERE IsArchived = @p1";

                parameters = this.GetDbParameters(1);
                int currParamNum = 0;
                // The parameter array is created only in this branch; in the other branch it stays
                // null to match the SQL, which then has no placeholder.
                parameters[currParamNum++].Value = false;
            }
            
            return ExecuteSelectSQL(sql, parameters);
        }
        /// <summary>
        /// Returns products that no listing and no listing template refers to. UNION merges the two
        /// ID lists before the NOT IN check; rows without a ProductID are left out of them, as a NULL
        /// in the list would make NOT IN match no product.
        /// </summary>
        public DataTable GetAllUnusedProducts()
        {
            string sql = "SELECT * FROM " + Common.TableNamesEnum.Products + " WHERE ProductID"
                + " NOT IN (SELECT ProductID"
                + " FROM " + Common.TableNamesEnum.Listing + " WHERE ProductID IS NOT NULL"
                + " UNION SELECT ProductID"
                + " FROM " + Common.TableNamesEnum.ListingTemplates + " WHERE ProductID IS NOT NULL)";
            // Called without a parameter array, since the query has no placeholders.
            return ExecuteSelectSQL(sql);
        }
        /// <summary>
        /// Counts the Listing rows that use the product; returns 0 when no table or row comes back.
        /// GetCntOfListingsUsingProduct runs the same query.
        /// </summary>
        public int GetCountOfListingsForProduct(long productID)
        {
            string sql = "SELECT COALESCE(COUNT(*),0) FROM " + Common.TableNamesEnum.Listing + " WHERE ProductID = @p1";

            DbParameter[] parameters = GetDbParameters(1);
            int currParamNum = 0;
            parameters[currParamNum++].Value = productID;

            DataTable resultTable = this.ExecuteSelectSQL(sql, parameters);
            if (resultTable == null || resultTable.Rows.Count == 0)
            {
                return 0;
            }
            return Convert.ToInt32(resultTable.Rows[0][0]);
        }
        /// <summary>
        /// Writes the best offer count and amount to every Listing row with this eBayItemID. If no
        /// row matches, nothing changes and no error is raised here.
        /// </summary>
        private void UpdateListingBestOfferCount(string eBayItemID, int bestOfferCount, double bestOfferPrice)
        {
            string sql = "UPDATE " + Common.TableNamesEnum.Listing + " SET BestOfferCount = @p1, BestOfferAmount = @p2 WHERE eBayItemID = @p3";

            DbParameter[] parameters = GetDbParameters(3);
            int currParamNum = 0;
            // Values are filled in placeholder order: @p1 is the count, @p2 the amount and @p3 the
            // item ID. Reordering these lines without changing the SQL would swap the stored
            // values.
            parameters[currParamNum++].Value = bestOfferCount;
            parameters[currParamNum++].Value = bestOfferPrice;
            parameters[currParamNum++].Value = eBayItemID;
            
            this.ExecuteSQL(sql, parameters);
        }

        /// <summary>
        /// Lists the distinct category IDs used as primary or secondary category by listings on one
        /// site. UNION removes duplicates across both branches, so an ID that is primary on one
        /// listing and secondary on another appears once. The result column is named CategoryID
        /// after the first branch's alias.
        /// </summary>
        public DataTable GetAllCategoriesInUse(eBayAPIManager.ebaySvc.SiteCodeType siteCode)
        {
            string sql = "SELECT PrimaryCategoryID As CategoryID FROM Listing WHERE Site = @p1 AND PrimaryCategoryID IS NOT NULL"
                + " UNION SELECT SecondaryCategory_CategoryID FROM Listing WHERE Site = @p2 AND SecondaryCategory_CategoryID IS NOT NULL";

            // Each branch has its own placeholder, so the site code's enum name is bound twice.
            DbParameter[] parameters = GetDbParameters(2);
            int currParamNum = 0;
            parameters[currParamNum++].Value = siteCode.ToString();
            parameters[currParamNum++].Value = siteCode.ToString();
            DataTable resultsTable = ExecuteSelectSQL(sql, parameters);
            // Renames the returned table to Listing.
            resultsTable.TableName = Common.TableNamesEnum.Listing.ToString();
            return resultsTable;
        }

        /// <summary>
        /// Sums Quantity over the product's listings that have not started. Those are listings
        /// whose item ID begins with 'WL-' and whose WLScheduleProcessedOn is still NULL, or
        /// listings whose StartTime is later than the current UTC time.
        /// </summary>
        public int GetQtyScheduled(long productID)
        {
            // Read once and bound as @p2; a StartTime after this moment counts as scheduled.
            DateTime nowTime = DateTime.UtcNow;
            string sql = "SELECT SUM(Quantity) FROM " + Common.TableNamesEnum.Listing + " WHERE ProductID = @p1 AND ((eBayItemID LIKE 'WL-%' AND WLScheduleProcessedOn IS NULL) OR (StartTime > @p2))";

            DbParameter[] parameters = GetDbParameters(2);
            int currParamNum = 0;
            parameters[currParamNum++].Value = productID;
            parameters[currParamNum++].Value = nowTime;

            DataTable resultTable = this.ExecuteSelectSQL(sql, parameters);
            try
            {
                // When no listing matches, SUM returns NULL, which arrives as DBNull.
                // Convert.ToInt32 throws on it, the empty catch swallows the error, and the method
                // returns 0. A null table or a missing row ends the same way, because those
                // accesses are also inside the try.
                return Convert.ToInt32(resultTable.Rows[0][0]);
            }
            catch (Exception)
            {
            }
            return 0;
        }

        /// <summary>
        /// Sums the unsold quantity, Quantity - QuantitySold, over the product's listings whose
        /// status is Active and whose StartTime to EndTime window contains the current UTC time.
        /// For example, two such listings with 5 listed and 2 sold, and 3 listed and 0 sold, give 3
        /// + 3 = 6.
        /// </summary>
        public int GetQtyActive(long productID)
        {
            // The Active status is written into the SQL text from the enum name; only the product
            // and the two times are parameters.
            string sql = "SELECT SUM(Quantity - QuantitySold) FROM " + Common.TableNamesEnum.Listing + " WHERE ProductID = @p1 AND StartTime <= @p2 AND EndTime >= @p3 AND ListingStatus = '" + eBayAPIManager.ebaySvc.ListingStatusCodeType.Active.ToString() + "'";

            DbParameter[] parameters = GetDbParameters(3);
            int currParamNum = 0;
            parameters[currParamNum++].Value = productID;
            parameters[currParamNum++].Value = DateTime.UtcNow;
            parameters[currParamNum++].Value = DateTime.UtcNow;

            DataTable resultTable = this.ExecuteSelectSQL(sql, parameters);
            try
            {
                // As in GetQtyScheduled, a NULL sum or a missing table or row is caught here and
                // turned into 0.
                return Convert.ToInt32(resultTable.Rows[0][0]);
            }
            catch (Exception)
            {
            }
            return 0;
        }

        public string GetCountOfListingsWithStatusWhereClause(eBayAPIManager.ebaySvc.ListingStatusCodeType listingStatus, SiteCodeType? siteCode)
        {
            //Add Where clause
            return "ListingStatus = @p1 AND " + ((siteCode.HasValue) ? "Site = @p2" : "1 = 1");
        }

        /// <summary>
        /// Counts the Listing rows that match GetCountOfScheduledListingsWhereClause(true, true).
        /// The table is given the alias from GetTablePrefix, the same way
        /// GetAllListingsThatAreEndedButHaveActiveStatus qualifies its columns.
        /// </summary>
        public int GetCountOfWLScheduledListings()
        {
            int count = 0;
            string tablePrefix = GetTablePrefix(TableNamesEnum.Listing);
            string sql = "SELECT COALESCE(COUNT(*),0) FROM " + TableNamesEnum.Listing + " " + tablePrefix + " WHERE " + GetCountOfScheduledListingsWhereClause(true, true);

            // No parameters are passed, so the where clause built above must carry no
            // placeholders.
            DataTable resultTable = this.ExecuteSelectSQL(sql, null);
            if (resultTable != null && resultTable.Rows.Count > 0)
            {
                count = Convert.ToInt32(resultTable.Rows[0][0]);
            }
            return count;
        }
        /// <summary>
        /// Runs the same query as GetCountOfListingsForProduct; cnt stays 0 when no table or row
        /// comes back.
        /// </summary>
        public int GetCntOfListingsUsingProduct(long productID)
        {
            int cnt = 0;
            string sql = "SELECT COALESCE(COUNT(*),0) FROM " + TableNamesEnum.Listing + " WHERE ProductID = @p1";

            DbParameter[] parameters = GetDbParameters(1);
            int currParamNum = 0;
            parameters[currParamNum++].Value = productID;

            DataTable resultTable = this.ExecuteSelectSQL(sql, parameters);
            if (resultTable != null && resultTable.Rows.Count > 0)
            {
                cnt = Convert.ToInt32(resultTable.Rows[0][0]);
            }
            return cnt;

        }
        /// <summary>
        /// Finds listings still marked Active whose EndTime has passed. Only accounts listed in
        /// eBaySellerAccounts are included, and only rows with no BaseListingID. Results are
        /// ordered by EndTime ascending, so when maxListingsToProcess is set, the listings that
        /// ended longest ago are taken first.
        /// </summary>
        public DataTable GetAllListingsThatAreEndedButHaveActiveStatus(long maxListingsToProcess = 0)
        {
            // l is the table alias used to qualify EndTime, ListingStatus and BaseListingID;
            // eBayItemID, eBayUserID and ProductID stay unqualified.
            string l = GetTablePrefix(TableNamesEnum.Listing);
            string max = "";
            if (maxListingsToProcess > 0)
            {
                // A value of 25 gives "TOP (25)". With 0 or less, max stays empty and the SELECT
                // has no cap.
                max = "TOP (" + maxListingsToProcess.ToString() + ")";
            }
            string sql = "SELECT " + max + " eBayItemID, eBayUserID, ProductID"
                + " FROM " + TableNamesEnum.Listing + " " + l + " " + Common.SharedNonUIConstantsType.WHERE
                + l + ".EndTime < @p1"
                + " AND " + l + ".ListingStatus = '" + eBayAPIManager.ebaySvc.ListingStatusCodeType.Active.ToString() + "' AND eBayUserID IN (SELECT UserID FROM " + TableNamesEnum.eBaySellerAccounts + ")"
                + " AND " + l + ".BaseListingID IS NULL ORDER BY " + l + ".EndTime";

            DbParameter[] parameters = GetDbParameters(1);
            // @p1 is the only placeholder: the current UTC time that EndTime must fall before.
            parameters[0].Value = DateTime.UtcNow;
            return ExecuteSelectSQL(sql, parameters);
        }
        /// <summary>
        /// Sets the UPC of one product. A failed update is written to the console and not rethrown,
        /// so the caller gets no sign that it failed.
        /// </summary>
        private void UpdateUPCForProduct(long productID, string upc)
        {
            string sql = "UPDATE " + TableNamesEnum.Products + " SET UPC = @p1 WHERE ProductID = @p2";

            DbParameter[] parameters = GetDbParameters(2);
            int currParamNum = 0;
            // @p1 is the UPC and @p2 the product key, in the order the SQL uses them.
            parameters[currParamNum++].Value = upc;
            parameters[currParamNum++].Value = productID;

            try
            {
                ExecuteSQL(sql, parameters);
            }
            catch (Exception)
            {
                Console.WriteLine("Failed to update UPC: " + upc + " for Product ID: " + productID.ToString());
            }
        }
        /// <summary>
        /// Returns each distinct Country, PostalCode and Location combination found on listings.
        /// DISTINCT treats NULLs as equal, so listings with the same country and location and no
        /// postal code collapse into one row. These triples are the same ones
        /// FindOrCreateStorageLocationID and UpdateListingsLocationID take.
        /// </summary>
        public DataTable GetAllUniqueStorageLocations()
        {
            string sql = "SELECT DISTINCT " + ListingFieldsEnum.Country + ", " + ListingFieldsEnum.PostalCode + ", " + ListingFieldsEnum.Location + " FROM " + TableNamesEnum.Listing;

            DataTable resultsTable = ExecuteSelectSQL(sql, null);
            resultsTable.TableName = Common.TableNamesEnum.Listing.ToString();
            return resultsTable;
        }
        /// <summary>
        /// Sets StorageLocationID on every listing whose Country, PostalCode and Location match the
        /// given storage location, then saves through SaveChanges and returns its result. Returns
        /// false without touching the database when the object is null or Country is blank.
        /// </summary>
        public bool UpdateListingsLocationID(StorageLocationDO storageLocationDO)
        {
            if (storageLocationDO == null)
            {
                return false;
            }
            if (string.IsNullOrWhiteSpace(storageLocationDO.Country))
            {
                return false;
            }

            // Country is always @p1; the optional fields take the next numbers in order.
            string sql = "SELECT * FROM " + TableNamesEnum.Listing + " WHERE " + ListingFieldsEnum.Country + " = @p1"; 
            int currParamNum = 1;

            // A null PostalCode is matched with IS NULL, because = NULL matches no row in SQL. An
            // empty string is not null, so it is compared with =.
            if (storageLocationDO.PostalCode != null)
            {
                sql += " AND " + ListingFieldsEnum.PostalCode + " = @p" + (currParamNum + 1).ToString();
                currParamNum++;
            }
            else
            {
                sql += " AND " + ListingFieldsEnum.PostalCode + " IS NULL";
            }
            if (storageLocationDO.Location != null)
            {
                // For example, with PostalCode null and Location set, "PostalCode IS NULL" is
                // added, Location takes @p2, and currParamNum ends at 2. With both set, they take
                // @p2 and @p3 and currParamNum ends at 3.
                sql += " AND " + ListingFieldsEnum.Location + " = @p" + (currParamNum + 1).ToString();
                currParamNum++;
            }
            else
            {
                sql += " AND " + ListingFieldsEnum.Location + " IS NULL";
            }
            
            // currParamNum now equals the number of placeholders, so the array is exactly as long
            // as the SQL needs.
            DbParameter[] parameters = GetDbParameters(currParamNum);
            int currIndex = 0;
            // Values are filled using the same null checks as above, so each value lands on the
            // placeholder it was numbered for.
            parameters[currIndex++].Value = storageLocationDO.Country;
            if (storageLocationDO.PostalCode != null)
            {
                parameters[currIndex++].Value = storageLocationDO.PostalCode;
            }
            if (storageLocationDO.Location != null)
            {
                parameters[currIndex++].Value = storageLocationDO.Location;
            }
            DataTable resultTable = this.ExecuteSelectSQL(sql, parameters);

            // Matching rows are read with SELECT * and changed in memory; SaveChanges then writes
            // them back to the Listing table. When nothing matched, the loop does nothing and
            // SaveChanges gets an empty table.
            foreach (DataRow row in resultTable.Rows)
            {
                row[ListingFieldsEnum.StorageLocationID.ToString()] = storageLocationDO.LocationID;
            }
            return SaveChanges(resultTable, TableNamesEnum.Listing.ToString(), "");
        }
        /// <summary>
        /// Returns the LocationID of the storage location with this country, postal code and
        /// location, and creates one when GetStorageLocation finds none. If creating it throws, the
        /// error is swallowed and 0 is returned.
        /// </summary>
        public long FindOrCreateStorageLocationID(string country, string postalCode, string location)
        {
            long locationID = 0;
            DataTable sLocation = GetStorageLocation(country, postalCode, location);
            if (sLocation != null && sLocation.Rows.Count > 0)
            { 
                // If several rows match, the first one's ID is used.
                locationID = Convert.ToInt64(sLocation.Rows[0][StorageLocationFieldsEnum.LocationID.ToString()]);
                return locationID;
            }
            try
            {
                StorageLocationDO storageLocationDO = new StorageLocationDO() { Country = country, PostalCode = postalCode, Location = location };
                // The generated name embeds all three parts, and a null postal code or location
                // adds nothing to it. Country "FR", postal code "75001" and no location give
                // "Country:FR, PostalCode: 75001, Location: ".
                storageLocationDO.LocationName = "Country:" + storageLocationDO.Country + ", PostalCode: " + storageLocationDO.PostalCode + ", Location: " + (storageLocationDO.Location ?? string.Empty);
                this.SaveStorageLocation(storageLocationDO);
                // LocationID is read back from the same object after SaveStorageLocation returns.
                locationID = storageLocationDO.LocationID;
            }
            catch (Exception)
            {
            }
            return locationID;
        }
    }
}
