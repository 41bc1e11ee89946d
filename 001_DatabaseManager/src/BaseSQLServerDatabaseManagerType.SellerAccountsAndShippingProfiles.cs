/*
 * Reads and writes seller-account rows and eBay shipping-profile data in SQL Server tables through
 * the class's shared helpers: GetDbParameters builds the @p1…@pN parameters, ExecuteSelectSQL and
 * ExecuteSQL run the statements, and SaveChanges writes edited DataTables back. Seller-account
 * methods read eBaySellerAccounts, copy user preferences onto the stored row, follow NewUserID
 * links to the current account and store refreshed API tokens. The shipping-profile methods map
 * the ENCA site to CAFR before they query. SaveShippingProfiles saves each sent profile and then
 * deletes stored profiles that were not sent, all under a lock. The save methods record their
 * elapsed time in a MySqlResponseType in a finally block and pass exceptions to HandleException.
 */
using System;
using System.Collections.Generic;
using System.Data;
using eBayAPIManager.ebaySvc;
using eBayAPIManager.SellerProfilesManagementService;
using Common;
using eBayAPIManager;
using System.Data.Common;

namespace DatabaseManager
{
    public abstract partial class BaseSQLServerDatabaseManagerType : IDatabaseManager
    {
        #region Seller Account Management
        /// <summary>
        /// Loads the stored row for userId, overwrites only the preferences whose Specified flags
        /// are set in the eBay response, and saves the table. It returns false when the response is
        /// null, when the user has no row, or after HandleException has handled an exception. The
        /// finally block records the execution time even on these early returns.
        /// </summary>
        public bool UpdateSellerAccount(out MySqlResponseType mySqlResponse, string userId, GetUserPreferencesResponseType getUserPreferencesResponse)
        {
            mySqlResponse = new MySqlResponseType();
            mySqlResponse.PerformanceDataObject.EntityName = Common.DataObject.EntityNameEnum.UpdateSellerAccount;
            mySqlResponse.PerformanceDataObject.AddInput("eBayUserId", userId);
            DateTime startTime = DateTime.UtcNow;
            try
            {
                // A null response returns false before any query runs and adds no error message.
                if (getUserPreferencesResponse == null)
                {
                    return false;
                }

                string strSQLStatement = "SELECT * FROM " + TableNamesEnum.eBaySellerAccounts.ToString() + " WHERE UserID = @p1";
                DbParameter[] parameters = this.GetDbParameters(1);
                parameters[0].Value = userId;

                DataTable dtSellerAccounts = this.ExecuteSelectSQL(strSQLStatement, parameters);
                // The query matches UserID exactly, so an account stored under different casing is
                // reported here as not found.
                if (dtSellerAccounts.Rows.Count == 0)
                {
                    mySqlResponse.AddErrorMessage("UserId: " + userId + " not found in local database.");
                    return false;
                }

                // Setting a primary key makes the DataTable require unique UserId values, so it
                // would throw if the query returned two rows with the same UserId.
                dtSellerAccounts.PrimaryKey = new DataColumn[] { dtSellerAccounts.Columns["UserId"] };
                // Only the first matching row is changed and saved.
                DataRow drSellerAccount = dtSellerAccounts.Rows[0];

                if (getUserPreferencesResponse.SellerProfilePreferences != null && getUserPreferencesResponse.SellerProfilePreferences.SellerProfileOptedInSpecified)
                {
                    // The stored opt-in flag is changed only when the response marks it as
                    // specified.
                    drSellerAccount["SellerProfileOptedIn"] = getUserPreferencesResponse.SellerProfilePreferences.SellerProfileOptedIn;
                    if (getUserPreferencesResponse.SellerProfilePreferences.SupportedSellerProfiles != null && getUserPreferencesResponse.SellerProfilePreferences.SupportedSellerProfiles.Length > 0)
                    {
                        // If at least one supported seller profile is listed, the flag is forced
                        // to true. For example, OptedIn=false with one supported profile stores
                        // true.
                        drSellerAccount["SellerProfileOptedIn"] = true;
                    }
                }
                // When a Specified flag is false, the stored column keeps its current value and is
                // not cleared.
                if (getUserPreferencesResponse.OfferGlobalShippingProgramPreferenceSpecified)
                {
                    drSellerAccount["OfferGlobalShippingProgramPreference"] = getUserPreferencesResponse.OfferGlobalShippingProgramPreference;
                }
                if (getUserPreferencesResponse.OutOfStockControlPreferenceSpecified)
                {
                    drSellerAccount["OutOfStockControlPreference"] = getUserPreferencesResponse.OutOfStockControlPreference;
                }

                // The method's result is SaveChanges' result, with the edits made to the single
                // loaded row.
                return this.SaveChanges(dtSellerAccounts, TableNamesEnum.eBaySellerAccounts.ToString());
            }
            catch (Exception ex)
            {
                // After the exception is handled, control falls through to the final return false.
                this.HandleException(ex);
            }
            finally
            {
                mySqlResponse.PerformanceDataObject.TotalExecutionTimeInMS = (DateTime.UtcNow - startTime).TotalMilliseconds;
            }
            return false;
        }

        /// <summary>
        /// Builds the query as text. Ignored accounts are filtered out unless requested, UserID
        /// values are lowercased in the returned table, and the table is given the database table's
        /// name.
        /// </summary>
        public DataTable GetAllSellerAccounts(bool includeOLdAccounts = false, bool includeIgnoredAccounts = false)
        {
            string strSQLStatement = "SELECT * FROM " + TableNamesEnum.eBaySellerAccounts.ToString();
            if (!includeIgnoredAccounts)
            {
                // A NULL IsIgnored counts as not ignored.
                strSQLStatement += " WHERE (IsIgnored IS NULL OR IsIgnored = 'false')";
            }
            DataTable dtSellerAccounts = this.ExecuteSelectSQL(strSQLStatement);
            ConvertToLowerCase(dtSellerAccounts, "UserID");
            dtSellerAccounts.TableName = TableNamesEnum.eBaySellerAccounts.ToString();
            return dtSellerAccounts;
        }

        /// <summary>
        /// Picks one account that has a refresh token, has not been moved to a NewUserID and is not
        /// ignored, choosing the one with the latest HardExpirationTime. If none qualifies, it
        /// falls back to the latest non-moved account, even one that is ignored or has no token.
        /// </summary>
        public DataTable GetDefaultSellerAccount()
        {
            string strSQLStatement = "SELECT TOP 1 * FROM " + TableNamesEnum.eBaySellerAccounts.ToString() + " WHERE RefreshToken IS NOT NULL AND NewUserID IS NULL AND (IsIgnored IS NULL OR IsIgnored = 'false') ORDER BY HardExpirationTime DESC";
            DataTable dtSellerAccounts = this.ExecuteSelectSQL(strSQLStatement);
            // A null result is returned as is, without trying the fallback query.
            if (dtSellerAccounts == null)
            {
                return dtSellerAccounts;
            }

            if (dtSellerAccounts.Rows.Count == 0)
            {
                // Fall back to any current account
                strSQLStatement = "SELECT TOP 1 * FROM " + TableNamesEnum.eBaySellerAccounts.ToString() + " WHERE NewUserID IS NULL ORDER BY HardExpirationTime DESC";
                dtSellerAccounts = this.ExecuteSelectSQL(strSQLStatement);
            }
            return dtSellerAccounts;
        }

        /// <summary>
        /// Finds the row for eBayUserId and follows NewUserID links to the newest account,
        /// comparing ids case-insensitively. Example: row A has NewUserID B and row B has none; the
        /// first pass matches A and switches the search to B, and the second pass returns B. If B
        /// has no row, A's row is returned; if nothing matches at all, the result is null.
        /// </summary>
        public DataRow GetSellerAccountDataRow(DataTable dtSellerAccounts, string eBayUserId)
        {
            if (dtSellerAccounts == null)
            {
                // With no table passed in, it loads every account except ignored ones.
                dtSellerAccounts = this.GetAllSellerAccounts(true, false);
            }

            DataRow drFound = null;

            bool lookAgain = true;

            while (lookAgain)
            {
                // Reset at the start of each pass, so the loop ends unless this pass finds a
                // redirect.
                lookAgain = false;
                foreach (DataRow drSellerAccount in dtSellerAccounts.Rows)
                {
                    if ((drSellerAccount["UserID"] as string).ToLower().Equals(eBayUserId.ToLower()))
                    {
                        drFound = drSellerAccount;
                        if (drSellerAccount["NewUserID"] == DBNull.Value)
                        {
                            // The account is current; breaking leaves lookAgain false, so the
                            // outer loop also stops.
                            break;
                        }
                        // else look up the updated new account
                        eBayUserId = drSellerAccount["NewUserID"] as string;
                        // Start another full pass over the table, searching for the NewUserID
                        // value.
                        lookAgain = true;
                        break;
                    }
                }
            }

            return drFound;
        }

        /// <summary>
        /// Exact-match lookup with no case folding, no ignore filter and no NewUserID redirect.
        /// </summary>
        public DataTable GetSellerAccountByeBayUserID(string eBayUserID)
        {
            string strSQLStatement = "SELECT * FROM " + TableNamesEnum.eBaySellerAccounts.ToString() + " WHERE UserID = @p1";
            DbParameter[] parameters = this.GetDbParameters(1);
            parameters[0].Value = eBayUserID;
            return ExecuteSelectSQL(strSQLStatement, parameters);
        }
        #endregion //Seller Account Management

        #region Shipping Policy

        #region Shipping Policy Info Service

        /// <summary>
        /// This function saves an ShippingPolicyInfoService in the database.
        /// </summary>
        /// <returns>
        /// Returns true if the ShippingPolicyInfoService is saved successfully in the database, 
        /// otherwise returns false.
        /// </returns>
        private bool SaveShippingPolicyInfoService(out MySqlResponseType mySqlResponse, string eBayUserID, SiteCodeType siteCode, long profileID,
            bool isDomestic, ShippingPolicyInfoService shippingPolicyInfoService)
        {
            mySqlResponse = new MySqlResponseType();
            mySqlResponse.PerformanceDataObject.EntityName = Common.DataObject.EntityNameEnum.SavePayPalAccount;
            DateTime startTime = DateTime.UtcNow;

            try
            {
                // A stored row is identified by user, site, profile ID, domestic flag and sort
                // order. The method updates that row if it exists and otherwise inserts one.
                string strSelectSQL = "SELECT * FROM " + TableNamesEnum.eBayShippingPolicyInfoService.ToString() + " WHERE eBayUserID = @p1 AND SiteID = @p2 AND ProfileID = @p3 AND IsDomestic = @p4 AND SortOrderID = @p5";
                DbParameter[] parameters = this.GetDbParameters(5);
                parameters[0].Value = eBayUserID;
                parameters[1].Value = siteCode.ToString();
                parameters[2].Value = profileID;
                parameters[3].Value = isDomestic;
                parameters[4].Value = shippingPolicyInfoService.sortOrderId;
                DataTable dtShippingPolicyInfoService = this.ExecuteSelectSQL(strSelectSQL, parameters);
                DataRow drShippingPolicyInfoService;
                bool isInsert = false;
                if (dtShippingPolicyInfoService != null && dtShippingPolicyInfoService.Rows.Count > 0)
                {
                    drShippingPolicyInfoService = dtShippingPolicyInfoService.Rows[0];
                }
                else
                {
                    // The new row takes its schema from the empty query result, so its columns
                    // match the table.
                    drShippingPolicyInfoService = dtShippingPolicyInfoService.NewRow();
                    isInsert = true;
                }

                if (!isInsert)
                {
                    // To handle the bug of no update detection after first update (RowState remains Unchanged always).
                    // Weird! But harmless.
                    drShippingPolicyInfoService.AcceptChanges();
                }

                // Key columns are set even on an existing row, using the same values that selected
                // it.
                SetFieldValue(drShippingPolicyInfoService, "eBayUserID", eBayUserID);
                SetFieldValue(drShippingPolicyInfoService, "SiteID", siteCode.ToString());
                SetFieldValue(drShippingPolicyInfoService, "ProfileID", profileID);
                SetFieldValue(drShippingPolicyInfoService, "IsDomestic", isDomestic);
                SetFieldValue(drShippingPolicyInfoService, "SortOrderId", shippingPolicyInfoService.sortOrderId);
                SetFieldValue(drShippingPolicyInfoService, "ShippingService", shippingPolicyInfoService.shippingService);
                // A null cost object is stored as 0.0, so a missing cost cannot be told apart from
                // a zero cost.
                SetFieldValue(drShippingPolicyInfoService, "ShippingServiceCost", shippingPolicyInfoService.shippingServiceCost != null ? shippingPolicyInfoService.shippingServiceCost.Value : 0.0);
                SetFieldValue(drShippingPolicyInfoService, "ShippingServiceAdditionalCost", shippingPolicyInfoService.shippingServiceAdditionalCost != null ? shippingPolicyInfoService.shippingServiceAdditionalCost.Value : 0.0);
                SetFieldValue(drShippingPolicyInfoService, "ShippingSurcharge", shippingPolicyInfoService.shippingSurcharge != null ? shippingPolicyInfoService.shippingSurcharge.Value : 0.0);
                SetFieldValue(drShippingPolicyInfoService, "CODFee", shippingPolicyInfoService.codFee != null ? shippingPolicyInfoService.codFee.Value : 0.0);
                // Each flag is stored true only when it is both specified and true; an unspecified
                // flag becomes false.
                SetFieldValue(drShippingPolicyInfoService, "FreeShipping", shippingPolicyInfoService.freeShippingSpecified && shippingPolicyInfoService.freeShipping);
                SetFieldValue(drShippingPolicyInfoService, "FastShipping", shippingPolicyInfoService.fastShippingSpecified && shippingPolicyInfoService.fastShipping);
                SetFieldValue(drShippingPolicyInfoService, "BuyerResponsibleForShipping", shippingPolicyInfoService.buyerResponsibleForShippingSpecified && shippingPolicyInfoService.buyerResponsibleForShipping);
                SetFieldValue(drShippingPolicyInfoService, "BuyerResponsibleForPickup", shippingPolicyInfoService.buyerResponsibleForPickupSpecified && shippingPolicyInfoService.buyerResponsibleForPickup);
                // Ship-to locations are joined into one comma-separated string; a null array
                // stores an empty string.
                SetFieldValue(drShippingPolicyInfoService, "ShipToLocationsAsCSV", shippingPolicyInfoService.shipToLocation != null ? UtilsType.StringArrayToCSV(shippingPolicyInfoService.shipToLocation, false, true, ",") : string.Empty);

                // WLProfileID is copied from the stored shipping profile. That lookup maps ENCA to
                // CAFR, while SiteID above is written from the unmapped siteCode. If no profile is
                // found, the column is left unchanged.
                DataTable dtShippingProfile = this.GetShippingProfileByID(siteCode, profileID, eBayUserID);
                if (dtShippingProfile != null && dtShippingProfile.Rows.Count > 0)
                {
                    SetFieldValue(drShippingPolicyInfoService, "WLProfileID", Convert.ToInt64(dtShippingProfile.Rows[0]["WLProfileID"]));
                }

                if (isInsert)
                {
                    // A new row is attached only after all fields are filled, so SaveChanges sees
                    // it as an insert.
                    dtShippingPolicyInfoService.Rows.Add(drShippingPolicyInfoService);
                }

                return SaveChanges(dtShippingPolicyInfoService, TableNamesEnum.eBayShippingPolicyInfoService.ToString());
            }
            catch (Exception ex)
            {
                this.HandleException(ex);
            }
            finally
            {
                mySqlResponse.PerformanceDataObject.TotalExecutionTimeInMS = (DateTime.UtcNow - startTime).TotalMilliseconds;
            }
            return false;
        }

        private DataTable GetAllShippingPolicyInfoService(string eBayUserID, SiteCodeType siteCode, long wlProfileID, bool isDomestic)
        {
            // This is an inner join with the eBayShippingService table on site and service code.
            // Service rows without a matching service definition are left out. Rows are filtered
            // by WLProfileID, not ProfileID, and ordered by SortOrderID.
            string strSQLStatement = "SELECT spis.*, ss.Description As ShippingServiceDescription, ss.SurchargeApplicable FROM " +
                TableNamesEnum.eBayShippingPolicyInfoService.ToString() + " spis, " +
                TableNamesEnum.eBayShippingService.ToString() + " ss WHERE ss.SiteID = spis.SiteID AND ss.ShippingService = spis.ShippingService AND spis.eBayUserID = @p1 AND spis.SiteID = @p2 AND spis.WLProfileID = @p3 AND spis.IsDomestic = @p4 ORDER BY spis.SortOrderID";
            DbParameter[] parameters = this.GetDbParameters(4);
            parameters[0].Value = eBayUserID;
            parameters[1].Value = siteCode.ToString();
            parameters[2].Value = wlProfileID;
            parameters[3].Value = isDomestic;
            return this.ExecuteSelectSQL(strSQLStatement, parameters);
        }

        public DataTable GetAllDomesticShippingPolicyInfoService(string eBayUserID, SiteCodeType siteCode, long wlProfileID)
        {
            // Domestic services only: IsDomestic = true.
            return GetAllShippingPolicyInfoService(eBayUserID, siteCode, wlProfileID, true);
        }

        public DataTable GetAllInternationalShippingPolicyInfoService(string eBayUserID, SiteCodeType siteCode, long wlProfileID)
        {
            // International services only: IsDomestic = false.
            return GetAllShippingPolicyInfoService(eBayUserID, siteCode, wlProfileID, false);
        }

        #endregion Shipping Policy Info Service

        #region Shipping Policy Profile

        /// <summary>
        /// Returns shipping profiles whose eBayUserID exists in eBaySellerAccounts, with optional
        /// filters for site, user and currency. onlyIDAndNameEx switches to a short column list
        /// with a combined display label.
        /// </summary>
        public DataTable GetAllShippingProfiles(SiteCodeType? siteCode = null, string eBayUserID = null, string currency = null, bool onlyIDAndNameEx = false)
        {
            // ENCA is stored under CAFR, so every profile query on this site uses CAFR.
            if (siteCode.HasValue && siteCode == SiteCodeType.ENCA)
            {
                siteCode = SiteCodeType.CAFR;
            }

            string selectFields;
            if (onlyIDAndNameEx)
            {
                // ProfileNameEx is built by SQL string concatenation. With SQL Server's default
                // null handling, a NULL in any part, such as CurrencyID, makes the whole label
                // NULL.
                selectFields = "SELECT WLProfileID, eBayUserID, SiteID, ProfileID, ProfileName, " + 
                    "(ProfileName + ' [Site: ' + SiteID + ', eBayUserID: ' + eBayUserID + ', Currency: ' + CurrencyID " + 
                    " + ', ID: ' + CONVERT(NVARCHAR(50), WLProfileID) + ']') AS ProfileNameEx";
            }
            else
            {
                selectFields = "SELECT *";
            }

            string strSQLStatement = selectFields + " FROM " + TableNamesEnum.eBayShippingProfiles.ToString() + " WHERE eBayUserID IN (SELECT UserID FROM eBaySellerAccounts) ";
            // Placeholder numbers are given out in clause order. For example, with a site and a
            // currency but no user, the site is @p1 and the currency is @p2.
            int i = 1;
            if (siteCode.HasValue)
            {
                strSQLStatement += " AND SiteID = @p" + i++;
            }
            if (!string.IsNullOrWhiteSpace(eBayUserID))
            {
                strSQLStatement += " AND eBayUserID = @p" + i++;
            }
            if (!string.IsNullOrWhiteSpace(currency))
            {
                strSQLStatement += " AND CurrencyID = @p" + i++;
            }
            strSQLStatement += " ORDER BY ProfileName";

            // i is now one past the last placeholder number, so after the decrement it equals the
            // parameter count. In the example above i goes from 3 to 2; with no filters it is 0
            // and no parameters are passed.
            i--;
            DbParameter[] parameters = null;
            if (i > 0)
            {
                parameters = this.GetDbParameters(i);
                // Parameters are filled from index 0 in the same order as the clauses above. That
                // order must match, or values would bind to the wrong placeholders.
                i = 0;
                if (siteCode.HasValue)
                {
                    parameters[i++].Value = siteCode.ToString();
                }
                if (!string.IsNullOrWhiteSpace(eBayUserID))
                {
                    parameters[i++].Value = eBayUserID;
                }
                if (!string.IsNullOrWhiteSpace(currency))
                {
                    parameters[i++].Value = currency;
                }
            }
            return this.ExecuteSelectSQL(strSQLStatement, parameters);
        }

        /// <summary>
        /// Chooses the table from the profile type and runs one DELETE per profile ID. An
        /// unsupported type returns without doing anything, and an empty set issues no statements.
        /// </summary>
        public void DeleteAllProfilesByIDsIn(ProfileType profileType, SiteCodeType siteCode, string eBayUserID, HashSet<long> profileIDsToDelete)
        {
            if (siteCode == SiteCodeType.ENCA)
            {
                siteCode = SiteCodeType.CAFR;
            }

            string profilesTableName;
            if (profileType == ProfileType.PAYMENT)
            {
                profilesTableName = TableNamesEnum.eBayPaymentProfiles.ToString();
            }
            else if (profileType == ProfileType.RETURN_POLICY)
            {
                profilesTableName = TableNamesEnum.eBayReturnPolicyProfiles.ToString();
            }
            else if (profileType == ProfileType.SHIPPING)
            {
                profilesTableName = TableNamesEnum.eBayShippingProfiles.ToString();
            }
            else
            {
                return;
            }

            string strSQLStatement = "DELETE FROM " + profilesTableName + " WHERE SiteID = @p1 AND eBayUserID = @p2 AND ProfileID = @p3";
            foreach (long profileIDToDelete in profileIDsToDelete)
            {
                // A new parameter array is built for each DELETE.
                DbParameter[] parameters = this.GetDbParameters(3);
                parameters[0].Value = siteCode.ToString();
                parameters[1].Value = eBayUserID;
                parameters[2].Value = profileIDToDelete;
                this.ExecuteSQL(strSQLStatement, parameters);
            }
        }

        /// <summary>
        /// Returns the stored ProfileIDs for one site and user. It returns null for an unsupported
        /// profile type and an empty set when the query returns null or no rows.
        /// </summary>
        public HashSet<long> GetAllProfileIDs(ProfileType profileType, SiteCodeType siteCode, string eBayUserID)
        {
            if (siteCode == SiteCodeType.ENCA)
            {
                siteCode = SiteCodeType.CAFR;
            }

            string profilesTableName;
            if (profileType == ProfileType.PAYMENT)
            {
                profilesTableName = TableNamesEnum.eBayPaymentProfiles.ToString();
            }
            else if (profileType == ProfileType.RETURN_POLICY)
            {
                profilesTableName = TableNamesEnum.eBayReturnPolicyProfiles.ToString();
            }
            else if (profileType == ProfileType.SHIPPING)
            {
                profilesTableName = TableNamesEnum.eBayShippingProfiles.ToString();
            }
            else
            {
                return null;
            }

            string strSQLStatement = "SELECT * FROM " + profilesTableName + " WHERE SiteID = @p1 AND eBayUserID = @p2";
            DbParameter[] parameters = this.GetDbParameters(2);
            parameters[0].Value = siteCode.ToString();
            parameters[1].Value = eBayUserID;
            DataTable dtProfiles = this.ExecuteSelectSQL(strSQLStatement, parameters);

            HashSet<long> profileIDs = new HashSet<long>();
            if (dtProfiles != null)
            {
                foreach (DataRow drProfile in dtProfiles.Rows)
                {
                    // The HashSet collapses duplicate ProfileIDs into one entry.
                    profileIDs.Add(Convert.ToInt64(drProfile["ProfileID"]));
                }
            }
            return profileIDs;
        }

        /// <summary>
        /// Looks up a profile by eBay's ProfileID, the same id that SaveShippingProfiles and the
        /// delete method use.
        /// </summary>
        public DataTable GetShippingProfileByID(SiteCodeType siteCode, long shippingProfileID, string eBayUserID)
        {
            if (siteCode == SiteCodeType.ENCA)
            {
                siteCode = SiteCodeType.CAFR;
            }

            string strSQLStatement = "SELECT * FROM " + TableNamesEnum.eBayShippingProfiles.ToString() + " WHERE SiteID = @p1 AND ProfileID = @p2 AND eBayUserID = @p3";
            DbParameter[] parameters = this.GetDbParameters(3);
            parameters[0].Value = siteCode.ToString();
            parameters[1].Value = shippingProfileID;
            parameters[2].Value = eBayUserID;
            return this.ExecuteSelectSQL(strSQLStatement, parameters);
        }

        /// <summary>
        /// Looks up a profile by WLProfileID, the id that the shipping-service queries above filter
        /// on.
        /// </summary>
        public DataTable GetShippingProfileByWLID(SiteCodeType siteCode, long wlShippingProfileID, string eBayUserID)
        {
            if (siteCode == SiteCodeType.ENCA)
            {
                siteCode = SiteCodeType.CAFR;
            }

            string strSQLStatement = "SELECT * FROM " + TableNamesEnum.eBayShippingProfiles.ToString() + " WHERE SiteID = @p1 AND WLProfileID = @p2 AND eBayUserID = @p3";
            DbParameter[] parameters = this.GetDbParameters(3);
            parameters[0].Value = siteCode.ToString();
            parameters[1].Value = wlShippingProfileID;
            parameters[2].Value = eBayUserID;
            return this.ExecuteSelectSQL(strSQLStatement, parameters);
        }

        /// <summary>
        /// Looks up a profile by exact name, scoped to site and user; several rows can come back if
        /// names repeat.
        /// </summary>
        public DataTable GetShippingProfileByName(SiteCodeType siteCode, string shippingProfileName, string eBayUserID)
        {
            if (siteCode == SiteCodeType.ENCA)
            {
                siteCode = SiteCodeType.CAFR;
            }

            string strSQLStatement = "SELECT * FROM " + TableNamesEnum.eBayShippingProfiles.ToString() + " WHERE SiteID = @p1 AND ProfileName = @p2 AND eBayUserID = @p3";
            DbParameter[] parameters = this.GetDbParameters(3);
            parameters[0].Value = siteCode.ToString();
            parameters[1].Value = shippingProfileName;
            parameters[2].Value = eBayUserID;
            return this.ExecuteSelectSQL(strSQLStatement, parameters);
        }

        /// <summary>
        /// Under saveProfilesLock, reads the stored shipping ProfileIDs, removes every sent ID from
        /// that set, saves each profile until the first failure, and then, if deleteRemaining is
        /// set, deletes the IDs still in the set. Example: stored {1,2,3} and sent {2,4} save 2 and
        /// 4 and delete 1 and 3.
        /// </summary>
        public bool SaveShippingProfiles(out MySqlResponseType mySqlResponse, SiteCodeType siteCode, string eBayUserID, ShippingPolicyProfile[] shippingPolicyProfiles, bool deleteRemaining = true)
        {
            if (siteCode == SiteCodeType.ENCA)
            {
                siteCode = SiteCodeType.CAFR;
            }

            mySqlResponse = new MySqlResponseType();
            mySqlResponse.PerformanceDataObject.EntityName = Common.DataObject.EntityNameEnum.SaveShippingProfiles;
            DateTime startTime = DateTime.UtcNow;

            // Starts as true, so a null or empty list returns true. Otherwise it holds the result
            // of the last save attempted.
            bool returnValue = true;
            try
            {
                // The lock keeps two saves on this instance from reading and deleting the same
                // profile set at the same time.
                lock (this.saveProfilesLock)
                {
                    // For SHIPPING this method returns a set, never null.
                    HashSet<long> profileIDsToDelete = GetAllProfileIDs(ProfileType.SHIPPING, siteCode, eBayUserID);
                    if (shippingPolicyProfiles != null)
                    {
                        // Every sent ID is struck off first, so an early stop below never deletes
                        // profiles that were sent but not reached.
                        foreach (ShippingPolicyProfile sentProfile in shippingPolicyProfiles)
                        {
                            profileIDsToDelete.Remove(sentProfile.profileId);
                        }

                        foreach (ShippingPolicyProfile shippingPolicyProfile in shippingPolicyProfiles)
                        {
                            MySqlResponseType innerMySqlResponse = new MySqlResponseType();
                            returnValue = SaveShippingProfile(out innerMySqlResponse, siteCode, eBayUserID, shippingPolicyProfile);

                            // Messages and data from each profile save are added to the caller's
                            // response.
                            mySqlResponse.MergeResponse(innerMySqlResponse);

                            if (!returnValue)
                            {
                                // Profiles after a failed one are not saved, but the delete step
                                // below still runs.
                                break;
                            }
                        }
                    }

                    // With a null profile list and deleteRemaining true, every stored shipping
                    // profile for this site and user is deleted.
                    if (deleteRemaining)
                    {
                        // Delete remaining profile IDs those that are in database but not in the passed list.
                        DeleteAllProfilesByIDsIn(ProfileType.SHIPPING, siteCode, eBayUserID, profileIDsToDelete);
                    }
                }
            }
            catch (Exception ex)
            {
                this.HandleException(ex);
            }
            finally
            {
                mySqlResponse.PerformanceDataObject.TotalExecutionTimeInMS = (DateTime.UtcNow - startTime).TotalMilliseconds;
            }
            return returnValue;
        }
        #endregion Shipping Policy Profile
        #endregion Shipping Policy
        #region API Access Token
        /// <summary>
        /// Writes refreshed token values into the account's stored row. It returns silently when
        /// there is no account, the id is blank, no refresh is flagged, or no row exists. The lock
        /// keeps concurrent token writes from interleaving.
        /// </summary>
        public void UpdateAccessTokenForSellerAccount(eBaySellerAccountDO sellerAccount)
        {
            lock (this.UpdateAccessTokenForSellerAccountLock)
            {
                if (sellerAccount == null || string.IsNullOrWhiteSpace(sellerAccount.eBayUserId))
                {
                    return;
                }

                if (!sellerAccount.IsAccessTokenRefreshed) 
                {
                    //Not refreshed!
                    return;
                }

                // The row is found by exact UserID, without following NewUserID.
                DataTable dtSellerAccount = this.GetSellerAccountByeBayUserID(sellerAccount.eBayUserId);
                if (dtSellerAccount == null || dtSellerAccount.Rows.Count == 0)
                {
                    return;
                }

                DataRow drSellerAccount = dtSellerAccount.Rows[0];
                // The access-token expiry is stored in HardExpirationTime, which
                // GetDefaultSellerAccount sorts on.
                drSellerAccount["eBayAuthToken"] = sellerAccount.AccessToken;
                drSellerAccount["HardExpirationTime"] = sellerAccount.AccessTokenExpiresAt;
                drSellerAccount["RefreshToken"] = sellerAccount.RefreshToken;
                drSellerAccount["RefreshTokenExpiresAt"] = sellerAccount.RefreshTokenExpiresAt;

                /* Total 4 columns */
                this.SaveChanges(dtSellerAccount, TableNamesEnum.eBaySellerAccounts.ToString());

                // The flag is cleared after saving, so the same refresh is not written twice.
                // SaveChanges' result is not checked before the flag is cleared.
                sellerAccount.IsAccessTokenRefreshed = false;
            }
        }
        #endregion API Access Token
    }
}
