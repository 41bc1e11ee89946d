/*
 * Saves an eBay listing's compatibilities and a listing template's fields, item specifics,
 * compatibilities and variations to SQL Server, and also provides listing and product counts, a
 * view delete and an item-specifics name lookup for export. Each collection save selects the rows
 * stored under one parent id into a DataTable and adds a temporary Deleted column. It then matches
 * every incoming item to a loaded row or a new one, clears the flag on each matched row and sets
 * its fields. Finally it drops the helper column and passes the table to SaveChanges. The
 * overloads taking an out MySqlResponseType record performance inputs, call the matching worker
 * overload and turn any exception into HandleException plus a false result.
 */
using Azure.Core;
using Azure.Identity;
using Azure.Security.KeyVault.Secrets;
using Microsoft.Azure.Cosmos;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Common;
using DataObject;
using Common.DataObject;
using static Common.UtilsType;
using eBayAPIManager.ebaySvc;
using Microsoft.Azure.Cosmos.Linq;
using System.Text;
using System.Linq;
using System.Web;

namespace DatabaseManager
{
    /// <summary>
    /// A version of IDatabaseManagerType that works with MS SQL Server
    /// </summary>
    public abstract partial class BaseSQLServerDatabaseManagerType : IDatabaseManager
    {
        #region Listing

        #region Item Specifics

        /// <summary>
        /// Unlike the other wrappers here, this one reads Count with no null check, so the list
        /// must not be null, and it hands the performance data to SavePerformanceData in finally
        /// instead of only timing it.
        /// </summary>
        private bool SaveListingsItemSpecifics(out MySqlResponseType mySqlResponse, List<EBayListingItemSpecificsDOType> listingItemSpecifics, long listingID)
        {
            mySqlResponse = new MySqlResponseType();

            mySqlResponse.PerformanceDataObject.EntityName = EntityNameEnum.SaveListingItemSpecifics;
            mySqlResponse.PerformanceDataObject.AddInput("Number of Item Specifics", listingItemSpecifics.Count.ToString());

            try
            {
                // Delegates to the (listingID, list) overload; its result is returned unless it
                // throws, in which case the catch runs and the method falls through to false.
                return SaveListingsItemSpecifics(listingID, listingItemSpecifics);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
            finally
            {
                // Runs on success and on failure alike, so every call that got past the input
                // logging records its performance data.
                SavePerformanceData(mySqlResponse.PerformanceDataObject);
            }

            return false;
        }

        #endregion
        #region Listing Compatibility

        /// <summary>
        /// Wraps the compatibility worker with performance logging; a null list records "none" and
        /// counts as success without touching the database.
        /// </summary>
        private bool SaveListingsCompatibilities(out MySqlResponseType mySqlResponse, List<EBayListingCompatibilityDOType> listingsCompatibilities, long listingID)
        {
            mySqlResponse = new MySqlResponseType();

            mySqlResponse.PerformanceDataObject.EntityName = EntityNameEnum.SaveListingsCompatibilities;
            mySqlResponse.PerformanceDataObject.AddInput("Number of Listing Compatibilities", listingsCompatibilities != null ? listingsCompatibilities.Count.ToString() : "none");

            // Returns before the timer starts, so a null list leaves TotalExecutionTimeInMS unset.
            if (listingsCompatibilities == null) return true;

            DateTime startDateTime = DateTime.UtcNow;

            try
            {
                return SaveListingsCompatibilities(listingsCompatibilities, listingID);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
            finally
            {
                // Only the elapsed time is stored on the response here; nothing in this method
                // saves the performance data, so that is left to whoever reads the out parameter.
                mySqlResponse.PerformanceDataObject.TotalExecutionTimeInMS = (DateTime.UtcNow - startDateTime).TotalMilliseconds;
            }

            return false;

        }

        /// <summary>
        /// Syncs the ListingCompatibilities rows of one listing with the given list: matched rows
        /// are updated, unmatched items become new rows, and loaded rows that no item matches keep
        /// the Deleted state set when the helper column was added.
        /// </summary>
        private bool SaveListingsCompatibilities(List<EBayListingCompatibilityDOType> listingCompatibilities, long listingID)
        {
            // The table name is inlined from the enum, while the listing id goes in as a
            // parameter.
            string sql = "SELECT * FROM " + TableNamesEnum.ListingCompatibilities.ToString() + " WHERE ListingID = @p1";
            var parms = GetDbParameters(1);
            parms[0].Value = listingID;
            DataTable dataTable = ExecuteSelectSQL(sql, parms);

            // Set the primary key on the table, if possible
            DataColumn[] keyColumns = new DataColumn[1];
            // Names and values are the intended unique key; if the loaded rows hold duplicates or
            // nulls in that column, the assignment below throws, and the table keeps no key.
            keyColumns[0] = dataTable.Columns["CompatibilityNamesAndValues"];
            try
            {
                // When this fails, PrimaryKey stays an empty array, which turns off the names-only
                // fallback match further down.
                dataTable.PrimaryKey = keyColumns;
            }
            catch (Exception ex) { }

            // Remove any not found rows by setting deleted = 1

            // First, Add new column so we can do a bulk del at the end
            DataColumn deletedColumn = AddDeletedColumnToTable(dataTable);

            foreach (EBayListingCompatibilityDOType eBayListingCompatibilityDO in listingCompatibilities)
            {
                string sqlFind = string.Empty;
                string compatibilityNotes = string.Empty;

                // Builds a DataTable.Select filter from four cases of blank or set
                // names-and-values and notes; a single quote is doubled for the filter syntax, so
                // "Ford's" is matched as 'Ford''s'.
                if (!string.IsNullOrWhiteSpace(eBayListingCompatibilityDO.CompatibilityNamesAndValues))
                {
                    if (!string.IsNullOrWhiteSpace(eBayListingCompatibilityDO.CompatibilityNotes))
                    {
                        // Notes are HTML-decoded before matching and storing, so "A &amp; B" is
                        // compared and saved as "A & B".
                        compatibilityNotes = System.Web.HttpUtility.HtmlDecode(eBayListingCompatibilityDO.CompatibilityNotes);
                        // Blank or whitespace-only text is treated as absent, so it is matched
                        // with IS NULL rather than by value.
                        sqlFind = string.Format("CompatibilityNamesAndValues = '{0}' AND CompatibilityNotes = '{1}'",
                                eBayListingCompatibilityDO.CompatibilityNamesAndValues.Replace("'", "''"),
                                compatibilityNotes.Replace("'", "''"));
                    }
                    else
                        sqlFind = string.Format("CompatibilityNamesAndValues = '{0}' AND CompatibilityNotes IS NULL",
                                eBayListingCompatibilityDO.CompatibilityNamesAndValues.Replace("'", "''"));
                }
                else
                {
                    // In this branch and the next, compatibilityNotes is never assigned, so the
                    // notes field is later set to the empty string.
                    if (!string.IsNullOrWhiteSpace(eBayListingCompatibilityDO.CompatibilityNotes))
                        sqlFind = string.Format("CompatibilityNamesAndValues IS NULL AND CompatibilityNotes = '{0}'",
                                eBayListingCompatibilityDO.CompatibilityNotes.Replace("'", "''"));
                    else
                        sqlFind = "CompatibilityNamesAndValues IS NULL AND CompatibilityNotes IS NULL";
                }

                // Select also sees rows added earlier in this loop, so a repeated item finds the
                // row created for its first occurrence instead of adding another.
                DataRow[] rowsFound = dataTable.Select(sqlFind);
                // With the key set, a row of the same names and values but other notes is that
                // compatibility, and takes the new notes.
                if (rowsFound.Length == 0 && dataTable.PrimaryKey.Length > 0 && !string.IsNullOrWhiteSpace(eBayListingCompatibilityDO.CompatibilityNamesAndValues))
                {
                    rowsFound = dataTable.Select(string.Format("CompatibilityNamesAndValues = '{0}'", eBayListingCompatibilityDO.CompatibilityNamesAndValues.Replace("'", "''")));
                }

                DataRow row;
                bool isNew = false;
                // When several rows match, only the first is used.
                if (rowsFound.Length > 0)
                {
                    row = rowsFound[0];
                }
                else
                {
                    // NewRow only creates a detached row with the table's schema; it joins the
                    // table only through Rows.Add below.
                    row = dataTable.NewRow();
                    isNew = true;
                }

                // SET DELETED TO FALSE
                // Assumption: We have changes, and are going to update the DB about this change,
                // so caller must end up closing this DS, or we will end up with false DB state.
                row[deletedColumn] = false;
                // Resetting a loaded row to Unchanged after the Deleted mark means the helper
                // column edit alone does not make it Modified. Only the field assignments below
                // can mark it for update. A row added earlier in this loop keeps its insert.
                if (!isNew && row.RowState != DataRowState.Added)
                {
                    row.AcceptChanges();
                }

                // ListingID is set even on matched rows, which already hold the same id from the
                // select.
                SetFieldValue(row, "ListingID", listingID);
                SetFieldValue(row, "CompatibilityNamesAndValues", eBayListingCompatibilityDO.CompatibilityNamesAndValues);
                // Stores the decoded notes, so the same notes sent again match the stored row on
                // the next save.
                SetFieldValue(row, "CompatibilityNotes", compatibilityNotes);

                // A row that the key refuses is caught here, and that entry is not added.
                if (isNew)
                {
                    try
                    {
                        dataTable.Rows.Add(row);
                    }
                    catch (Exception ex)
                    {
                    }
                }
            }

            // The helper column has to be gone before the save, since the database table has no
            // such column.
            RemoveDeletedColumnFromTable(dataTable, deletedColumn);

            // An empty third argument is passed here, as in the other saves that need no generated
            // id back.
            return SaveChanges(dataTable, TableNamesEnum.ListingCompatibilities.ToString(), "");
        }

        #endregion
        #region Listing Variation

        /// <summary>
        /// Same pattern as the compatibility wrapper: a null list is success with "none" logged,
        /// and failures return false after HandleException.
        /// </summary>
        private bool SaveListingsVariations(out MySqlResponseType mySqlResponse, List<EBayListingVariationDOType> listingsVariations, long listingID)
        {
            mySqlResponse = new MySqlResponseType();

            mySqlResponse.PerformanceDataObject.EntityName = EntityNameEnum.SaveListingsVariations;
            mySqlResponse.PerformanceDataObject.AddInput("Number of Listing Variations", listingsVariations != null ? listingsVariations.Count.ToString() : "none");

            // The early return skips timing, so no execution time is recorded for a null list.
            if (listingsVariations == null) return true; ;

            DateTime startDateTime = DateTime.UtcNow;

            try
            {
                // The worker overload takes the id first and the list second, the reverse of this
                // wrapper's order.
                return SaveListingsVariations(listingID, listingsVariations);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
            finally
            {
                mySqlResponse.PerformanceDataObject.TotalExecutionTimeInMS = (DateTime.UtcNow - startDateTime).TotalMilliseconds;
            }

            return false;
        }

        #endregion
        #region Listing Variation Picture

        /// <summary>
        /// Returns a two-element array instead of using an out parameter: element 0 is the boolean
        /// result and element 1 the MySqlResponseType, which is set before any return.
        /// </summary>
        private object[] SaveListingsVariationsPicturesAsync(List<ListingVariationPicturesDOType> listingVariationPicturesDOs, long listingID)
        {
            object[] returnObject = new object[2];

            returnObject[0] = false;
            returnObject[1] = null;

            MySqlResponseType mySqlResponse = new MySqlResponseType();
            // Stored in the array before the null check, so even the null-input path hands back
            // the response object.
            returnObject[1] = mySqlResponse;

            mySqlResponse.PerformanceDataObject.EntityName = EntityNameEnum.SaveListingsVariationsPictures;
            mySqlResponse.PerformanceDataObject.AddInput("Number of Listing Variation Pictures", listingVariationPicturesDOs != null ? listingVariationPicturesDOs.Count.ToString() : "none");

            if (listingVariationPicturesDOs == null)
            {
                // A null list counts as success, as with the other collection saves.
                returnObject[0] = true;
                return returnObject;
            }

            DateTime startDateTime = DateTime.UtcNow;

            try
            {
                // Element 0 takes the worker's result; if the worker throws, it keeps false and
                // the catch path returns the same array.
                returnObject[0] = SaveListingsVariationsPicturesAsync(listingID, listingVariationPicturesDOs);
                return returnObject;
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
            finally
            {
                mySqlResponse.PerformanceDataObject.TotalExecutionTimeInMS = (DateTime.UtcNow - startDateTime).TotalMilliseconds;
            }

            return returnObject;
        }

        #endregion
        #region Listing Template

        /// <summary>
        /// Adds the template row, or updates the one whose id the DO carries in ListingID; the
        /// template editor calls it, then the item-specifics and variations saves beside it.
        /// </summary>
        public bool SaveListingTemplate(eBayListingDOType eBayListingDO, ProductDOType productDO)
        {

            string sql = "SELECT * FROM " + TableNamesEnum.ListingTemplates.ToString() + " WHERE ListingTemplateID = @p1";
            var parms = GetDbParameters(1);
            parms[0].Value = eBayListingDO.ListingID;
            DataTable dataTable = ExecuteSelectSQL(sql, parms);

            bool isNew = false;
            DataRow row;
            if (dataTable == null || dataTable.Rows.Count == 0)
            {
                // NewRow is called on the selected table, so the empty select result still has to
                // supply the schema for the new row.
                row = dataTable.NewRow();
                isNew = true;
            }
            else
            {
                row = dataTable.Rows[0];
            }

            if (!isNew)
            {
                // Marking the loaded row Unchanged here means RowState becomes Modified only
                // through the SetFieldValue calls that follow, which the DateLastModified check
                // below depends on.
                row.AcceptChanges();
            }

            SetFieldValue(row, "Title", eBayListingDO.Title);
            SetFieldValue(row, "Site", eBayListingDO.Site.ToString());
            SetFieldValue(row, "PrimaryCategoryID", eBayListingDO.PrimaryCategoryId);
            SetFieldValue(row, "SecondaryCategory_CategoryID", eBayListingDO.SecondaryCategory_CategoryID);

            if (eBayListingDO.ListingType != null)
            {
                // An eBay "Chinese" type is stored as "Auction"; any other type is stored as sent,
                // and a null type as the empty string.
                if (eBayListingDO.ListingType == ListingTypeCodeType.Chinese.ToString()) // Auction
                    SetFieldValue(row, "ListingType", ListingTypeCodeType.Auction.ToString());
                else
                    SetFieldValue(row, "ListingType", eBayListingDO.ListingType);
            }
            else
                SetFieldValue(row, "ListingType", string.Empty);

            SetFieldValue(row, "ListingDuration", eBayListingDO.ListingDuration);
            SetFieldValue(row, "Quantity", eBayListingDO.Quantity);
            SetFieldValue(row, "Country", eBayListingDO.Country);
            SetFieldValue(row, "Currency", eBayListingDO.Currency);
            SetFieldValue(row, "StartPrice", eBayListingDO.StartPrice);
            SetFieldValue(row, "BuyItNowPrice", eBayListingDO.BuyItNowPrice);
            SetFieldValue(row, "ReservePrice", eBayListingDO.ReservePrice);
            SetFieldValue(row, "BestOfferAutoAcceptPrice", eBayListingDO.BestOfferAutoAcceptPrice);
            SetFieldValue(row, "MinimumBestOfferPrice", eBayListingDO.MinimumBestOfferPrice);
            SetFieldValue(row, "BestOfferEnabled", eBayListingDO.BestOfferEnabled);
            // A null PrivateListing is stored as false rather than left unset.
            SetFieldValue(row, "PrivateListing", eBayListingDO.PrivateListing ?? false);
            SetFieldValue(row, "Adult", eBayListingDO.Adult);

            SetFieldValue(row, "BindingAuction", eBayListingDO.BindingAuction);
            SetFieldValue(row, "CheckoutEnabled", eBayListingDO.CheckoutEnabled);

            SetFieldValue(row, "ConditionDisplayName", eBayListingDO.ConditionDisplayName);
            SetFieldValue(row, "ConditionID", eBayListingDO.ConditionID);

            SetFieldValue(row, "ListingDesigner_LayoutID", eBayListingDO.ListingDesigner_LayoutID);
            SetFieldValue(row, "ListingDesigner_ThemeID", eBayListingDO.ListingDesigner_ThemeID);

            SetFieldValue(row, "PhotoDisplay", eBayListingDO.PhotoDisplay);
            SetFieldValue(row, "PictureSource", eBayListingDO.PictureSource);

            SetFieldValue(row, "Storefront_StoreCategory2ID", eBayListingDO.Storefront_StoreCategory2ID);
            SetFieldValue(row, "Storefront_StoreCategoryID", eBayListingDO.Storefront_StoreCategoryID);

            SetFieldValue(row, "PictureVariationSpecificName", eBayListingDO.PictureVariationSpecificName);
            SetFieldValue(row, "BTItemID", eBayListingDO.BTListingID);
            SetFieldValue(row, "eBayUserID", eBayListingDO.eBayUserID);
            SetFieldValue(row, "ProductID", eBayListingDO.ProductID);

            // if Charity is set, pass it over, else set as null (will effectively unset it in DB if it was previously set)
            SetFieldValue(row, "CharityID", eBayListingDO.CharityID);
            SetFieldValue(row, "DonationPercent", eBayListingDO.DonationPercent);

            SetFieldValue(row, "PaymentProfileID", eBayListingDO.PaymentProfileID);
            SetFieldValue(row, "ReturnProfileID", eBayListingDO.ReturnProfileID);
            SetFieldValue(row, "ShippingProfileID", eBayListingDO.ShippingProfileID);
            // A storage location is kept only when a shipping profile id above 0 is set. Otherwise
            // 0, the column's "no location" (it takes no NULL), clears any earlier value.
            SetFieldValue(row, "StorageLocationID", (eBayListingDO.ShippingProfileID > 0) ? eBayListingDO.StorageLocationID : 0L);

            // Zero, negative and null consignor ids all become NULL, so 0 clears the column while
            // 17 is stored as 17.
            SetFieldValue(row, "ConsignorID", eBayListingDO.ConsignorID == null || eBayListingDO.ConsignorID <= 0 ? (long?)null : eBayListingDO.ConsignorID);
            SetFieldValue(row, "ConsignorPolicyID", eBayListingDO.ConsignorPolicyID == null || eBayListingDO.ConsignorPolicyID <= 0 ? (long?)null : eBayListingDO.ConsignorPolicyID);
            SetFieldValue(row, "IsInventoryTrackingMethodSKU", eBayListingDO.IsInventoryTrackingMethodSKU);
            SetFieldValue(row, "CrossBorderTrade", eBayListingDO.CrossBorderTrade);

            // A new row is Detached at this point, never Modified, so only an existing template
            // with a changed field gets the timestamp.
            if (row.RowState == DataRowState.Modified)
                SetFieldValue(row, "DateLastModified", DateTime.UtcNow);

            SetFieldValue(row, "SelectedValuesForEachVariationName", eBayListingDO.SelectedValuesForEachVariationName);

            SetFieldValue(row, "GalleryType", eBayListingDO.GalleryType);

            SetFieldValue(row, "VATDetails_BusinessSeller", eBayListingDO.VATDetailsBusinessSeller);
            SetFieldValue(row, "VATDetails_RestrictedToBusiness", eBayListingDO.VATDetailsRestrictedToBusiness);
            SetFieldValue(row, "VATDetails_VATID", eBayListingDO.VATDetailsVATID);
            SetFieldValue(row, "VATDetails_VATPercent", eBayListingDO.VATDetailsVATPercent ?? (decimal?)null);
            SetFieldValue(row, "VATDetails_VATSite", eBayListingDO.VATDetailsVATSite);

            // Only set if not null, so the DB default applies when it is not set.
            if (eBayListingDO.UseTaxTable != null)
                SetFieldValue(row, "UseTaxTable", eBayListingDO.UseTaxTable);

            SetFieldValue(row, "ShippingPackage", eBayListingDO.ShippingPackage);

            SetFieldValue(row, "ShippingIrregular", eBayListingDO.ShippingIrregular);

            // The three WL profile ids are written only when set, so a null leaves an existing
            // template's stored value as it was.
            if (eBayListingDO.WLPaymentProfileID != null)
                SetFieldValue(row, "WLPaymentProfileID", eBayListingDO.WLPaymentProfileID);

            if (eBayListingDO.WLReturnProfileID != null)
                SetFieldValue(row, "WLReturnProfileID", eBayListingDO.WLReturnProfileID);

            if (eBayListingDO.WLShippingProfileID != null)
                SetFieldValue(row, "WLShippingProfileID", eBayListingDO.WLShippingProfileID);

            // A new row is added only after all fields are set, and its save names
            // ListingTemplateID so the generated key can be read back.
            if (isNew)
            {
                dataTable.Rows.Add(row);
                if (!SaveChanges(dataTable, TableNamesEnum.ListingTemplates.ToString(), "ListingTemplateID"))
                {
                    return false;
                }
            }
            else
            {
                // An existing row is saved with no key column named, because its id is already
                // known.
                if (!SaveChanges(dataTable, TableNamesEnum.ListingTemplates.ToString(), ""))
                {
                    return false;
                }
            }

            // The template id is written back into the DO's ListingID, so a new template's DO
            // carries its database id after a successful save; the cast needs the column to hold a
            // value.
            eBayListingDO.ListingID = (long)row["ListingTemplateID"];

            return true; ;
        }

        /// <summary>
        /// A null list returns true before any performance data is filled in; otherwise the
        /// worker's result is returned, or false after HandleException, with SavePerformanceData
        /// always run once past that check.
        /// </summary>
        public bool SaveListingTemplateItemSpecifics(out MySqlResponseType mySqlResponse, List<EBayListingItemSpecificsDOType> eBayListingItemSpecificsDOs, long listingTemplateID)
        {
            mySqlResponse = new MySqlResponseType();

            if (eBayListingItemSpecificsDOs == null) return true;

            mySqlResponse.PerformanceDataObject.EntityName = EntityNameEnum.SaveListingTemplateItemSpecifics;
            mySqlResponse.PerformanceDataObject.AddInput("Number of Item Specifics", eBayListingItemSpecificsDOs.Count.ToString());

            try
            {
                return SaveListingTemplateItemSpecifics(eBayListingItemSpecificsDOs, listingTemplateID);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
            finally
            {
                SavePerformanceData(mySqlResponse.PerformanceDataObject);
            }

            return false;
        }

        /// <summary>
        /// Syncs the item specifics of one template; an item matches only a loaded row with the
        /// same Name and Value, so a changed value adds a new row and leaves the old one unmatched.
        /// </summary>
        public bool SaveListingTemplateItemSpecifics(List<EBayListingItemSpecificsDOType> listingTemplateItemSpecifics, long listingTemplateID)
        {
            string sql = "SELECT * FROM " + TableNamesEnum.ListingTemplateItemSpecifics.ToString() + " WHERE ListingTemplateID = @p1";
            var parms = GetDbParameters(1);
            parms[0].Value = listingTemplateID;
            DataTable dataTable = ExecuteSelectSQL(sql, parms);

            // Add a Deleted column so rows that are not found can be deleted in bulk later
            DataColumn deletedColumn = AddDeletedColumnToTable(dataTable);

            foreach (EBayListingItemSpecificsDOType eBayListingItemSpecificsDO in listingTemplateItemSpecifics)
            {
                // Name and Value must both be non-null, since Replace is called on each; a null
                // throws, which the wrapper turns into false.
                string sqlFind = string.Format("Name = '{0}' AND Value = '{1}'", eBayListingItemSpecificsDO.Name.Replace("'", "''"), eBayListingItemSpecificsDO.Value.Replace("'", "''"));
                // Rows added earlier in the loop are searched too, so an exact repeat of a name
                // and value pair reuses the first one's row.
                DataRow[] rowsFound = dataTable.Select(sqlFind);

                DataRow row;
                bool isNew = false;
                if (rowsFound.Length > 0)
                {
                    row = rowsFound[0];
                }
                else
                {
                    row = dataTable.NewRow();
                    isNew = true;
                }

                // SET DELETED TO FALSE
                // Assumption: We have changes, and are going to update the DB about this change,
                // so caller must end up closing this DS, or we will end up with false DB state.
                row[deletedColumn] = false;
                // A row added earlier in this loop is skipped here, so it stays Added and is still
                // inserted.
                if (!isNew && row.RowState != DataRowState.Added)
                {
                    row.AcceptChanges();
                }

                SetFieldValue(row, "ListingTemplateID", listingTemplateID);
                SetFieldValue(row, "Name", eBayListingItemSpecificsDO.Name);
                SetFieldValue(row, "Value", eBayListingItemSpecificsDO.Value);
                SetFieldValue(row, "Source", eBayListingItemSpecificsDO.Source);
                // A null IsUsedByVariations is stored as false.
                SetFieldValue(row, "IsUsedByVariations", (eBayListingItemSpecificsDO.IsUsedByVariations == null) ? false : eBayListingItemSpecificsDO.IsUsedByVariations);

                // Matched rows are already in the table; only new rows are added.
                if (isNew)
                {
                    dataTable.Rows.Add(row);
                }
            }

            RemoveDeletedColumnFromTable(dataTable, deletedColumn);

            // The table is saved whether or not any item was given, so an empty list leaves every
            // loaded row unmatched.
            return SaveChanges(dataTable, TableNamesEnum.ListingTemplateItemSpecifics.ToString(), "");

        }

        /// <summary>
        /// A null list returns true with no performance data; otherwise it times the worker and
        /// returns false after HandleException on failure.
        /// </summary>
        public bool SaveListingTemplateCompatibilities(out MySqlResponseType mySqlResponse, List<EBayListingCompatibilityDOType> eBayListingCompatibilityDOs, long listingTemplateID)
        {
            mySqlResponse = new MySqlResponseType();

            if (eBayListingCompatibilityDOs == null) return true;

            mySqlResponse.PerformanceDataObject.EntityName = EntityNameEnum.SaveListingTemplateCompatibilities;
            mySqlResponse.PerformanceDataObject.AddInput("Number of Listing Compatibilities", eBayListingCompatibilityDOs.Count.ToString());

            DateTime startDateTime = DateTime.UtcNow;

            try
            {
                return SaveListingTemplateCompatibilities(eBayListingCompatibilityDOs, listingTemplateID);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
            finally
            {
                mySqlResponse.PerformanceDataObject.TotalExecutionTimeInMS = (DateTime.UtcNow - startDateTime).TotalMilliseconds;
            }

            return false;

        }

        /// <summary>
        /// Syncs the template's compatibilities, matching on names and values alone; the notes are
        /// overwritten as given, with no HTML decoding, unlike the listing-level save.
        /// </summary>
        public bool SaveListingTemplateCompatibilities(List<EBayListingCompatibilityDOType> eBayListingCompatibilityDOs, long listingTemplateID)
        {
            string sql = "SELECT * FROM " + TableNamesEnum.ListingTemplateCompatibilities.ToString() + " WHERE ListingTemplateID = @p1";
            var parms = GetDbParameters(1);
            parms[0].Value = listingTemplateID;
            DataTable dataTable = ExecuteSelectSQL(sql, parms);

            // Add a Deleted column so rows that are not found can be deleted in bulk later
            DataColumn deletedColumn = AddDeletedColumnToTable(dataTable);

            foreach (EBayListingCompatibilityDOType eBayListingCompatibilityDO in eBayListingCompatibilityDOs)
            {
                // Items with null names and values are skipped, so they neither match nor create a
                // row.
                if (eBayListingCompatibilityDO.CompatibilityNamesAndValues != null)
                {
                    // Single quotes are doubled for the Select filter, and rows added earlier in
                    // this loop are matched too.
                    string sqlFind = string.Format("CompatibilityNamesAndValues = '{0}'", eBayListingCompatibilityDO.CompatibilityNamesAndValues.Replace("'", "''"));
                    DataRow[] rowsFound = dataTable.Select(sqlFind);

                    DataRow row;
                    bool isNew = false;
                    if (rowsFound.Length > 0)
                    {
                        row = rowsFound[0];
                    }
                    else
                    {
                        row = dataTable.NewRow();
                        isNew = true;
                    }

                    // SET DELETED TO FALSE
                    row[deletedColumn] = false;
                    // Loaded rows are reset so only real field changes mark them for update; rows
                    // added in this loop keep their insert state.
                    if (!isNew && row.RowState != DataRowState.Added)
                    {
                        row.AcceptChanges();
                    }

                    SetFieldValue(row, "ListingTemplateID", listingTemplateID);
                    SetFieldValue(row, "CompatibilityNamesAndValues", eBayListingCompatibilityDO.CompatibilityNamesAndValues);
                    SetFieldValue(row, "CompatibilityNotes", eBayListingCompatibilityDO.CompatibilityNotes);

                    if (isNew)
                    {
                        dataTable.Rows.Add(row);
                    }
                }
            }

            RemoveDeletedColumnFromTable(dataTable, deletedColumn);

            return SaveChanges(dataTable, TableNamesEnum.ListingTemplateCompatibilities.ToString(), "");

        }

        /// <summary>
        /// Private wrapper over the public variations worker, with the same null-is-success rule
        /// and elapsed-time logging.
        /// </summary>
        private bool SaveListingTemplateVariations(out MySqlResponseType mySqlResponse, List<EBayListingVariationDOType> eBayListingVariationDOs, long listingTemplateID)
        {
            mySqlResponse = new MySqlResponseType();

            if (eBayListingVariationDOs == null) return true;

            mySqlResponse.PerformanceDataObject.EntityName = EntityNameEnum.SaveListingTemplateVariations;
            mySqlResponse.PerformanceDataObject.AddInput("Number of Listing Variations", eBayListingVariationDOs.Count.ToString());

            DateTime startDateTime = DateTime.UtcNow;

            try
            {
                // Argument order flips here: the worker takes the template id first.
                return SaveListingTemplateVariations(listingTemplateID, eBayListingVariationDOs);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
            finally
            {
                mySqlResponse.PerformanceDataObject.TotalExecutionTimeInMS = (DateTime.UtcNow - startDateTime).TotalMilliseconds;
            }

            return false;

        }

        /// <summary>
        /// Syncs the template's variations by a composite key of ten fields, so changing any of
        /// them, such as the price, adds a new row instead of updating the old one.
        /// </summary>
        public bool SaveListingTemplateVariations(long listingTemplateID, List<EBayListingVariationDOType> eBayListingVariationDOs)
        {
            string sql = "SELECT * FROM " + TableNamesEnum.ListingTemplateVariations.ToString() + " WHERE ListingTemplateID = @p1";
            var parms = GetDbParameters(1);
            parms[0].Value = listingTemplateID;
            DataTable dataTable = ExecuteSelectSQL(sql, parms);

            // Maps each loaded row's composite key to the row, so each incoming variation is found
            // by one lookup instead of a Select filter.
            Dictionary<string, DataRow> rowsDictionary = new Dictionary<string, DataRow>();
            StringBuilder sbKey;
            // The key is built before the Deleted column exists, from the stored values as loaded.
            foreach (DataRow row in dataTable.Rows)
            {
                // Each field is followed by "_", so template 5, SKU "A1" and quantity 3 yield text
                // starting "5_A1_" with the fields in this fixed order; a DB NULL becomes empty
                // text.
                sbKey = new StringBuilder();
                sbKey.Append(Convert.ToString(row["ListingTemplateID"]) + "_");
                sbKey.Append(Convert.ToString(row["SKU"]) + "_");
                sbKey.Append(Convert.ToString(row["StartPrice"]) + "_");
                sbKey.Append(Convert.ToString(row["Quantity"]) + "_");
                sbKey.Append(Convert.ToString(row["VariationSpecifics"]) + "_");
                sbKey.Append(Convert.ToString(row["UnitCost"]) + "_");
                sbKey.Append(Convert.ToString(row["UnitsAvailable"]) + "_");
                sbKey.Append(Convert.ToString(row["EAN"]) + "_");
                sbKey.Append(Convert.ToString(row["ISBN"]) + "_");
                sbKey.Append(Convert.ToString(row["UPC"]) + "_");
                // Add throws if two loaded rows build the same key; the wrapper then returns
                // false.
                rowsDictionary.Add(sbKey.ToString(), row);
            }

            // Add a Deleted column so rows that are not found can be deleted in bulk later
            DataColumn deletedColumn = AddDeletedColumnToTable(dataTable);

            foreach (EBayListingVariationDOType eBayListingVariationDO in eBayListingVariationDOs)
            {
                // The key must use the same fields, in the same order, as the loaded rows' keys,
                // or no stored row would ever match.
                sbKey = new StringBuilder();
                // A null DO field also becomes empty text, so it matches a stored NULL.
                sbKey.Append(Convert.ToString(listingTemplateID) + "_");
                sbKey.Append(Convert.ToString(eBayListingVariationDO.SKU) + "_");
                sbKey.Append(Convert.ToString(eBayListingVariationDO.StartPrice) + "_");
                sbKey.Append(Convert.ToString(eBayListingVariationDO.Quantity) + "_");
                sbKey.Append(Convert.ToString(eBayListingVariationDO.VariationSpecifics) + "_");
                sbKey.Append(Convert.ToString(eBayListingVariationDO.UnitCost) + "_");
                sbKey.Append(Convert.ToString(eBayListingVariationDO.UnitsAvailable) + "_");
                sbKey.Append(Convert.ToString(eBayListingVariationDO.EAN) + "_");
                sbKey.Append(Convert.ToString(eBayListingVariationDO.ISBN) + "_");
                sbKey.Append(Convert.ToString(eBayListingVariationDO.UPC) + "_");
                string key = sbKey.ToString();

                // New rows are not put in the dictionary, so a repeated new variation in the list
                // creates a second row.
                bool foundExistingRow = rowsDictionary.ContainsKey(key);

                DataRow row;
                bool isNew = false;

                if (foundExistingRow)
                {
                    row = rowsDictionary[key];
                }
                else
                {
                    row = dataTable.NewRow();
                    isNew = true;
                }

                // SET DELETED TO FALSE
                // Assumption: We have changes, and are going to update the DB about this change,
                // so caller must end up closing this DS, or we will end up with false DB state.
                row[deletedColumn] = false;
                // Unlike the other savers, no Added-state check is made here, since only loaded
                // rows come from the dictionary.
                if (!isNew)
                {
                    row.AcceptChanges();
                }

                SetFieldValue(row, "ListingTemplateID", listingTemplateID);
                SetFieldValue(row, "SKU", eBayListingVariationDO.SKU);
                SetFieldValue(row, "StartPrice", eBayListingVariationDO.StartPrice);
                SetFieldValue(row, "Quantity", eBayListingVariationDO.Quantity);
                SetFieldValue(row, "VariationSpecifics", eBayListingVariationDO.VariationSpecifics);
                SetFieldValue(row, "UnitCost", eBayListingVariationDO.UnitCost);
                SetFieldValue(row, "UnitsAvailable", eBayListingVariationDO.UnitsAvailable);

                SetFieldValue(row, "EAN", eBayListingVariationDO.EAN);
                SetFieldValue(row, "ISBN", eBayListingVariationDO.ISBN);
                SetFieldValue(row, "UPC", eBayListingVariationDO.UPC);

                if (isNew)
                {
                    dataTable.Rows.Add(row);
                }
            }

            RemoveDeletedColumnFromTable(dataTable, deletedColumn);

            // VariationID is named so SaveChanges can deal with the generated key of inserted
            // variation rows.
            return SaveChanges(dataTable, TableNamesEnum.ListingTemplateVariations.ToString(), "VariationID");

        }


        #endregion
        #endregion
        #region Shared Methods
        /// <summary>
        /// Counts listings under the table alias from GetTablePrefix; 0 is returned if the query
        /// gives no table or no rows.
        /// </summary>
        public int GetCountOfListings()
        {
            int listingsCount = 0;
            //This is the same as the GetListingsSQLView where clause, so keep them consistent!
            string prefix = GetTablePrefix(TableNamesEnum.Listing);
            // COALESCE keeps the result numeric, so Convert.ToInt32 gets a value.
            string sql = "SELECT COALESCE(COUNT(*),0) FROM " + TableNamesEnum.Listing.ToString() + " " + prefix + " " + Common.SharedNonUIConstantsType.WHERE + GetCountOfListingsWhereClause(true);
            DataTable dataTable = ExecuteSelectSQL(sql);

            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                listingsCount = Convert.ToInt32(dataTable.Rows[0][0]);
            }

            return listingsCount;
        }
        /// <summary>
        /// Same shape as the listing count, but filtered by the active-listings where clause.
        /// </summary>
        public int GetCountOfActiveListings()
        {
            int listingsCount = 0;
            //This is the same as the GetListingsSQLView where clause, so keep them consistent!
            string prefix = GetTablePrefix(TableNamesEnum.Listing);
            string sql = "SELECT COALESCE(COUNT(*),0) FROM " + TableNamesEnum.Listing.ToString() + " " + prefix + " " + Common.SharedNonUIConstantsType.WHERE + GetCountOfActiveListingsWhereClause();
            DataTable dataTable = ExecuteSelectSQL(sql);

            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                listingsCount = Convert.ToInt32(dataTable.Rows[0][0]);
            }

            return listingsCount;
        }
        /// <summary>
        /// The products view count SQL is extended with AND, so it must already end in a where
        /// clause.
        /// </summary>
        public int GetCountOfProducts()
        {
            string sql = GetProductsViewCountSQL() + " AND " + GetCountOfProductsWhereClause();
            return ExecuteCountSQL(sql);
        }
        /// <summary>
        /// Returns the Pictures rows for the given ids, which are inlined as a comma-separated list
        /// inside IN rather than passed as parameters.
        /// </summary>
        public DataTable GetPicturesByIDsIn(List<long> pictureIDsToUpload)
        {
            string sPictureIDsToUpload = Common.UtilsType.CollectionToCSV<long>(pictureIDsToUpload, false, ",");
            string sql = "SELECT * FROM " + TableNamesEnum.Pictures.ToString() + " WHERE PictureID IN (" + sPictureIDsToUpload + ")";
            return ExecuteSelectSQL(sql);
        }
        #endregion

        #region Manage Views

        /// <summary>
        /// Deletes a saved view and its columns; returns false with a message when the name is
        /// blank, the view is not found, or it is a system view and the override flag is false.
        /// </summary>
        public bool DeleteView(ViewTypeEnum viewType, string viewName, out string errorMessage, bool deleteEvenIfSystemView = false)
        {
            errorMessage = null;

            if (string.IsNullOrWhiteSpace(viewName))
            {
                errorMessage = "No view name specfied for deletion.";
                return false;
            }

            // The lookup goes first so a missing view is reported instead of running two deletes
            // that match nothing.
            DataTable dataTable = GetView(viewType, viewName);

            if (dataTable == null || dataTable.Rows.Count == 0)
            {
                errorMessage = "No such view.";
                return false;
            }

            // Only the first returned row's IsSystem flag is checked.
            if (Convert.ToBoolean(dataTable.Rows[0]["IsSystem"]) && deleteEvenIfSystemView == false)
            {
                errorMessage = "System view can not be deleted.";
                return false;
            }

            string sql = "DELETE FROM " + TableNamesEnum.Views.ToString() + " WHERE ViewType = @p1 AND ViewName = @p2";
            var parms = GetDbParameters(2);
            parms[0].Value = viewType.ToString();
            parms[1].Value = viewName;
            // The ExecuteSQL results are not checked, so true means the checks passed, not that
            // rows were removed.
            ExecuteSQL(sql, parms);

            // Also delete the fields in the ViewFields table
            sql = "DELETE FROM " + TableNamesEnum.ViewColumns.ToString() + " WHERE ViewType = @p1 AND ViewName = @p2";
            parms = GetDbParameters(2);
            parms[0].Value = viewType.ToString();
            parms[1].Value = viewName;
            ExecuteSQL(sql, parms);

            return true;
        }

        #endregion

        #region Export Functionality

        /// <summary>
        /// This pulls the listing item specifics names for an array of IDs This is used for export purposes, so we know which columns we must export.
        /// </summary>        
        /// <param name="listOfListingIDs">
        /// The list of listing IDs that we need item specifics for.
        /// </param>
        /// <returns>
        /// List of names for the listingIDs passed in (distinct).
        /// </returns>
        public List<string> GetListOfISNamesForListingIDs(List<long> listOfListingIDs)
        {

            // Starts empty, so no matches give an empty list rather than null.
            List<string> listOfItemSpecificsNames = new List<string>();

            // The ids are inlined into the IN list rather than passed as parameters.
            string strListingIDs = Common.UtilsType.CollectionToCSV<long>(listOfListingIDs, false, ",");
            string sql = "SELECT DISTINCT Name FROM ListingItemSpecifics WHERE ListingID IN (" + strListingIDs + ") ORDER BY Name";

            DataTable dataTableer = ExecuteSelectSQL(@sql, null);

            if (dataTableer == null || dataTableer.Rows.Count == 0)
            {
                return listOfItemSpecificsNames;
            }

            foreach (DataRow drItemSpecificsNames in dataTableer.Rows)
            {
                // A NULL Name comes back as a null entry, since the cast yields null for DBNull.
                listOfItemSpecificsNames.Add(drItemSpecificsNames["Name"] as string);
            }
            return listOfItemSpecificsNames;
        }


        #endregion
    }


}
