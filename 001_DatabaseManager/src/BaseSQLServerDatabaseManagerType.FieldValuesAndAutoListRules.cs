/*
 * Reads and writes listing-related rows through the SQL Server database manager. It collects
 * variation and item-specific names for listings and templates, syncs shipping cost overrides,
 * counts listings per business profile, stores product pictures and manages auto-list rules and
 * their links to listing templates. Reads go through GetDbParameters and ExecuteSelectSQL. Writes
 * either run direct UPDATE or DELETE statements through ExecuteSQL, or edit the returned DataTable
 * and pass it to SaveChanges with a table name. The typed SetFieldValue overloads assign a cell
 * only when its value really changes, and most row edits here go through them.
 */
using Common;
using Common.DataObject;
using DataObject;
using eBayAPIManager.ebaySvc;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace DatabaseManager
{
    public abstract partial class BaseSQLServerDatabaseManagerType: IDatabaseManager
    {
        #region Generated from sql

        /// <summary>
        /// Returns the distinct variation names used by the given listings. Each
        /// SelectedValuesForEachVariationName value is split into lines, and from each line the
        /// text before the first "?|?" is taken as the name. For example, a line
        /// "Color?|?Red?|?Blue" yields "Color", and a line with no "?|?" is skipped. Names keep
        /// first-seen order. An empty list comes back when the query returns null or no rows.
        /// </summary>
        public List<string> GetListOfVariationNamesForListingIDs(List<long> listOfListingIDs)
        {
            List<string> variationNames = new List<string>();
            // The IDs are longs, so the text placed into the IN clause holds only digits and the
            // separators.
            String IDCSV = UtilsType.CollectionToCSV(listOfListingIDs, false, ",");
            String selectSQL = "SELECT DISTINCT SelectedValuesForEachVariationName FROM Listing WHERE ListingID IN (" + IDCSV + ")" +
                " AND SelectedValuesForEachVariationName IS NOT NULL";

            DataTable dtVarNames = this.ExecuteSelectSQL(selectSQL, null);
            if (dtVarNames == null || dtVarNames.Rows.Count == 0)
            {
                return variationNames;
            }

            foreach (DataRow dr in dtVarNames.Rows)
            {
                String varNames = dr["SelectedValuesForEachVariationName"] as String;
                // Every character of Environment.NewLine is a separator on its own, and
                // RemoveEmptyEntries drops the blank piece that a two-character line break would
                // otherwise leave between lines.
                foreach (String varName in varNames.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries))
                {
                    int indxOfFirstOrDelimiter = varName.IndexOf("?|?");
                    if (indxOfFirstOrDelimiter != -1)
                    {
                        String varNamePart = varName.Substring(0, indxOfFirstOrDelimiter);
                        // List.Contains uses ordinal string equality, so "Color" and "color" are
                        // both kept.
                        if (!variationNames.Contains(varNamePart))
                        {
                            variationNames.Add(varNamePart);
                        }
                    }
                }
            }

            return variationNames;
        }
        /// <summary>
        /// Same parsing as GetListOfVariationNamesForListingIDs, but it reads the ListingTemplates
        /// table. The two loops must be changed together if the stored line format changes.
        /// </summary>
        public List<string> GetListOfVariationNamesForListingTemplateIDs(List<long> listOfListingTemplateIDs)
        {
            List<string> variationNames = new List<string>();
            String IDCSV = UtilsType.CollectionToCSV(listOfListingTemplateIDs, false, ",");
            String selectSQL = "SELECT DISTINCT SelectedValuesForEachVariationName FROM ListingTemplates WHERE ListingTemplateID IN (" + IDCSV + ")" +
                " AND SelectedValuesForEachVariationName IS NOT NULL";

            DataTable dtVarNames = this.ExecuteSelectSQL(selectSQL, null);
            if (dtVarNames == null || dtVarNames.Rows.Count == 0)
            {
                return variationNames;
            }

            foreach (DataRow dr in dtVarNames.Rows)
            {
                String varNames = dr["SelectedValuesForEachVariationName"] as String;
                foreach (String varName in varNames.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries))
                {
                    int indxOfFirstOrDelimiter = varName.IndexOf("?|?");
                    if (indxOfFirstOrDelimiter != -1)
                    {
                        String varNamePart = varName.Substring(0, indxOfFirstOrDelimiter);
                        if (!variationNames.Contains(varNamePart))
                        {
                            variationNames.Add(varNamePart);
                        }
                    }
                }
            }

            return variationNames;
        }
        /// <summary>
        /// The database does both de-duplication and sorting here, so the list follows the server's
        /// collation order. A NULL Name becomes a null entry, because "as String" on DBNull gives
        /// null.
        /// </summary>
        public List<string> GetListOfISNamesForListingTemplateIDs(List<long> listOfListingTemplateIDs)
        {
            List<string> ISNames = new List<string>();
            String IDCSV = UtilsType.CollectionToCSV(listOfListingTemplateIDs, false, ",");
            String selectSQL = "SELECT DISTINCT Name FROM ListingTemplateItemSpecifics WHERE ListingTemplateID IN (" + IDCSV + ")" + " ORDER BY Name";

            DataTable dtISNames = this.ExecuteSelectSQL(selectSQL);
            if (dtISNames == null || dtISNames.Rows.Count == 0)
            {
                return ISNames;
            }

            foreach (DataRow dr in dtISNames.Rows)
            {
                ISNames.Add(dr["Name"] as String);
            }

            return ISNames;
        }
        /// <summary>
        /// Finds the local listing for an eBay item ID and returns quietly if there is none. It
        /// then merges the incoming overrides into that listing's stored override rows. Each
        /// incoming override is matched on the pair ShippingServiceType and
        /// ShippingServicePriority. It updates the match if one exists or adds a new row if not,
        /// and the result is saved to ListingShippingCostOverride.
        /// </summary>
        private void SaveShippingServiceCostOverrideListForItem(String itemID, ShippingServiceCostOverrideListType shippingServiceCostOverrideList)
        {
            DataTable dtListing = GetListingByeBayItemID(itemID);
            if (dtListing == null || dtListing.Rows.Count == 0)
            {
                return;
            }

            // When several listings carry the same eBay item ID, only the first row returned is
            // used.
            long listingID = Convert.ToInt64(dtListing.Rows[0]["ListingID"]);
            DataTable dt = GetListingShippingCostOverride(listingID);
            if (dt == null)
            {
                return;
            }

            // Each override that is still present gets this flag set to false.
            // RemoveDeletedColumnFromTable later receives the table and this column, and it
            // decides what happens to rows that were never flagged.
            DataColumn deleteColumn = AddDeletedColumnToTable(dt);

            if (shippingServiceCostOverrideList != null && shippingServiceCostOverrideList.ShippingServiceCostOverride != null)
            {
                foreach (ShippingServiceCostOverrideType shippingServiceCostOverride in shippingServiceCostOverrideList.ShippingServiceCostOverride)
                {
                    // Text columns are quoted in the filter and the priority is written as a
                    // number, so the filter reads "ShippingServiceType = '<type>' AND
                    // ShippingServicePriority = <n>".
                    DataRow[] rows = dt.Select(String.Format("ShippingServiceType = '{0}' AND ShippingServicePriority = {1}",
                        shippingServiceCostOverride.ShippingServiceType, shippingServiceCostOverride.ShippingServicePriority));

                    Boolean isNew = false;
                    DataRow dr = null;
                    if (rows != null && rows.Length > 0)
                    {
                        dr = rows[0];
                    }
                    else
                    {
                        dr = dt.NewRow();
                        dr["ListingID"] = listingID;
                        dr["ShippingServiceType"] = shippingServiceCostOverride.ShippingServiceType;
                        dr["ShippingServicePriority"] = shippingServiceCostOverride.ShippingServicePriority;
                        isNew = true;
                    }

                    // A new row is still detached here, so setting the flag cannot affect any row
                    // state yet.
                    dr[deleteColumn] = false;
                    if (!isNew)
                    {
                        // Accepting right after setting the flag stops the flag alone from marking
                        // an existing row Modified. Only a real cost change made by the
                        // SetFieldValue calls below leaves the row modified.
                        dr.AcceptChanges();
                    }
                    
                    // A missing cost from eBay clears the column to DBNull rather than leaving the
                    // old stored value.
                    SetFieldValue(dr, "ShippingServiceCost", (shippingServiceCostOverride.ShippingServiceCost == null) ? 
                        (double?)null : shippingServiceCostOverride.ShippingServiceCost.Value);
                    SetFieldValue(dr, "ShippingServiceAdditionalCost", (shippingServiceCostOverride.ShippingServiceAdditionalCost == null) ?
                        (double?)null : shippingServiceCostOverride.ShippingServiceAdditionalCost.Value);
                    if (isNew)
                    {
                        // The row is added only after every column is filled, so it enters the
                        // table in the Added state with its final values.
                        dt.Rows.Add(dr);
                    }
                }
            }

            RemoveDeletedColumnFromTable(dt, deleteColumn);
            // An empty key-column argument is passed here. SaveAutoListRule passes "RuleID"
            // instead and reads that key back after saving.
            SaveChanges(dt, TableNamesEnum.ListingShippingCostOverride.ToString(), "");
        }
        public DataTable GetListingShippingCostOverride(long listingID)
        {
            String selectSQL = "SELECT * FROM " + TableNamesEnum.ListingShippingCostOverride.ToString() +
                " WHERE ListingID = @p1 ORDER BY ShippingServiceType, ShippingServicePriority";

            DbParameter[] parameters = GetDbParameters(1);
            parameters[0].Value = listingID;

            return ExecuteSelectSQL(selectSQL, parameters);
        }
        public DataTable GetListingTemplateShippingCostOverride(long listingTemplateID)
        {
            String selectSQL = "SELECT * FROM " + TableNamesEnum.ListingTemplateShippingCostOverride.ToString() +
                " WHERE ListingTemplateID = @p1 ORDER BY ShippingServiceType, ShippingServicePriority";

            DbParameter[] parameters = GetDbParameters(1);
            parameters[0].Value = listingTemplateID;

            return ExecuteSelectSQL(selectSQL, parameters);
        }

        /// <summary>
        /// TOP 1 with ProductID DESC picks the exact-title match with the highest ProductID. The
        /// table is empty when no product has that title.
        /// </summary>
        public DataTable GetLatestProductByTitle(String title)
        {
            String selectSQL = "SELECT TOP 1 * FROM Products WHERE Title = @p1 ORDER BY ProductID DESC";

            DbParameter[] parameters = GetDbParameters(1);
            parameters[0].Value = title;

            return ExecuteSelectSQL(selectSQL, parameters);
        }
        /// <summary>
        /// Loads the override rows of a listing or a template and adds the flag column. It then
        /// removes the column again without flagging any row as kept, and saves to the table that
        /// matches isTemplate. In SaveShippingServiceCostOverrideListForItem, by contrast, rows
        /// that are kept get the flag set to false first.
        /// </summary>
        public void DeleteShippingCostOverride(Boolean isTemplate, long idToUse)
        {
            DataTable dt;
            if (!isTemplate)
            {
                dt = GetListingShippingCostOverride(idToUse);
            
            }
            else
            {
                dt = GetListingTemplateShippingCostOverride(idToUse);
            }

            DataColumn column = AddDeletedColumnToTable(dt);
            RemoveDeletedColumnFromTable(dt, column);
            if (!isTemplate)
            {
                SaveChanges(dt, TableNamesEnum.ListingShippingCostOverride.ToString(), string.Empty);
            }
            else
            {
                SaveChanges(dt, TableNamesEnum.ListingTemplateShippingCostOverride.ToString(), string.Empty);
            }
        }
        public DataTable GetPicturesWhoseLocalPathNeedsFixing()
        {
            return this.ExecuteSelectSQL("SELECT * FROM Pictures WHERE TITLE IS NOT NULL AND LocalPath LIKE 'http%://%'");
        }
        /// <summary>
        /// This is the complement of GetPicturesWhoseLocalPathNeedsFixing. Rows with a NULL
        /// LocalPath are excluded, because NULL NOT LIKE evaluates to unknown in SQL.
        /// </summary>
        public DataTable GetAllUniqueLocalPathsThatAreLocal()
        {
            return this.ExecuteSelectSQL("SELECT DISTINCT LocalPath FROM Pictures WHERE TITLE IS NOT NULL AND LocalPath NOT LIKE 'http%://%'");
        }
        /// <summary>
        /// Each SetFieldValue overload assigns a cell only when the stored value differs, so rows
        /// whose data already matches are left untouched. A null argument writes DBNull only if the
        /// cell is not already DBNull. Here the stored value is compared after Convert.ToBoolean.
        /// </summary>
        public void SetFieldValue(DataRow dr, String fldName, Boolean? boolValue)
        {
            if (boolValue != null)
            {
                if (Convert.IsDBNull(dr[fldName]))
                {
                    dr[fldName] = boolValue.Value;
                }
                else
                {
                    if (Convert.ToBoolean(dr[fldName]) != boolValue)
                    {
                        dr[fldName] = boolValue.Value;
                    }
                }
            }
            else
            {
                if (!Convert.IsDBNull(dr[fldName]))
                {
                    dr[fldName] = DBNull.Value;
                }
            }
        }
        /// <summary>
        /// DateTime equality compares ticks only and ignores Kind. A UTC value and a Local value
        /// with the same ticks count as equal, so no write happens.
        /// </summary>
        public void SetFieldValue(DataRow dr, String fldName, DateTime? dateTimeValue)
        {
            if (dateTimeValue != null)
            {
                if (Convert.IsDBNull(dr[fldName]))
                {
                    dr[fldName] = dateTimeValue.Value;
                }
                else
                {
                    if (Convert.ToDateTime(dr[fldName]) != dateTimeValue)
                    {
                        dr[fldName] = dateTimeValue.Value;
                    }
                }
            }
            else
            {
                if (!Convert.IsDBNull(dr[fldName]))
                {
                    dr[fldName] = DBNull.Value;
                }
            }
        }
        /// <summary>
        /// Convert.ToInt32 throws OverflowException if the stored value is outside the int range.
        /// </summary>
        public void SetFieldValue(DataRow dr, String fldName, int? intValue)
        {
            if (intValue != null)
            {
                if (Convert.IsDBNull(dr[fldName]))
                {
                    dr[fldName] = intValue.Value;
                }
                else
                {
                    if (Convert.ToInt32(dr[fldName]) != intValue)
                    {
                        dr[fldName] = intValue.Value;
                    }
                }
            }
            else
            {
                if (!Convert.IsDBNull(dr[fldName]))
                {
                    dr[fldName] = DBNull.Value;
                }
            }
        }
        /// <summary>
        /// SaveAutoListRule casts ExecutionIntervalInDays to long so that it lands in this
        /// overload.
        /// </summary>
        public void SetFieldValue(DataRow dr, String fldName, long? longValue)
        {
            if (longValue != null)
            {
                if (Convert.IsDBNull(dr[fldName]))
                {
                    dr[fldName] = longValue.Value;
                }
                else
                {
                    if (Convert.ToInt64(dr[fldName]) != longValue)
                    {
                        dr[fldName] = longValue.Value;
                    }
                }
            }
            else
            {
                if (!Convert.IsDBNull(dr[fldName]))
                {
                    dr[fldName] = DBNull.Value;
                }
            }
        }
        /// <summary>
        /// The comparison is exact, so a double that differs only in its last bit counts as a
        /// change and is written.
        /// </summary>
        public void SetFieldValue(DataRow dr, String fldName, double? doubleValue)
        {
            if (doubleValue != null)
            {
                if (Convert.IsDBNull(dr[fldName]))
                {
                    dr[fldName] = doubleValue.Value;
                }
                else
                {
                    if (Convert.ToDouble(dr[fldName]) != doubleValue)
                    {
                        dr[fldName] = doubleValue.Value;
                    }
                }
            }
            else
            {
                if (!Convert.IsDBNull(dr[fldName]))
                {
                    dr[fldName] = DBNull.Value;
                }
            }
        }
        /// <summary>
        /// Decimal equality ignores scale, so 1.50m equals 1.5m. A difference only in trailing
        /// zeros does not rewrite the cell.
        /// </summary>
        public void SetFieldValue(DataRow dr, String fldName, decimal? decimalValue)
        {
            if (decimalValue != null)
            {
                if (Convert.IsDBNull(dr[fldName]))
                {
                    dr[fldName] = decimalValue.Value;
                }
                else
                {
                    if (Convert.ToDecimal(dr[fldName]) != decimalValue)
                    {
                        dr[fldName] = decimalValue.Value;
                    }
                }
            }
            else
            {
                if (!Convert.IsDBNull(dr[fldName]))
                {
                    dr[fldName] = DBNull.Value;
                }
            }
        }
        /// <summary>
        /// Returns default(T) when the column is missing or holds DBNull, which gives null, 0 or
        /// false depending on T. Types whose full name contains "boolean" go through
        /// Convert.ChangeType, so a stored "True" string or a 1 can become true. Every other T is a
        /// direct cast, which needs the exact stored type: an Int32 cell read as long throws
        /// InvalidCastException.
        /// </summary>
        public static T GetValue<T>(DataRow dr, String fieldName)
        {
            if (!dr.Table.Columns.Contains(fieldName) || dr[fieldName] == DBNull.Value)
            {
                return default(T);
            }
            else if (typeof(T).FullName.ToLowerInvariant().Contains("boolean"))
            {
                return (T)Convert.ChangeType(dr[fieldName], typeof(T));
            }
            else
            {
                return (T)dr[fieldName];
            }
        }
        /// <summary>
        /// The field name is trimmed before use. A null, empty or whitespace-only value stores
        /// DBNull, so a whitespace-only string can never be saved. Values are compared ordinally
        /// through Convert.ToString.
        /// </summary>
        public void SetFieldValue(DataRow dr, String fldName, string stringValue)
        {
            fldName = fldName.Trim();
            if (!String.IsNullOrWhiteSpace(stringValue))
            {
                if (Convert.IsDBNull(dr[fldName]))
                {
                    dr[fldName] = stringValue;
                }
                else
                {
                    if (Convert.ToString(dr[fldName]) != stringValue)
                    {
                        dr[fldName] = stringValue;
                    }
                }
            }
            else
            {
                if (!Convert.IsDBNull(dr[fldName]))
                {
                    dr[fldName] = DBNull.Value;
                }
            }
        }
        /// <summary>
        /// settingName is used as the LIKE pattern exactly as given, and no "%" is appended. A
        /// prefix match therefore needs the caller to include the wildcard. With a site code,
        /// SiteID is compared with the enum's name; without one, only rows whose SiteID is NULL
        /// match. If HandleException returns after an error, the result is null.
        /// </summary>
        public DataTable GetSettingValueForSettingNameStartingWith(string settingName, SiteCodeType? siteCode = null)
        {
            MySqlResponseType mySqlResponse = new MySqlResponseType();
            mySqlResponse.PerformanceDataObject.EntityName = EntityNameEnum.Miscellaneous;
            DateTime now = DateTime.UtcNow;
            DataTable dtSetting = null;
            try
            {
                string cmdText = "SELECT * FROM " + TableNamesEnum.Settings.ToString() + " WHERE SettingName LIKE @p1";
                DbParameter[] parameters;
                if (siteCode != null)
                {
                    cmdText += " AND SiteID = @p2";
                    parameters = GetDbParameters(2);
                    parameters[0].Value = settingName;
                    parameters[1].Value = siteCode.Value.ToString();
                }
                else
                {
                    cmdText += " AND SiteID IS NULL";
                    parameters = GetDbParameters(1);
                    parameters[0].Value = settingName;
                }

                dtSetting = ExecuteSelectSQL(cmdText, parameters);
            }
            catch (Exception exc)
            {
                HandleException(exc);
            }
            finally
            {
                // Setting the time in finally records the elapsed time even when the query throws.
                mySqlResponse.PerformanceDataObject.TotalExecutionTimeInMS = (DateTime.UtcNow - now).TotalMilliseconds;
            }
            return dtSetting;
        }
        /// <summary>
        /// Maps each payment profile ID to the number of listings that use it and meet the
        /// condition from GetCountOfActiveListingsWhereClause. Column 0 holds the profile ID and
        /// column 1 the count. GROUP BY makes the keys unique, so Dictionary.Add never meets a
        /// duplicate. For example, three matching listings with profile 7 give {7: 3}. Profiles
        /// with no matching listings are absent from the result.
        /// </summary>
        public Dictionary<long, long> GetCountOfActiveListingForEachPaymentProfile()
        {
            Dictionary<long, long> dict = new Dictionary<long, long>();
            String prefix = GetTablePrefix(TableNamesEnum.Listing);
            String cmdText = "SELECT " + prefix + ".WLPaymentProfileID, COUNT(*) FROM " + TableNamesEnum.Listing.ToString() + " " +
                prefix + " WHERE " + prefix + ".WLPaymentProfileID IS NOT NULL AND " +
                GetCountOfActiveListingsWhereClause() + " GROUP BY " + prefix + ".WLPaymentProfileID";

            DataTable dt = this.ExecuteSelectSQL(cmdText);
            if (dt == null || dt.Rows.Count == 0)
            {
                return dict;
            }
            else
            {
                foreach (DataRow row in dt.Rows)
                {
                    dict.Add(Convert.ToInt64(row[0]), Convert.ToInt64(row[1]));
                }
            }

            return dict;
        }
        /// <summary>
        /// Same grouping as GetCountOfActiveListingForEachPaymentProfile, but keyed on the shipping
        /// profile.
        /// </summary>
        public Dictionary<long, long> GetCountOfActiveListingForEachShippingProfile()
        {
            Dictionary<long, long> dict = new Dictionary<long, long>();
            String prefix = GetTablePrefix(TableNamesEnum.Listing);
            String cmdText = "SELECT " + prefix + ".WLShippingProfileID, COUNT(*) FROM " + TableNamesEnum.Listing.ToString() + " " +
                prefix + " WHERE " + prefix + ".WLShippingProfileID IS NOT NULL AND " +
                GetCountOfActiveListingsWhereClause() + " GROUP BY " + prefix + ".WLShippingProfileID";

            DataTable dt = this.ExecuteSelectSQL(cmdText);
            if (dt == null || dt.Rows.Count == 0)
            {
                return dict;
            }
            else
            {
                foreach (DataRow row in dt.Rows)
                {
                    dict.Add(Convert.ToInt64(row[0]), Convert.ToInt64(row[1]));
                }
            }

            return dict;
        }
        /// <summary>
        /// Counts listings per shipping profile whose status is Completed or Ended and whose
        /// QuantitySold is above zero. An Ended listing with two sold counts; an Ended listing with
        /// none sold does not. Every alias placeholder in the format receives the same prefix, and
        /// the status enums are formatted by name.
        /// </summary>
        public Dictionary<long, long> GetCountOfEndedListingWithQtySoldGTZeroForEachShippingProfile()
        {
            Dictionary<long, long> dict = new Dictionary<long, long>();
            String prefix = GetTablePrefix(TableNamesEnum.Listing);
            String cmdText = String.Format("SELECT {0}.WLShippingProfileID, COUNT(*) FROM {1} {2} WHERE {3}.WLShippingProfileID IS NOT NULL" +
                " AND ({4}.ListingStatus = '{5}' OR {6}.ListingStatus = '{7}') AND {8}.QuantitySold > 0" +
                " GROUP BY {9}.WLShippingProfileID", prefix, TableNamesEnum.Listing, prefix, prefix, prefix,
                ListingStatusCodeType.Completed, prefix, ListingStatusCodeType.Ended, prefix, prefix);

            DataTable dt = this.ExecuteSelectSQL(cmdText);
            if (dt == null || dt.Rows.Count == 0)
            {
                return dict;
            }
            else
            {
                foreach (DataRow row in dt.Rows)
                {
                    dict.Add(Convert.ToInt64(row[0]), Convert.ToInt64(row[1]));
                }
            }

            return dict;

        }
        /// <summary>
        /// Same grouping as GetCountOfActiveListingForEachPaymentProfile, but keyed on the return
        /// profile.
        /// </summary>
        public Dictionary<long, long> GetCountOfActiveListingForEachReturnProfile()
        {
            Dictionary<long, long> dict = new Dictionary<long, long>();
            String prefix = GetTablePrefix(TableNamesEnum.Listing);
            String cmdText = "SELECT " + prefix + ".WLReturnProfileID, COUNT(*) FROM " + TableNamesEnum.Listing.ToString() + " " +
                prefix + " WHERE " + prefix + ".WLReturnProfileID IS NOT NULL AND " +
                GetCountOfActiveListingsWhereClause() + " GROUP BY " + prefix + ".WLReturnProfileID";

            DataTable dt = this.ExecuteSelectSQL(cmdText);
            if (dt == null || dt.Rows.Count == 0)
            {
                return dict;
            }
            else
            {
                foreach (DataRow row in dt.Rows)
                {
                    dict.Add(Convert.ToInt64(row[0]), Convert.ToInt64(row[1]));
                }
            }

            return dict;
        }
        public DataTable GetListingTemplateByBTItemID(String btItemID)
        {
            String sqlCommand = "SELECT * FROM " + TableNamesEnum.ListingTemplates.ToString() + " WHERE BTItemID = @p1";

            DbParameter[] parameters = GetDbParameters(1);
            parameters[0].Value = btItemID;

            return this.ExecuteSelectSQL(sqlCommand, parameters);
        }
        /// <summary>
        /// Replaces every picture link of the product. Existing ProductPictures rows are deleted
        /// first, and new rows are added to the table fetched through the filter ProductID = -1.
        /// Only positive picture IDs are stored, and Sno numbers them 1, 2, 3 in list order. For
        /// example, IDs [12, 0, 15] give (12, Sno 1) and (15, Sno 2).
        /// </summary>
        public void InsertPicturesForProduct(ProductPictureDOType productPictureDO)
        {
            this.DeleteAllProductPicturesForProductID(productPictureDO.ProductID);

            String whereClause = "ProductID = -1";
            DataTable dtSelect = GetEmptyDataTable(TableNamesEnum.ProductPictures, whereClause);

            Int32 count = 0;
            foreach (Int64 pictureID in productPictureDO.PictureIDs)
            {
                if (pictureID > 0)
                {
                    count++;
                    DataRow dr = dtSelect.NewRow();
                    dr["ProductID"] = productPictureDO.ProductID;
                    dr["PictureID"] = pictureID;
                    dr["Sno"] = count;
                    dtSelect.Rows.Add(dr);
                }
            }

            SaveChanges(dtSelect, TableNamesEnum.ProductPictures.ToString(), "");
        }

        /// <summary>
        /// Every listing row with this eBay item ID is updated. The status is stored as the enum
        /// name.
        /// </summary>
        public void MarkItemAsEnded(String itemID, DateTime endTime)
        {
            String sqlCommand = "UPDATE " + TableNamesEnum.Listing.ToString() + " SET ListingStatus = @p1, EndTime = @p2 WHERE eBayItemID = @p3";

            DbParameter[] parameters = GetDbParameters(3);
            parameters[0].Value = ListingStatusCodeType.Ended.ToString();
            parameters[1].Value = endTime;
            parameters[2].Value = itemID;

            ExecuteSQL(sqlCommand, parameters);
        }
        /// <summary>
        /// The WHERE clause writes only while AutoListedID is NULL or 0, so the first ID recorded
        /// is kept and later calls change nothing.
        /// </summary>
        public void SetAutoListedIDForListing(long originalListingID, long newlistingID)
        {
            String sqlCommand = "UPDATE " + TableNamesEnum.Listing.ToString() +
                " SET AutoListedID = @p1 WHERE ListingID = @p2 AND (AutoListedID IS NULL OR AutoListedID = 0)";

            DbParameter[] parameters = GetDbParameters(2);
            parameters[0].Value = newlistingID;
            parameters[1].Value = originalListingID;

            ExecuteSQL(sqlCommand, parameters);
        }
        /// <summary>
        /// The first query matches listings through the product's SKU; the out table comes from
        /// GetAllActiveFixedPriceVariationUSListingsForSku, which matches through the variation's
        /// SKU. Both queries run, whether or not either one returns rows.
        /// </summary>
        public DataTable GetAllActiveFixedPriceNonVariationUSListingsForSku(String sku, out DataTable dtListingVariations)
        {

            String sqlCommand = "SELECT l.* FROM " + TableNamesEnum.Listing.ToString() + " l INNER JOIN " +
                TableNamesEnum.Products.ToString() + " p ON p.ProductID = l.ProductID WHERE l.ListingStatus = 'Active'" +
                " AND ListingType = 'FixedPriceItem' AND l.Site = 'US' AND p.SKU = @p1";

            DbParameter[] parameters = GetDbParameters(1);
            parameters[0].Value = sku;

            DataTable dtListings = this.ExecuteSelectSQL(sqlCommand, parameters);

            dtListingVariations = GetAllActiveFixedPriceVariationUSListingsForSku(sku);

            return dtListings;
        }
        /// <summary>
        /// Same as GetAllActiveFixedPriceNonVariationUSListingsForSku, but with no status filter,
        /// so ended listings are included.
        /// </summary>
        public DataTable GetAllFixedPriceNonVariationUSListingsForSku(String sku, out DataTable dtListingVariations)
        {

            String sqlCommand = "SELECT l.* FROM " + TableNamesEnum.Listing.ToString() + " l INNER JOIN " +
                TableNamesEnum.Products.ToString() + " p ON p.ProductID = l.ProductID WHERE" +
                " l.ListingType = 'FixedPriceItem' AND l.Site = 'US' AND p.SKU = @p1";

            DbParameter[] parameters = GetDbParameters(1);
            parameters[0].Value = sku;

            DataTable dtListings = this.ExecuteSelectSQL(sqlCommand, parameters);

            dtListingVariations = GetAllFixedPriceVariationUSListingsForSku(sku);

            return dtListings;
        }
        /// <summary>
        /// Each result row holds the variation's columns followed by its listing's columns. The SKU
        /// is matched on the variation, not on the product.
        /// </summary>
        public DataTable GetAllActiveFixedPriceVariationUSListingsForSku(String sku)
        {
            String sqlCommand = "SELECT lv.*, l.* FROM " + TableNamesEnum.ListingVariations.ToString() + " lv INNER JOIN " +
                TableNamesEnum.Listing.ToString() + " l ON lv.ListingID = l.ListingID" +
                " WHERE l.ListingStatus = 'Active' AND ListingType = 'FixedPriceItem' AND l.Site = 'US' AND lv.SKU = @p1";

            DbParameter[] parameters = GetDbParameters(1);
            parameters[0].Value = sku;

            return this.ExecuteSelectSQL(sqlCommand, parameters);
        }
        /// <summary>
        /// Same join as GetAllActiveFixedPriceVariationUSListingsForSku, but without the Active
        /// status filter.
        /// </summary>
        public DataTable GetAllFixedPriceVariationUSListingsForSku(String sku)
        {
            String sqlCommand = "SELECT lv.*, l.* FROM " + TableNamesEnum.ListingVariations.ToString() + " lv INNER JOIN " +
                TableNamesEnum.Listing.ToString() + " l ON lv.ListingID = l.ListingID" +
                " WHERE l.ListingType = 'FixedPriceItem' AND l.Site = 'US' AND lv.SKU = @p1";

            DbParameter[] parameters = GetDbParameters(1);
            parameters[0].Value = sku;

            return this.ExecuteSelectSQL(sqlCommand, parameters);
        }
        /// <summary>
        /// With excludeDisabledRules, rows with a NULL IsDisabled count as enabled; SQL Server
        /// converts the 'false' literal for the comparison. In both cases the rules are ordered by
        /// name, and the table is given the AutoListRule table name.
        /// </summary>
        public DataTable GetAllAutoListRules(Boolean excludeDisabledRules = false)
        {
            String sqlCommand;
            if (excludeDisabledRules)
            {
                sqlCommand = "SELECT * FROM " + TableNamesEnum.AutoListRule.ToString() + " WHERE (IsDisabled IS NULL OR IsDisabled = 'false')";
            }
            else
            {
                sqlCommand = "SELECT * FROM " + TableNamesEnum.AutoListRule.ToString();
            }

            sqlCommand += " ORDER BY RuleName";

            DataTable dt = this.ExecuteSelectSQL(sqlCommand);
            if (dt != null)
            {
                dt.TableName = TableNamesEnum.AutoListRule.ToString();
            }

            return dt;
        }
        /// <summary>
        /// An unknown ID gives an empty table rather than null. SaveAutoListRule relies on this to
        /// decide whether to insert a new rule.
        /// </summary>
        public DataTable GetAutoListRuleByID(long ruleID)
        {
            String sqlCommand = "SELECT * FROM " + TableNamesEnum.AutoListRule.ToString() + " WHERE RuleID = @p1";

            DbParameter[] parameters = GetDbParameters(1);
            parameters[0].Value = ruleID;

            DataTable dt = this.ExecuteSelectSQL( sqlCommand, parameters);
            dt.TableName = TableNamesEnum.AutoListRule.ToString();

            return dt;
        }
        /// <summary>
        /// Does nothing for a null or empty list. Mapping rows are removed before the rules, so no
        /// ListingTemplatesWithAutoListRule row is left pointing at a deleted rule.
        /// </summary>
        public void DeleteAutoListRulesByIDsIN(List<long> ruleIDs)
        {
            if (ruleIDs == null || ruleIDs.Count == 0)
            {
                return;
            }

            //first delete all the rules mappings
            String ids = UtilsType.CollectionToCSV(ruleIDs, false, ",");
            String sqlCommand = "DELETE FROM " + TableNamesEnum.ListingTemplatesWithAutoListRule.ToString() +
                String.Format(" WHERE RuleID IN ({0})", ids);
            this.ExecuteSQL(sqlCommand, null);

            //now delete all the rules
            sqlCommand = "DELETE FROM " + TableNamesEnum.AutoListRule.ToString() +
                String.Format(" WHERE RuleID IN ({0})", ids);
            this.ExecuteSQL(sqlCommand, null);
        }
        /// <summary>
        /// Every listed rule gets the same IsDisabled value: true disables the rules and false
        /// enables them.
        /// </summary>
        public void EnableDisableAutoListRulesByIDsIN(List<long> ruleIDs, bool disableThem)
        {
            if (ruleIDs == null || ruleIDs.Count == 0)
            {
                return;
            }

            String ids = UtilsType.CollectionToCSV(ruleIDs, false, ",");
            String sqlCommand = "UPDATE " + TableNamesEnum.AutoListRule.ToString() +
                " SET IsDisabled = @p1" +
                String.Format(" WHERE RuleID IN ({0})", ids);

            DbParameter[] parameters = GetDbParameters(1);
            parameters[0].Value = disableThem;

            this.ExecuteSQL(sqlCommand, parameters);
        }
        public void UpdateAutoListRuleNextExecutionTime(long ruleID, DateTime nextExecutionTime)
        {
            String sqlCommand = "UPDATE " + TableNamesEnum.AutoListRule.ToString() +
                " SET NextExecutionTime = @p1 WHERE RuleID = @p2";

            DbParameter[] parameters = GetDbParameters(2);
            parameters[0].Value = nextExecutionTime;
            parameters[1].Value = ruleID;

            ExecuteSQL(sqlCommand, parameters);
        }
        /// <summary>
        /// Inserts the rule when GetAutoListRuleByID finds no row for its RuleID and updates it
        /// otherwise; DateCreated is set only on insert. DateLastUpdated is always set to now, so
        /// an existing row is always saved as modified. A new rule's database-assigned RuleID is
        /// copied back into autoListRuleDO when the row has no errors. It returns false when the
        /// load gives null or the saved row has errors.
        /// </summary>
        public bool SaveAutoListRule(AutoListRuleDO autoListRuleDO)
        {
            DataTable dt = this.GetAutoListRuleByID(autoListRuleDO.RuleID);
            if (dt == null)
            {
                return false;
            }

            Boolean isNew = false;
            DateTime now = DateTime.UtcNow;
            DataRow dr = null;

            if (dt.Rows.Count > 0)
            {
                dr = dt.Rows[0];
            }
            else
            {
                dr = dt.NewRow();
                SetFieldValue(dr, "DateCreated", now);
                isNew = true;
            }

            SetFieldValue(dr, "RuleName", autoListRuleDO.RuleName);
            SetFieldValue(dr, "StartTime", autoListRuleDO.StartTime);
            SetFieldValue(dr, "EndTime", autoListRuleDO.EndTime);
            // The cast routes the value to the long? overload of SetFieldValue.
            SetFieldValue(dr, "ExecutionIntervalInDays", (long)autoListRuleDO.ExecutionIntervalInDays);
            SetFieldValue(dr, "IsDisabled", autoListRuleDO.IsDisabled);
            SetFieldValue(dr, "NextExecutionTime", autoListRuleDO.NextExecutionTime);
            SetFieldValue(dr, "DateLastUpdated", now);

            if (isNew)
            {
                dt.Rows.Add(dr);
                this.SaveChanges(dt, TableNamesEnum.AutoListRule.ToString(), "RuleID");
                
                if (!dr.HasErrors)
                {
                    autoListRuleDO.RuleID = Convert.ToInt64(dr["RuleID"]);
                }
            }
            else
            {
                this.SaveChanges(dt, TableNamesEnum.AutoListRule.ToString(), "RuleID");
            }

            return !dr.HasErrors;
        }
        /// <summary>
        /// Matches the name exactly and can return more than one rule.
        /// </summary>
        public DataTable GetAllAutoListRulesByName(String ruleName)
        {
            String sqlCommand = "SELECT * FROM " + TableNamesEnum.AutoListRule.ToString() + " WHERE RuleName = @p1";

            DbParameter[] parameters = GetDbParameters(1);
            parameters[0].Value = ruleName;

            return this.ExecuteSelectSQL(sqlCommand, parameters);
        }
        /// <summary>
        /// Links each listing template to the rule and saves each template's mapping separately. A
        /// template already linked to this rule is skipped. Otherwise RuleID is set and the
        /// last-run fields are cleared, so tracking restarts for the new rule. For example,
        /// template 5 moved from rule 2 to rule 3 gets RuleID 3 and four DBNull fields. A null
        /// query result stops the whole loop, so the remaining templates are not processed.
        /// </summary>
        public void SetAutoListRuleOnListingTemplates(long ruleID, List<long> listingTemplateIDs)
        {
            String sqlCommand = "SELECT * FROM " + TableNamesEnum.ListingTemplatesWithAutoListRule.ToString() +
                    " WHERE ListingTemplateID = @p1";

            foreach (long listingTemplateID in listingTemplateIDs)
            {
                DbParameter[] parameters = GetDbParameters(1);
                parameters[0].Value = listingTemplateID;

                DataTable dt = this.ExecuteSelectSQL(sqlCommand, parameters);
                Boolean isNew = false;
                DataRow dr = null;

                if (dt == null)
                {
                    return;
                }

                if (dt.Rows.Count == 0)
                {
                    dr = dt.NewRow();
                    isNew = true;
                    dr["ListingTemplateID"] = listingTemplateID;
                    dr["DateCreated"] = DateTime.UtcNow;
                }
                else
                {
                    // Only the first mapping row of a template is read and changed.
                    dr = dt.Rows[0];
                    //unnessary saving don't go about
                    if (Convert.ToInt64(dr["RuleID"]) == ruleID)
                    {
                        continue;
                    }
                }

                dr["RuleID"] = ruleID;
                dr["LastSuccessfulListingIDCreated"] = DBNull.Value;
                dr["LastSuccessfulListingIDCreatedOn"] = DBNull.Value;
                dr["LastDateOfExecution"] = DBNull.Value;
                dr["LastSubmissionError"] = DBNull.Value;
                if (isNew)
                {
                    dt.Rows.Add(dr);
                }

                this.SaveChanges(dt, TableNamesEnum.ListingTemplatesWithAutoListRule.ToString(), "");
            }
        }
        #endregion
    }
}
