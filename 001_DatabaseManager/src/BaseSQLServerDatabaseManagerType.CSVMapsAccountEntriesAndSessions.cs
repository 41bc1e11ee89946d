/*
 * Reads and writes the database rows behind several application features, each method building a
 * SQL statement, running it through the class's shared helpers (GetDbParameters, ExecuteSelectSQL,
 * ExecuteSQL, SaveChanges) and shaping the result. It covers CSV column maps, lookups of eBay
 * motorcycle compatibility values, eBay account entries, addresses, and the client computer
 * sessions that choose one queue processor. Values go in as @p1..@pN parameters, with two
 * exceptions: the Amazon order filter and the lists of years are pasted into the SQL text. Account
 * entries and addresses are upserts: a row is looked up by its natural key, then either edited or
 * added as a new row, and SaveChanges writes it. The session methods share the
 * ClientComputerSessions table, where IsQueueProcessor and LastPingAt together decide which
 * session holds the processor role.
 */
using DataObject;
using eBayAPIManager.ebaySvc;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Net;

namespace DatabaseManager
{
    public abstract partial class BaseSQLServerDatabaseManagerType : IDatabaseManager
    {
        /// <summary>
        /// Builds a WHERE fragment, without the WHERE keyword, that filters Amazon orders by
        /// marketplace and seller. Each column is qualified with the AmznOrder prefix from
        /// GetTablePrefix ("ao"), so the fragment only works in a query that aliases that table the
        /// same way. A blank argument or "All" drops that condition, and if both are dropped the
        /// result is an empty string. Example: marketplace "X" and seller "All" give
        /// ao.MarketplaceId = 'X'.
        /// </summary>
        private string GetSiteAndSellerWhereClauseForAmznOrders(string marketplaceId, string sellerId)
        {
            string amznOrderWhereClause = string.Empty;
            string amznOrderPrefix = GetTablePrefix(Common.TableNamesEnum.AmznOrder);
            if (!string.IsNullOrWhiteSpace(marketplaceId) && marketplaceId != "All")
            {
                // The marketplace id is written into the SQL text rather than passed as a
                // parameter, so each single quote is doubled to keep the string literal closed.
                amznOrderWhereClause += amznOrderPrefix + ".MarketplaceId = '" + marketplaceId.Replace("'", "''") + "'";
            }

            // The seller condition covers the whole chain of linked old and new accounts, so
            // orders placed under an earlier or later account id of the same seller are also
            // matched.
            if (!string.IsNullOrWhiteSpace(sellerId) && sellerId != "All")
            {
                if (!string.IsNullOrWhiteSpace(amznOrderWhereClause))
                {
                    amznOrderWhereClause += " AND ";
                }
                string sellerIDCSV = Common.UtilsType.StringCollectionToCSV(GetAllSellerAccountsOldOrNew(sellerId), true);
                amznOrderWhereClause = amznOrderWhereClause + amznOrderPrefix + ".SellerId IN (" + sellerIDCSV + ")";
            }
            return amznOrderWhereClause;
        }
        /// <summary>
        /// Returns the selected seller id plus every account id linked to it through NewUserID, in
        /// either direction, with the selected id always first. Accounts marked as old are included
        /// and ignored accounts are not.
        /// </summary>
        public List<string> GetAllSellerAccountsOldOrNew(string selectedSeller)
        {
            List<string> sellerIDs = new List<string>() { selectedSeller };
            DataTable userIdDataTable = GetAllSellerAccounts(includeOLdAccounts: true, includeIgnoredAccounts: false);
            Dictionary<string, string> newUserIdDictionary = new Dictionary<string, string>();
            Dictionary<string, string> oldUserIdDictionary = new Dictionary<string, string>();
            // Builds two maps, old to new and new to old, from rows that have a non-blank
            // NewUserID. Dictionary.Add throws if a UserID repeats, or if two accounts share one
            // NewUserID.
            foreach (DataRow dr in userIdDataTable.Rows)
            {
                if (dr["NewUserID"] != DBNull.Value)
                {
                    string userId = dr["UserID"] as string;
                    string newUserId = dr["NewUserID"] as string;
                    if (!string.IsNullOrWhiteSpace(newUserId))
                    {
                        newUserIdDictionary.Add(userId, newUserId);
                        oldUserIdDictionary.Add(newUserId, userId);
                    }
                }
            }

            // sellerIDs grows while this loop runs, and Count is read again on each pass, so links
            // are followed transitively. Example: with A→B and B→C, starting from [A] gives i=0
            // adds B, i=1 adds C, i=2 finds nothing new, result [A, B, C]. The Contains checks
            // stop cycles from looping forever.
            for (int i = 0; i < sellerIDs.Count; i++)
            {
                string sId = sellerIDs[i];
                if (newUserIdDictionary.ContainsKey(sId) && !sellerIDs.Contains(newUserIdDictionary[sId]))
                {
                    sellerIDs.Add(newUserIdDictionary[sId]);
                }

                if (oldUserIdDictionary.ContainsKey(sId) && !sellerIDs.Contains(oldUserIdDictionary[sId]))
                {
                    sellerIDs.Add(oldUserIdDictionary[sId]);
                }
            }

            return sellerIDs;
        }
        /// <summary>
        /// Treats the store as present when the Shopify webhook secret setting holds a non-blank
        /// value.
        /// </summary>
        public bool HasShopifyStore()
        {
            return !string.IsNullOrWhiteSpace(GetSettingValue(SettingNameEnum.ShopifyWebhookSecretRegistered));
        }
        /// <summary>
        /// True when GetAllEtsyUsers returns at least one row. A null table counts as no store.
        /// </summary>
        public bool HasEtsyStore()
        {
            DataTable dt = this.GetAllEtsyUsers();
            return dt != null && dt.Rows.Count > 0;
        }
        #region CSV HeaderMaps

        #region GetAll

        #region CSVMaps

        /// <summary>
        /// forCreateOnly selects the maps by their Usage column: null returns all maps, true
        /// returns those with Usage "Create", false those with "Edit". Results are sorted by
        /// MapName in every case.
        /// </summary>
        public DataTable GetAllCSVMaps(bool? forCreateOnly)
        {
            string sql = string.Format("SELECT * FROM {0}", Common.TableNamesEnum.CSVMap);
            DbParameter[] dbParameters = null;
            // dbParameters stays null when no filter is added, and ExecuteSelectSQL is called with
            // a null parameter array in that case.
            if (forCreateOnly.HasValue)
            {
                sql += " WHERE Usage = @p1";
                dbParameters = this.GetDbParameters(1);
                dbParameters[0].Value = forCreateOnly.Value ? "Create" : "Edit";
            }
            sql += " ORDER BY MapName";
            DataTable dt = this.ExecuteSelectSQL(sql, dbParameters);
            // The table is named after the CSVMap enum member, the same naming used elsewhere in
            // this file for tables that are returned.
            dt.TableName = Common.TableNamesEnum.CSVMap.ToString();
            return dt;
        }
        #endregion

        #endregion

        #region Get
        #region eBayCompatibility
        #region CSVMaps
        /// <summary>
        /// Returns every CSVMap row whose MapName equals mapName exactly. The table is empty when
        /// no map has that name.
        /// </summary>
        public DataTable GetCSVMapByName(string mapName)
        {
            string sql = string.Format("SELECT * FROM {0} WHERE MapName = @p1 ", Common.TableNamesEnum.CSVMap);
            DbParameter[] dbParameters = this.GetDbParameters(1);
            dbParameters[0].Value = mapName;
            DataTable dt = this.ExecuteSelectSQL(sql, dbParameters);
            dt.TableName = Common.TableNamesEnum.CSVMap.ToString();
            return dt;
        }
        #endregion
        #endregion
        #endregion

        #region Delete
        #region eBayCompatibility
        #region CSVMaps
        /// <summary>
        /// Deletes the map row itself, not its mapped columns, which DeleteAllCSVMappedColumns
        /// removes. The return value is whatever ExecuteSQL reports.
        /// </summary>
        public int DeleteCSVMapByName(string mapName)
        {
            string sql = string.Format("DELETE FROM {0} WHERE MapName = @p1 ", Common.TableNamesEnum.CSVMap);
            DbParameter[] dbParameters = this.GetDbParameters(1);
            dbParameters[0].Value = mapName;
            return this.ExecuteSQL(sql, dbParameters);
        }
        #endregion
        #endregion
        #endregion

        #region CSVMappedColumns

        #region GetAll

        #region eBayCompatibility
        #region CSVMappedColumns
        /// <summary>
        /// Returns the column mappings of one map, sorted by ExternalColumnName. When
        /// addAdditionalColumns is true, the prefixed internal names are split into a display label
        /// plus a name in an added column.
        /// </summary>
        public DataTable GetAllCSVMappedColumns(string mapName, bool addAdditionalColumns)
        {
            string sql = string.Format("SELECT * FROM {0} WHERE MapName = @p1 ORDER BY ExternalColumnName", Common.TableNamesEnum.CSVMappedColumns);
            DbParameter[] dbParameters = this.GetDbParameters(1);
            dbParameters[0].Value = mapName;
            DataTable dt = this.ExecuteSelectSQL(sql, dbParameters);
            // The two added columns exist only in this in-memory table and are filled only for
            // rows whose InternalColumnName carries a recognised prefix. On every other row they
            // stay null.
            if (addAdditionalColumns)
            {
                DataColumn ItemSpecificNamedc = new DataColumn("ItemSpecificName", typeof(string));
                dt.Columns.Add(ItemSpecificNamedc);
                DataColumn CompatibilityNamedc = new DataColumn("CompatibilityName", typeof(string));
                dt.Columns.Add(CompatibilityNamedc);
                foreach (DataRow dr in dt.Rows)
                {
                    string internalCN = dr["InternalColumnName"] as string;
                    if (!string.IsNullOrWhiteSpace(internalCN))
                    {
                        // Example: "IS:Brand" becomes InternalColumnName "Item Specific name" with
                        // ItemSpecificName "Brand". The "C:" prefix is treated exactly like "IS:".
                        // The order of the checks does not matter, because "CP:" does not begin
                        // with "C:".
                        if (internalCN.StartsWith("IS:", StringComparison.InvariantCultureIgnoreCase))
                        {
                            string itemSpecificName = internalCN.Replace("IS:", "");
                            dr["InternalColumnName"] = "Item Specific name";
                            dr[ItemSpecificNamedc] = itemSpecificName;
                        }
                        else if (internalCN.StartsWith("C:", StringComparison.InvariantCultureIgnoreCase))
                        {
                            string itemSpecificName = internalCN.Replace("C:", "");
                            dr["InternalColumnName"] = "Item Specific name";
                            dr[ItemSpecificNamedc] = itemSpecificName;
                        }
                        else if (internalCN.StartsWith("CP:", StringComparison.InvariantCultureIgnoreCase))
                        {
                            // Example: "CP:Make" becomes InternalColumnName "Compatibility name"
                            // with CompatibilityName "Make".
                            string compatibilityName = internalCN.Replace("CP:", "");
                            dr["InternalColumnName"] = "Compatibility name";
                            dr[CompatibilityNamedc] = compatibilityName;
                        }
                    }
                }
            }
            dt.TableName = Common.TableNamesEnum.CSVMappedColumns.ToString();
            return dt;
        }
        #endregion
        #endregion

        #endregion

        #region Delete

        #region CSVMappedColumns

        #region eBayCompatibility
        /// <summary>
        /// Removes every mapped column that belongs to mapName. The CSVMap row itself is left in
        /// place.
        /// </summary>
        public int DeleteAllCSVMappedColumns(string mapName)
        {
            string sql = string.Format("DELETE FROM {0} WHERE MapName = @p1", Common.TableNamesEnum.CSVMappedColumns);
            DbParameter[] dbParameters = this.GetDbParameters(1);
            dbParameters[0].Value = mapName;
            return this.ExecuteSQL(sql, dbParameters);
        }
        #endregion
        #endregion

        #endregion

        #endregion

        #endregion

        #region eBayCompatibility

        #region GetAll

        #region CSVMappedColumns
        /// <summary>
        /// First step of a cascading lookup on eBayCompatibilitySearchValues. Makes are in
        /// PropertyValue1, models in PropertyValue2, years in PropertyValue5 and submodels in
        /// PropertyValue4, and each step filters on the choices made in the steps before it.
        /// </summary>
        public List<string> GetAllMakesForUKMotorCycles(SiteCodeType siteCode, string compatibleVehicleType)
        {
            string sql = "SELECT DISTINCT PropertyValue1 FROM " + Common.TableNamesEnum.eBayCompatibilitySearchValues.ToString()
                + " WHERE SiteID = @p1 AND CompatibleVehicleType = @p2"
                + " ORDER BY PropertyValue1"; //adding for sort on make
            DbParameter[] dbParameters = this.GetDbParameters(2);
            // The site is matched by the name of the SiteCodeType enum member, not by its numeric
            // value.
            dbParameters[0].Value = siteCode.ToString();
            dbParameters[1].Value = compatibleVehicleType;
            DataTable dt = this.ExecuteSelectSQL(sql, dbParameters);
            List<string> makes = new List<string>();
            foreach (DataRow dr in dt.Rows)
            {
                // dr[0] as string yields null for a NULL or non-string value, so the list may
                // contain null entries.
                makes.Add(dr[0] as string);
            }
            return makes;
        }
        public List<string> GetAllModelsForMakeForUKMotorCycles(SiteCodeType siteCode, string compatibleVehicleType, string make)
        {
            string sql = "SELECT DISTINCT PropertyValue2 FROM " + Common.TableNamesEnum.eBayCompatibilitySearchValues.ToString()
                + " WHERE SiteID = @p1 AND CompatibleVehicleType = @p2 AND PropertyValue1 = @p3"
                + " ORDER BY PropertyValue2"; //adding for sort on model
            DbParameter[] dbParameters = this.GetDbParameters(3);
            dbParameters[0].Value = siteCode.ToString();
            dbParameters[1].Value = compatibleVehicleType;
            dbParameters[2].Value = make;
            DataTable dt = this.ExecuteSelectSQL(sql, dbParameters);
            List<string> modeles = new List<string>();
            foreach (DataRow dr in dt.Rows)
            {
                modeles.Add(dr[0] as string);
            }
            return modeles;
        }
        /// <summary>
        /// Years come back in descending order, so the newest appear first.
        /// </summary>
        public List<string> GetAllYearsForMakeAndModelForUKMotorCycles(SiteCodeType siteCode, string compatibleVehicleType, string make, string model)
        {
            string sql = "SELECT DISTINCT PropertyValue5 FROM " + Common.TableNamesEnum.eBayCompatibilitySearchValues.ToString()
    + " WHERE SiteID = @p1 AND CompatibleVehicleType = @p2 "
    + "AND PropertyValue1 = @p3 AND PropertyValue2 = @p4"
    + " ORDER BY PropertyValue5 DESC";
            DbParameter[] dbParameters = this.GetDbParameters(4);
            dbParameters[0].Value = siteCode.ToString();
            dbParameters[1].Value = compatibleVehicleType;
            dbParameters[2].Value = make;
            dbParameters[3].Value = model;

            DataTable dt = this.ExecuteSelectSQL(sql, dbParameters);
            List<string> years = new List<string>();
            foreach (DataRow dr in dt.Rows)
            {
                years.Add(dr[0] as string);
            }
            return years;
        }
        public List<string> GetAllSubmodelsForMakeModelAndYearsForUKMotorCycles(SiteCodeType siteCode, string compatibleVehicleType, string make, string model, List<string> years)
        {
            string sql = "SELECT DISTINCT PropertyValue4 FROM " + Common.TableNamesEnum.eBayCompatibilitySearchValues.ToString()
                + " WHERE SiteID = @p1 AND CompatibleVehicleType = @p2 AND PropertyValue1 = @p3 "
                + "AND PropertyValue2 = @p4 AND PropertyValue5 IN (" + Common.UtilsType.StringCollectionToCSV(years, true) + ")"
                + " ORDER BY PropertyValue4";
            DbParameter[] dbParameters = this.GetDbParameters(4);
            dbParameters[0].Value = siteCode.ToString();
            dbParameters[1].Value = compatibleVehicleType;
            dbParameters[2].Value = make;
            dbParameters[3].Value = model;
            DataTable dt = this.ExecuteSelectSQL(sql, dbParameters);
            List<string> submodels = new List<string>();
            foreach (DataRow dr in dt.Rows)
            {
                submodels.Add(dr[0] as string);
            }
            return submodels;
        }
        /// <summary>
        /// Returns the full search-value rows for a make and model, and returns null rather than an
        /// empty table when either is blank. Years are optional: a null or empty list drops the
        /// year filter and matches all years.
        /// </summary>
        public DataTable GetAlleBayCompatibilitySearchValuesForUKMotorCycles(SiteCodeType siteCode, string compatibleVehicleType, string make, string model, List<string> years)
        {
            if (string.IsNullOrWhiteSpace(make))
            {
                return null;
            }
            if (string.IsNullOrWhiteSpace(model))
            {
                return null;
            }

            string sql = "SELECT * FROM " + Common.TableNamesEnum.eBayCompatibilitySearchValues.ToString()
                + " WHERE SiteID = @p1 AND CompatibleVehicleType = @p2 AND PropertyValue1 = @p3 "
                + "AND PropertyValue2 = @p4";
            if (years != null && years.Count > 0)
            {
                sql += " AND PropertyValue5 IN (" + Common.UtilsType.StringCollectionToCSV(years, true) + ")";
            }
            DbParameter[] dbParameters = this.GetDbParameters(4);
            dbParameters[0].Value = siteCode.ToString();
            dbParameters[1].Value = compatibleVehicleType;
            dbParameters[2].Value = make;
            dbParameters[3].Value = model;
            return this.ExecuteSelectSQL(sql, dbParameters);
        }
        /// <summary>
        /// Narrower overload that also filters by submodel. Every argument except the site and
        /// vehicle type is required: a blank make, model or submodel, or a null or empty years
        /// list, returns null without querying.
        /// </summary>
        public DataTable GetAlleBayCompatibilitySearchValuesForUKMotorCycles(SiteCodeType siteCode, string compatibleVehicleType, string make, string model, List<string> years, string submodel)
        {
            if (string.IsNullOrWhiteSpace(make))
            {
                return null;
            }
            if (string.IsNullOrWhiteSpace(model))
            {
                return null;
            }
            if (years == null || years.Count == 0)
            {
                return null;
            }
            if (string.IsNullOrWhiteSpace(submodel))
            {
                return null;
            }

            string sql = "SELECT * FROM " + Common.TableNamesEnum.eBayCompatibilitySearchValues.ToString()
                + " WHERE SiteID = @p1 AND CompatibleVehicleType = @p2 AND PropertyValue1 = @p3 "
                + "AND PropertyValue2 = @p4 AND PropertyValue5 IN (" + Common.UtilsType.StringCollectionToCSV(years, true) + ") AND PropertyValue4 = @p5";
            DbParameter[] dbParameters = this.GetDbParameters(5);
            dbParameters[0].Value = siteCode.ToString();
            dbParameters[1].Value = compatibleVehicleType;
            dbParameters[2].Value = make;
            dbParameters[3].Value = model;
            dbParameters[4].Value = submodel;
            return this.ExecuteSelectSQL(sql, dbParameters);
        }
        #endregion

        /// <summary>
        /// Lowercases the values in one column using invariant-culture rules. A null table or a
        /// missing column makes the call do nothing, and DBNull cells are left as they are.
        /// </summary>
        private static void ConvertToLowerCase(DataTable dataTable, string columnName)
        {
            if (dataTable == null)
            {
                return;
            }
            if (!dataTable.Columns.Contains(columnName))
            {
                return;
            }
            foreach (DataRow drOriginal in dataTable.Rows)
            {
                if (drOriginal[columnName] != DBNull.Value)
                {
                    drOriginal[columnName] = Convert.ToString(drOriginal[columnName], CultureInfo.InvariantCulture).ToLowerInvariant();
                }
            }
            // AcceptChanges marks the edited rows as unchanged, so a later SaveChanges on this
            // table would not write the lowercased values back.
            dataTable.AcceptChanges();
        }
        #endregion

        #endregion

        #region SQLServer

        /// <summary>
        /// Runs a query on each read of the property, returning the server's ProductVersion as a
        /// string taken from the first cell of the result.
        /// </summary>
        public string GetSqlServerProductVersion
        {
            get
            {
                string sql = "SELECT SERVERPROPERTY('ProductVersion')";
                DataTable dt = ExecuteSelectSQL(sql);
                return Convert.ToString(dt.Rows[0][0]);
            }
        }

        #endregion

        #region TablePrefix

        /// <summary>
        /// Returns the short alias used for a table in hand-built SQL, such as "ao" for AmznOrder.
        /// Tables not listed here get an empty string, so a caller that qualifies columns with it
        /// would produce ".Column".
        /// </summary>
        public static string GetTablePrefix(Common.TableNamesEnum tableNamesEnum)
        {
            string prefix = string.Empty;
            switch (tableNamesEnum)
            {
                case Common.TableNamesEnum.Addresses:
                    prefix = "adr";
                    break;
                case Common.TableNamesEnum.AmznOrder:
                    prefix = "ao";
                    break;
                case Common.TableNamesEnum.AmznOrderItem:
                    prefix = "aoi";
                    break;
                case Common.TableNamesEnum.AmznProducts:
                    prefix = "ap";
                    break;
                case Common.TableNamesEnum.Listing:
                    prefix = "l";
                    break;
                case Common.TableNamesEnum.eBayShippingService:
                    prefix = "ss";
                    break;
                case Common.TableNamesEnum.ListingItemSpecifics:
                    prefix = "lis";
                    break;
                case Common.TableNamesEnum.Orders:
                    prefix = "o";
                    break;
                case Common.TableNamesEnum.Products:
                    prefix = "p";
                    break;
                case Common.TableNamesEnum.Transactions:
                    prefix = "t";
                    break;
                case Common.TableNamesEnum.ListingVariations:
                    prefix = "lv";
                    break;
                case Common.TableNamesEnum.ListingVariationPictures:
                    prefix = "lvp";
                    break;
                case Common.TableNamesEnum.ListingTemplates:
                    prefix = "lt";
                    break;
                case Common.TableNamesEnum.ListingTemplateItemSpecifics:
                    prefix = "ltis";
                    break;
                case Common.TableNamesEnum.ListingTemplateVariationPictures:
                    prefix = "ltvp";
                    break;
                case Common.TableNamesEnum.ListingTemplatesWithAutoListRule:
                    prefix = "ltwalr";
                    break;
                case Common.TableNamesEnum.AutoListRule:
                    prefix = "alr";
                    break;
                case Common.TableNamesEnum.ListingRules:
                    prefix = "lr";
                    break;
                case Common.TableNamesEnum.ProductPictures:
                    prefix = "pp";
                    break;
                case Common.TableNamesEnum.Pictures:
                    prefix = "pi";
                    break;
                case Common.TableNamesEnum.ProductsDescription:
                    prefix = "pd";
                    break;
                case Common.TableNamesEnum.Inventory:
                    prefix = "i";
                    break;
                case Common.TableNamesEnum.ShopifyProducts:
                    prefix = "sp";
                    break;
                case Common.TableNamesEnum.Shopify_ProductVariant:
                    prefix = "spv";
                    break;

                default:
                    break;
            }
            return prefix;
        }

        #endregion

        #region AccEntries
        /// <summary>
        /// Returns an item's account entries ordered by Date. With fromDate set, only entries on or
        /// after that moment are included.
        /// </summary>
        public DataTable GetAllAccountEntriesForItem(string ebayItemID, DateTime? fromDate)
        {
            string sql = "SELECT * FROM " + Common.TableNamesEnum.AccountEntries.ToString() + " WHERE ItemID = @p1";
            DbParameter[] dbParameters;
            // The parameter array is sized to match the SQL text, so the fromDate check is
            // repeated below to fill @p2 only when it exists.
            if (fromDate != null)
            {
                sql += " AND Date >= @p2";
                dbParameters = this.GetDbParameters(2);
            }
            else
            {
                dbParameters = this.GetDbParameters(1);
            }
            sql += " ORDER BY DATE";
            dbParameters[0].Value = ebayItemID;
            if (fromDate != null)
            {
                dbParameters[1].Value = fromDate.Value;
            }
            DataTable dt = this.ExecuteSelectSQL(sql, dbParameters);
            dt.TableName = Common.TableNamesEnum.AccountEntries.ToString();
            return dt;
        }
        /// <summary>
        /// Finds the earliest Transactions.CreatedDate for an item, or null when the item has no
        /// transactions.
        /// </summary>
        private DateTime? GetDateOfFirstSaleFromItem(string eBayItemID)
        {
            string sql = "SELECT Min(CreatedDate) FROM Transactions WHERE ItemID = @p1";
            DbParameter[] dbParameters = this.GetDbParameters(1);
            dbParameters[0].Value = eBayItemID;
            DataTable dt = this.ExecuteSelectSQL(sql, dbParameters);
            dt.TableName = Common.TableNamesEnum.Transactions.ToString();
            // MIN over no rows returns a single NULL row, not zero rows, so the DBNull check is
            // the one that catches an item with no sales.
            if (dt == null || dt.Rows.Count == 0 || dt.Rows[0][0] == DBNull.Value)
            {
                return null;
            }

            return Convert.ToDateTime(dt.Rows[0][0]);
        }
        /// <summary>
        /// Looks up an entry by the five fields that together act as its identity: date, type,
        /// item, reference number and memo.
        /// </summary>
        private DataTable GetAccountEntry(DateTime date, string entryType, string itemID, string refNumber, string memo)
        {
            string sql = "SELECT * FROM " + Common.TableNamesEnum.AccountEntries.ToString() + " WHERE ";
            sql += "[Date] = @p1 AND EntryType = @p2 AND ItemID = @p3 AND RefNumber = @p4 AND [Memo] = @p5";
            DbParameter[] dbParameters = this.GetDbParameters(5);
            dbParameters[0].Value = date;
            dbParameters[1].Value = entryType;
            dbParameters[2].Value = itemID;
            dbParameters[3].Value = refNumber;
            // A null memo is searched as an empty string, because InsertAccountEntries stores
            // blank memos as empty strings.
            dbParameters[4].Value = memo ?? string.Empty;
            DataTable dt = this.ExecuteSelectSQL(sql, dbParameters);
            dt.TableName = Common.TableNamesEnum.AccountEntries.ToString();
            return dt;
        }

        /// <summary>
        /// Used by the import options to save the eBay account entries (Paypal charges or similar)
        /// </summary>
        /// <param name="accountEntries"></param>
        public void SaveAccountEntries(AccountEntryType[] accountEntries)
        {
            if (accountEntries == null)
            {
                throw new ArgumentNullException("accountEntries");
            }
            List<AccountEntryType> newaccountEntries = new List<AccountEntryType>();

            foreach (AccountEntryType aet in accountEntries)
            {
                // Entries with a blank ItemID or item "0" are never stored, whether as updates or
                // as inserts.
                if (string.IsNullOrWhiteSpace(aet.ItemID) || aet.ItemID.Equals("0"))
                {
                    //ignore #0 items
                    continue;
                }
                DataTable dt = GetAccountEntry(aet.Date, aet.AccountDetailsEntryType.ToString(), aet.ItemID, aet.RefNumber, aet.Memo);
                // Each existing entry is saved right away with its own SaveChanges call, while new
                // entries are collected and inserted together after the loop.
                if (dt != null && dt.Rows.Count > 0)
                {//update existing entry
                    // Netted is true only when eBay both specified it and set it to true.
                    dt.Rows[0]["Netted"] = aet.NettedSpecified && aet.Netted;
                    if (!string.IsNullOrWhiteSpace(aet.OrderId))
                    {
                        dt.Rows[0]["OrderId"] = aet.OrderId;
                    }
                    else
                    {
                        dt.Rows[0]["OrderId"] = DBNull.Value;
                    }

                    if (!string.IsNullOrWhiteSpace(aet.Title))
                    {
                        dt.Rows[0]["Title"] = aet.Title;
                    }
                    else
                    {
                        dt.Rows[0]["Title"] = DBNull.Value;
                    }

                    // An existing conversion rate is never overwritten. A rate is filled in only
                    // when the stored value is NULL.
                    if (dt.Rows[0]["ConversionRate"] == DBNull.Value && aet.ConversionRate != null)
                    {
                        dt.Rows[0]["ConversionRate"] = aet.ConversionRate.Value;
                    }
                    this.SaveChanges(dt, Common.TableNamesEnum.AccountEntries.ToString());
                }
                else
                {
                    newaccountEntries.Add(aet);
                }
            }
            try
            {
                this.InsertAccountEntries(newaccountEntries);
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Inserts all the given entries in one SaveChanges call. An empty list still makes the
        /// schema query and the save call.
        /// </summary>
        private void InsertAccountEntries(List<AccountEntryType> accountEntries)
        {
            string whereClause = "ItemID = '-1'";
            // GetEmptyDataTable is given the filter ItemID = '-1'. Its returned table provides the
            // columns for the new rows, which are then added to it.
            DataTable dt = GetEmptyDataTable(Common.TableNamesEnum.AccountEntries, whereClause);
            foreach (AccountEntryType at in accountEntries)
            {
                DataRow dr = dt.NewRow();
                dr["Date"] = at.Date;
                dr["EntryType"] = at.AccountDetailsEntryType.ToString();
                dr["ItemID"] = at.ItemID;
                dr["RefNumber"] = at.RefNumber;
                dr["Memo"] = !string.IsNullOrWhiteSpace(at.Memo) ? at.Memo : string.Empty;
                dr["TransactionID"] = string.IsNullOrWhiteSpace(at.TransactionID) ? (object)DBNull.Value : at.TransactionID;
                dr["OrderLineItemID"] = string.IsNullOrWhiteSpace(at.OrderLineItemID) ? (object)DBNull.Value : at.OrderLineItemID;
                dr["GrossDetailAmount"] = at.GrossDetailAmount != null ? at.GrossDetailAmount.Value : (object)DBNull.Value;
                dr["NetDetailAmount"] = at.NetDetailAmount != null ? at.NetDetailAmount.Value : (object)DBNull.Value;
                // An unspecified VAT percent is stored as 0 rather than NULL, unlike the money
                // amounts, which become NULL when missing.
                dr["VATPercent"] = at.VATPercentSpecified ? at.VATPercent : 0.0m;
                dr["Balance"] = at.Balance != null ? at.Balance.Value : (object)DBNull.Value;
                dr["ConversionRate"] = at.ConversionRate != null ? at.ConversionRate.Value : (object)DBNull.Value;
                dr["Description"] = string.IsNullOrWhiteSpace(at.Description) ? (object)DBNull.Value : at.Description;
                dr["ReceivedTopRatedDiscount"] = at.ReceivedTopRatedDiscountSpecified && at.ReceivedTopRatedDiscount;
                // Every newly inserted entry starts with Processed = false. The update path in
                // SaveAccountEntries never changes this flag.
                dr["Processed"] = false;

                dr["Netted"] = at.NettedSpecified && at.Netted;
                dr["OrderId"] = at.OrderId;
                dr["Title"] = at.Title;

                dt.Rows.Add(dr);
            }
            SaveChanges(dt, Common.TableNamesEnum.AccountEntries.ToString());
        }
        #endregion

        #region Addresses
        /// <summary>
        /// Saves with no PayPal address link, which UpdateAddressData stores as a NULL BTAddressID.
        /// </summary>
        public long SaveAddress(AddressType address)
        {
            return SaveAddress(address, 0);
        }
        /// <summary>
        /// saves an address for a user and returns its ID
        /// </summary>
        /// <param name="address">the eBay Address</param>
        /// <param name="btAddressID">if there is a PayPal TimeToShip Address</param>
        /// <returns>The addressID assigned to this entry</returns>
        public long SaveAddress(AddressType address, long btAddressID)
        {
            // The address is matched on eBayAddressID, not on the table's own AddressID. It
            // returns the stored AddressID, or 0 when saving fails or throws.
            if (address == null)
            {
                throw new ArgumentNullException("address");
            }
            try
            {
                string sql = "SELECT * FROM " + Common.TableNamesEnum.Addresses.ToString() + " WHERE eBayAddressID = @p1";
                DbParameter[] dbParameters = this.GetDbParameters(1);
                dbParameters[0].Value = address.AddressID;

                DataTable dt = this.ExecuteSelectSQL(sql, dbParameters);
                dt.TableName = Common.TableNamesEnum.Addresses.ToString();
                DataRow dr;
                bool newEntry = false;
                if (dt != null && dt.Rows.Count > 0)
                {//update existing entry
                    dr = dt.Rows[0];
                }
                else
                {//insert a new entry
                    dr = dt.NewRow();
                    newEntry = true;
                }
                UpdateAddressData(dr, address, btAddressID);
                if (newEntry)
                {
                    dt.Rows.Add(dr);
                }
                // SaveChanges is told that AddressID is the key field, and the AddressID value is
                // then read back from the same row, including for newly inserted rows.
                bool retValue = SaveChanges(dt, Common.TableNamesEnum.Addresses.ToString(), Common.AddressesFieldsEnum.AddressID.ToString());
                if (retValue)
                {
                    // If AddressID is not a long, theValue.Value throws, and the catch below turns
                    // that into a 0 return after HandleException.
                    long? theValue = dr[Common.AddressesFieldsEnum.AddressID.ToString()] as long?;
                    return theValue.Value;
                }
            }
            catch (Exception Ex)
            {
                // Exceptions are handed to HandleException instead of being rethrown, so callers
                // see only the 0 result.
                this.HandleException(Ex);
            }
            return 0;
        }
        /// <summary>
        /// Copies every address field into the row. Enum fields whose Specified flag is false are
        /// stored as empty strings, and a btAddressID of zero or below is stored as null.
        /// </summary>
        private void UpdateAddressData(DataRow drAddress, AddressType address, long btAddressID)
        {
            SetFieldValue(drAddress, Common.AddressesFieldsEnum.eBayAddressID.ToString(), address.AddressID);
            SetFieldValue(drAddress, "AddressOwner", address.AddressOwnerSpecified ? address.AddressOwner.ToString() : string.Empty);
            SetFieldValue(drAddress, "AddressUsage", address.AddressUsageSpecified ? address.AddressUsage.ToString() : string.Empty);
            SetFieldValue(drAddress, "CityName", address.CityName);
            SetFieldValue(drAddress, "CompanyName", address.CompanyName);
            SetFieldValue(drAddress, "Country", address.CountrySpecified ? address.Country.ToString() : string.Empty);
            SetFieldValue(drAddress, "CountryName", address.CountryName);
            SetFieldValue(drAddress, Common.AddressesFieldsEnum.County.ToString(), address.County);
            SetFieldValue(drAddress, "ExternalAddressID", address.ExternalAddressID);
            SetFieldValue(drAddress, "FirstName", address.FirstName);
            SetFieldValue(drAddress, "LastName", address.LastName);
            SetFieldValue(drAddress, "Name", address.Name);
            SetFieldValue(drAddress, "InternationalName", address.InternationalName);
            SetFieldValue(drAddress, "InternationalStateAndCity", address.InternationalStateAndCity);
            SetFieldValue(drAddress, "InternationalStreet", address.InternationalStreet);
            SetFieldValue(drAddress, "Phone", address.Phone);
            SetFieldValue(drAddress, Common.AddressesFieldsEnum.PhoneAreaOrCityCode.ToString(), address.PhoneAreaOrCityCode);
            SetFieldValue(drAddress, "PhoneCountryCode", address.PhoneCountryCodeSpecified ? address.PhoneCountryCode.ToString() : string.Empty);
            SetFieldValue(drAddress, "PhoneCountryPrefix", address.PhoneCountryPrefix);
            SetFieldValue(drAddress, Common.AddressesFieldsEnum.PhoneLocalNumber.ToString(), address.PhoneLocalNumber);
            SetFieldValue(drAddress, "Phone2", address.Phone2);
            SetFieldValue(drAddress, Common.AddressesFieldsEnum.PostalCode.ToString(), address.PostalCode);
            SetFieldValue(drAddress, "ReferenceID", address.ReferenceID);
            SetFieldValue(drAddress, "StateOrProvince", address.StateOrProvince);
            SetFieldValue(drAddress, "Street", address.Street);
            SetFieldValue(drAddress, "Street1", address.Street1);
            SetFieldValue(drAddress, "Street2", address.Street2);
            SetFieldValue(drAddress, Common.AddressesFieldsEnum.BTAddressID.ToString(), btAddressID <= 0 ? null : (long?)btAddressID);
        }

        /// <summary>
        /// Looks up by the table's own AddressID, the value SaveAddress returns, not by the eBay
        /// address id.
        /// </summary>
        public DataTable GetAddressByAddressID(long addressID)
        {
            string sql = "SELECT * FROM " + Common.TableNamesEnum.Addresses.ToString() + " WHERE AddressID = @p1";
            DbParameter[] dbParameters = this.GetDbParameters(1);
            dbParameters[0].Value = addressID;
            return this.ExecuteSelectSQL(sql, dbParameters);
        }
        #endregion

        #region ComputerSessions
        /// <summary>
        /// Records a startup or shutdown of this session, creating the row on first use with the
        /// local host name and the creation time. All times are UTC.
        /// </summary>
        public void SaveComputerSession(string sessionID, bool isStartingUp)
        {
            string sql = "SELECT * FROM " + Common.TableNamesEnum.ClientComputerSessions.ToString() + " WHERE SessionID = @p1";
            DbParameter[] dbParameters = this.GetDbParameters(1);
            dbParameters[0].Value = sessionID;
            DataTable dt = this.ExecuteSelectSQL(sql, dbParameters);
            bool newEntry = false;

            // The method returns without saving when the query gives back no table at all.
            if (dt == null)
            {
                return; // something wrong
            }
            DataRow dr;
            if (dt.Rows.Count > 0)
            {//update existing entry
                dr = dt.Rows[0];
            }
            else
            {//insert a new entry
                dr = dt.NewRow();
                newEntry = true;
            }
            if (newEntry)
            {
                dr["SessionID"] = sessionID;
                dr["ComputerName"] = Dns.GetHostName();
                dr["DateAdded"] = DateTime.UtcNow;
            }
            if (isStartingUp)
            {
                // A startup clears LastLogoutAt, so a session that has a logout time is one that
                // was shut down and not restarted since.
                dr["LastLoginAt"] = DateTime.UtcNow;
                dr["LastLogoutAt"] = DBNull.Value;
            }
            else
            {
                dr["LastLogoutAt"] = DateTime.UtcNow;
            }
            dr["LastPingAt"] = DateTime.UtcNow;
            // Every save, startup or shutdown, removes the queue processor role from this session.
            // A caller that needs the role must promote the session again afterwards.
            dr["IsQueueProcessor"] = false;
            if (newEntry)
            {
                dt.Rows.Add(dr);
            }
            SaveChanges(dt, Common.TableNamesEnum.ClientComputerSessions.ToString());
        }

        /// <summary>
        /// Clears the flag on every session first and only then sets it on this one, so at most one
        /// row ends up flagged. Returns true only when exactly one row matched sessionID. If the
        /// session row does not exist, no session holds the role afterwards.
        /// </summary>
        public bool PromoteMeAsQueueProcessor(string sessionID)
        {
            string sql = "UPDATE " + Common.TableNamesEnum.ClientComputerSessions.ToString() + " SET IsQueueProcessor = 'False' WHERE IsQueueProcessor = 'True' ";
            ExecuteSQL(sql);

            sql = "UPDATE " + Common.TableNamesEnum.ClientComputerSessions.ToString() + " SET IsQueueProcessor = 'True' WHERE SessionID = @p1";
            DbParameter[] dbParameters = this.GetDbParameters(1);
            dbParameters[0].Value = sessionID;
            return this.ExecuteSQL(sql, dbParameters) == 1;
        }
        /// <summary>
        /// Returns true only when exactly one row matched sessionID. Other sessions are not
        /// touched.
        /// </summary>
        public bool DemoteMeAsQueueProcessor(string sessionID)
        {
            string sql = "UPDATE " + Common.TableNamesEnum.ClientComputerSessions.ToString() + " SET IsQueueProcessor = 'False' WHERE SessionID = @p1";
            DbParameter[] dbParameters = this.GetDbParameters(1);
            dbParameters[0].Value = sessionID;
            return this.ExecuteSQL(sql, dbParameters) == 1;
        }
        /// <summary>
        /// Keeps the session within the 15-minute window that GetCurrentQueueProcessorSessionID
        /// uses to decide whether a processor is still alive.
        /// </summary>
        public void UpdateMyPingTime(string sessionID)
        {
            string sql = "UPDATE " + Common.TableNamesEnum.ClientComputerSessions.ToString() + " SET LastPingAt = @p1 WHERE SessionID = @p2";
            DbParameter[] dbParameters = this.GetDbParameters(2);
            dbParameters[0].Value = DateTime.UtcNow;
            dbParameters[1].Value = sessionID;
            this.ExecuteSQL(sql, dbParameters);
        }
        /// <summary>
        /// Decides whether this session is the queue processor, taking the role when
        /// allowPromotionIfNeeded is true and no live processor exists. The lock only serialises
        /// callers inside this process; other computers are not blocked by it.
        /// </summary>
        public bool IsInQueueProcessorRole(string sessionID, bool allowPromotionIfNeeded)
        {
            lock (CheckQueueProcessorRoleLock)
            {
                string qpSessionID = GetCurrentQueueProcessorSessionID(out string qpComputerName);
                if (string.IsNullOrWhiteSpace(qpSessionID))
                {
                    // After a promotion the state is read again with promotion turned off, so the
                    // recursion is at most one level deep. Re-entering the lock on the same thread
                    // is allowed by Monitor.
                    if (allowPromotionIfNeeded && PromoteMeAsQueueProcessor(sessionID))
                    {
                        return IsInQueueProcessorRole(sessionID, false);
                    }
                    return false;
                }
                if (qpSessionID.Equals(sessionID))
                {
                    return true;
                }
                // A live processor with a different session id but the same host name is taken
                // over. The same computer is assumed to have started a newer session.
                if (Dns.GetHostName() == qpComputerName)
                {//well, its me, assume my place
                    if (allowPromotionIfNeeded && PromoteMeAsQueueProcessor(sessionID))
                    {
                        return IsInQueueProcessorRole(sessionID, false);
                    }
                    return false;
                }
            }
            // Reached only when a live processor runs on another computer. Such a processor is
            // never replaced here until its ping is more than 15 minutes old.
            return false;

        }

        /// <summary>
        /// Returns the session id and computer name of a flagged session that pinged within the
        /// last 15 minutes. When there is none, it returns an empty string with computerName null.
        /// If several rows qualify, the first returned row is used.
        /// </summary>
        private string GetCurrentQueueProcessorSessionID(out string computerName)
        {
            computerName = null;
            string sql = "SELECT SessionID, ComputerName FROM " + Common.TableNamesEnum.ClientComputerSessions.ToString() + " WHERE IsQueueProcessor = 'True' AND LastPingAt >= @p1";
            DbParameter[] dbParameters = this.GetDbParameters(1);
            // Example: a processor that last pinged 20 minutes ago is filtered out here, so
            // IsInQueueProcessorRole treats the role as vacant and may promote another session.
            dbParameters[0].Value = DateTime.UtcNow.AddMinutes(-15);
            DataTable dt = ExecuteSelectSQL(sql, dbParameters);
            string sessionID = string.Empty;
            if (dt != null && dt.Rows.Count > 0)
            {
                sessionID = dt.Rows[0]["SessionID"] as string;
                computerName = dt.Rows[0]["ComputerName"] as string;
            }
            return sessionID;
        }
        #endregion
    }
}
