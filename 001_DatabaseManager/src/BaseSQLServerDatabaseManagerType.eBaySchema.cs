/*
 * Stores eBay data in SQL Server tables: the return-policy option lists for each site, sellers'
 * return-policy profiles and seller accounts. Each save method follows one pattern. It selects the
 * existing rows with parameters from GetDbParameters, reuses the matching row or creates a new
 * one, writes columns through SetFieldValue, adds the row if it is new, and passes the table to
 * SaveChanges. Exceptions go to HandleException, and a finally block records the elapsed time on
 * the MySqlResponseType. Return profiles for eBay Motors are read and written under the US site. A
 * batch save of profiles holds saveProfilesLock and deletes stored profiles missing from the
 * batch, and a seller account is saved again under a new user ID when the GetUser response reports
 * one.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text;

using eBayAPIManager;
using eBayAPIManager.SellerProfilesManagementService;
using eBayAPIManager.ebaySvc;

using Common;
using Common.DataObject;

namespace DatabaseManager
{
    public abstract partial class BaseSQLServerDatabaseManagerType : IDatabaseManager
    {
        #region Save eBay Site Return Policies
        /// <summary>
        /// Keeps one row per site in the eBay return policies table, keyed by SiteID. Returns true
        /// on success or when there is nothing to store. Returns false if SaveChanges fails or an
        /// exception is caught and passed to HandleException.
        /// </summary>
        public bool SaveeBayReturnPolicies(out MySqlResponseType mySqlResponse, SiteCodeType siteCode, ReturnPolicyDetailsType returnPolicyDetails)
        {
            mySqlResponse = new MySqlResponseType();
            mySqlResponse.PerformanceDataObject.EntityName = EntityNameEnum.EBAY_RETURN_POLICIES;
            mySqlResponse.PerformanceDataObject.AddInput("Site", siteCode.ToString());
            DateTime startTime = DateTime.UtcNow;
            try
            {
                // Null details mean there is nothing to store: the method reports success without
                // running a query, and the finally block still records the time.
                if (returnPolicyDetails == null)
                    return true;

                String sqlCommandText = $"SELECT * FROM {TableNamesEnum.eBayReturnPolicies.ToString()} WHERE SiteID = @p1";
                DbParameter[] dbParameters = GetDbParameters(1);
                dbParameters[0].Value = siteCode.ToString();
                DataTable dataTable = ExecuteSelectSQL(sqlCommandText, dbParameters);

                // The primary key on SiteID identifies the site's row; the helper below finds that
                // row with a Select expression on the same column.
                dataTable.PrimaryKey = new DataColumn[] { dataTable.Columns["SiteID"]! };

                // The column returned here is passed back to RemoveDeletedColumnFromTable before
                // SaveChanges runs.
                DataColumn dcDeleted = AddDeletedColumnToTable(dataTable);

                UpdateDataTable_eBayReturnPolicies(siteCode, dataTable, returnPolicyDetails);

                RemoveDeletedColumnFromTable(dataTable, dcDeleted);

                // SaveChanges writes the added or modified row back to the table, and its result
                // becomes this method's result.
                return SaveChanges(dataTable, TableNamesEnum.eBayReturnPolicies.ToString(), string.Empty);
            }
            catch (Exception exc)
            {
                HandleException(exc);
            }
            finally
            {
                // The time is recorded in finally, so it is set on success, on failure and on the
                // early return alike.
                mySqlResponse.PerformanceDataObject.TotalExecutionTimeInMS = (DateTime.UtcNow - startTime).TotalMilliseconds;
            }
            return false;
        }

        /// <summary>
        /// Finds the site's row or creates one, then writes each option list from the details as
        /// text. Every entry is followed by a comma, so options A and B become "A,B,", and a null
        /// or empty list becomes an empty string.
        /// </summary>
        private void UpdateDataTable_eBayReturnPolicies(SiteCodeType siteCode, DataTable dataTable, ReturnPolicyDetailsType returnPolicyDetails)
        {
            // The site code is an enum name, so it goes into the Select expression as a quoted
            // literal.
            DataRow[] rows = dataTable.Select($"SiteID = '{siteCode.ToString()}'");

            DataRow dataRow;
            bool isNewRow = false;
            if (rows.Length > 0)
            {
                dataRow = rows[0];
            }
            else
            {
                dataRow = dataTable.NewRow();
                isNewRow = true;
            }

            // IsDeleted is cleared first. For an existing row, AcceptChanges then commits that
            // write, so the row's state afterwards reflects only the field writes that follow.
            dataRow["IsDeleted"] = false;
            if (!isNewRow)
                dataRow.AcceptChanges();

            SetFieldValue(dataRow, "SiteID", siteCode.ToString());

            StringBuilder csv = new StringBuilder();
            if (returnPolicyDetails.Refund != null)
            {
                foreach (RefundDetailsType refundDetails in returnPolicyDetails.Refund)
                {
                    csv.Append(refundDetails.RefundOption);
                    csv.Append(",");
                }
            }
            SetFieldValue(dataRow, "RefundDetails", csv.ToString());

            csv = new StringBuilder();
            if (returnPolicyDetails.ReturnsWithin != null)
            {
                foreach (ReturnsWithinDetailsType returnsWithinDetails in returnPolicyDetails.ReturnsWithin)
                {
                    csv.Append(returnsWithinDetails.ReturnsWithinOption);
                    csv.Append(",");
                }
            }
            SetFieldValue(dataRow, "ReturnsWithinDetails", csv.ToString());

            csv = new StringBuilder();
            if (returnPolicyDetails.ReturnsAccepted != null)
            {
                foreach (ReturnsAcceptedDetailsType returnsAcceptedDetails in returnPolicyDetails.ReturnsAccepted)
                {
                    csv.Append(returnsAcceptedDetails.ReturnsAcceptedOption);
                    csv.Append(",");
                }
            }
            SetFieldValue(dataRow, "ReturnsAcceptedDetails", csv.ToString());

            // Description and EAN are written as nullable booleans: the value when its Specified
            // flag is set, otherwise null.
            SetFieldValue(dataRow, "Description", returnPolicyDetails.DescriptionSpecified ? returnPolicyDetails.Description : (bool?)null);

            csv = new StringBuilder();
            if (returnPolicyDetails.WarrantyOffered != null)
            {
                foreach (WarrantyOfferedDetailsType warrantyOfferedDetails in returnPolicyDetails.WarrantyOffered)
                {
                    csv.Append(warrantyOfferedDetails.WarrantyOfferedOption);
                    csv.Append(",");
                }
            }
            SetFieldValue(dataRow, "WarrantyOfferedDetails", csv.ToString());

            csv = new StringBuilder();
            if (returnPolicyDetails.WarrantyType != null)
            {
                foreach (WarrantyTypeDetailsType warrantyTypeDetails in returnPolicyDetails.WarrantyType)
                {
                    csv.Append(warrantyTypeDetails.WarrantyTypeOption);
                    csv.Append(",");
                }
            }
            SetFieldValue(dataRow, "WarrantyTypeDetails", csv.ToString());

            csv = new StringBuilder();
            if (returnPolicyDetails.WarrantyDuration != null)
            {
                foreach (WarrantyDurationDetailsType warrantyDurationDetails in returnPolicyDetails.WarrantyDuration)
                {
                    csv.Append(warrantyDurationDetails.WarrantyDurationOption);
                    csv.Append(",");
                }
            }
            SetFieldValue(dataRow, "WarrantyDurationDetails", csv.ToString());

            SetFieldValue(dataRow, "EAN", returnPolicyDetails.EANSpecified ? returnPolicyDetails.EAN : (bool?)null);

            csv = new StringBuilder();
            if (returnPolicyDetails.ShippingCostPaidBy != null)
            {
                foreach (ShippingCostPaidByDetailsType shippingCostPaidByDetails in returnPolicyDetails.ShippingCostPaidBy)
                {
                    csv.Append(shippingCostPaidByDetails.ShippingCostPaidByOption);
                    csv.Append(",");
                }
            }
            SetFieldValue(dataRow, "ShippingCostPaidByDetails", csv.ToString());

            csv = new StringBuilder();
            if (returnPolicyDetails.RestockingFeeValue != null)
            {
                foreach (RestockingFeeValueDetailsType restockingFeeValueDetails in returnPolicyDetails.RestockingFeeValue)
                {
                    csv.Append(restockingFeeValueDetails.RestockingFeeValueOption);
                    csv.Append(",");
                }
            }
            SetFieldValue(dataRow, "RestockingFeeValueDetails", csv.ToString());

            // A new row joins the table only after every field has been set.
            if (isNewRow)
                dataTable.Rows.Add(dataRow);
        }

        #endregion

        #region Return Policy Profiles

        /// <summary>
        /// Returns the profile rows that match the site, the eBay profile ID and the user; an empty
        /// table means there is no match. eBay Motors is mapped to US first, because the save
        /// methods store profiles under US.
        /// </summary>
        public DataTable GetReturnPolicyProfileByID(SiteCodeType siteCode, long returnProfileID, string eBayUserID)
        {
            if (siteCode == SiteCodeType.eBayMotors)
                siteCode = SiteCodeType.US;

            String sqlCommandText = $"SELECT * FROM {TableNamesEnum.eBayReturnPolicyProfiles.ToString()} WHERE {"SiteID"} = @p1 AND {"ProfileID"} = @p2 AND {"eBayUserID"} = @p3";
            DbParameter[] dbParameters = GetDbParameters(3);
            dbParameters[0].Value = siteCode.ToString();
            dbParameters[1].Value = returnProfileID;
            dbParameters[2].Value = eBayUserID;
            return ExecuteSelectSQL(sqlCommandText, dbParameters);
        }

        /// <summary>
        /// The same lookup as by ID, but it matches the WLProfileID column instead of the eBay
        /// ProfileID.
        /// </summary>
        public DataTable GetReturnPolicyProfileByWLID(SiteCodeType siteCode, long wlReturnProfileID, string eBayUserID)
        {
            if (siteCode == SiteCodeType.eBayMotors)
                siteCode = SiteCodeType.US;

            String sqlCommandText = $"SELECT * FROM {TableNamesEnum.eBayReturnPolicyProfiles.ToString()} WHERE {"SiteID"} = @p1 AND {"WLProfileID"} = @p2 AND {"eBayUserID"} = @p3";
            DbParameter[] dbParameters = GetDbParameters(3);
            dbParameters[0].Value = siteCode.ToString();
            dbParameters[1].Value = wlReturnProfileID;
            dbParameters[2].Value = eBayUserID;
            return ExecuteSelectSQL(sqlCommandText, dbParameters);
        }

        /// <summary>
        /// The same lookup, matched on ProfileName.
        /// </summary>
        public DataTable GetReturnPolicyProfileByName(SiteCodeType siteCode, string returnProfileName, string eBayUserID)
        {
            if (siteCode == SiteCodeType.eBayMotors)
                siteCode = SiteCodeType.US;

            String sqlCommandText = $"SELECT * FROM {TableNamesEnum.eBayReturnPolicyProfiles.ToString()} WHERE {"SiteID"} = @p1 AND {"ProfileName"} = @p2 AND {"eBayUserID"} = @p3";
            DbParameter[] dbParameters = GetDbParameters(3);
            dbParameters[0].Value = siteCode.ToString();
            dbParameters[1].Value = returnProfileName;
            dbParameters[2].Value = eBayUserID;
            return ExecuteSelectSQL(sqlCommandText, dbParameters);
        }

        /// <summary>
        /// Lists the profiles of accounts present in eBaySellerAccounts, ordered by name,
        /// optionally narrowed by site and user. With onlyIDAndNameEx it returns only the key
        /// columns plus ProfileNameEx, a display string such as "Returns [Site: US, eBayUserID:
        /// seller1, ID: 12]".
        /// </summary>
        public DataTable GetAllReturnPolicyProfiles(SiteCodeType? siteCode = null, string eBayUserID = null, bool onlyIDAndNameEx = false)
        {
            if (siteCode == SiteCodeType.eBayMotors)
                siteCode = SiteCodeType.US;

            string sqlCommandText;
            if (onlyIDAndNameEx)
            {
                sqlCommandText = $"SELECT {"WLProfileID"}, {"eBayUserID"}, {"SiteID"}, {"ProfileID"}, {"ProfileName"}, ({"ProfileName"} + ' [Site: ' + {"SiteID"} + ', eBayUserID: ' + {"eBayUserID"} + ', ID: ' + CONVERT(NVARCHAR(50), {"WLProfileID"}) + ']') AS ProfileNameEx";
            }
            else
            {
                sqlCommandText = "SELECT *";
            }
            sqlCommandText += $" FROM {TableNamesEnum.eBayReturnPolicyProfiles.ToString()} WHERE {"eBayUserID"} IN (SELECT UserID FROM eBaySellerAccounts) ";

            // i numbers the placeholders as clauses are appended. With both filters, the clauses
            // use @p1 and @p2 and i ends at 3. With only a user, the clause uses @p1 and i ends at
            // 2. With neither filter, i stays at 1.
            int i = 1;
            if (siteCode.HasValue)
                sqlCommandText += " AND " + "SiteID" + " = @p" + (i++);
            if (!String.IsNullOrWhiteSpace(eBayUserID))
                sqlCommandText += " AND " + "eBayUserID" + " = @p" + (i++);

            sqlCommandText += " ORDER BY " + "ProfileName";

            // After the decrement, i is the parameter count: 2, 1 or 0 in those cases. At 0,
            // dbParameters stays null and the query runs without parameters.
            i--;
            DbParameter[] dbParameters = null;
            if (i > 0)
            {
                dbParameters = GetDbParameters(i);
                // Values are filled in the order the clauses were appended, so index 0 matches
                // @p1.
                i = 0;
                if (siteCode.HasValue)
                    dbParameters[i++].Value = siteCode.ToString();
                if (!String.IsNullOrWhiteSpace(eBayUserID))
                    dbParameters[i++].Value = eBayUserID;
            }

            return ExecuteSelectSQL(sqlCommandText, dbParameters);
        }

        /// <summary>
        /// Saves each profile sent for the site and user. When deleteRemaining is set, it then
        /// deletes the stored profiles for that site and user whose IDs were not sent. A null array
        /// saves nothing, and with deleteRemaining it removes every stored return profile for the
        /// pair. Returns the result of the last save attempted.
        /// </summary>
        public bool SaveReturnPolicyProfiles(out MySqlResponseType mySqlResponse, SiteCodeType siteCode, string eBayUserID, ReturnPolicyProfile[] returnPolicyProfiles, bool deleteRemaining = true)
        {
            if (siteCode == SiteCodeType.eBayMotors)
                siteCode = SiteCodeType.US;

            mySqlResponse = new MySqlResponseType();
            mySqlResponse.PerformanceDataObject.EntityName = EntityNameEnum.EBAY_RETURN_PROFILES;
            DateTime startTime = DateTime.UtcNow;
            bool retVal = true;
            try
            {
                // Batch saves that share saveProfilesLock run one at a time, so the ID read, the
                // saves and the deletions of one batch do not interleave with another batch's.
                lock (saveProfilesLock)
                {
                    // Starts from every profile ID stored for this site and user. The loop below
                    // strikes out the sent IDs, leaving the ones to delete.
                    var profileIDsInDB = GetAllProfileIDs(ProfileType.RETURN_POLICY, siteCode, eBayUserID);

                    if (returnPolicyProfiles != null)
                    {
                        foreach (ReturnPolicyProfile sentProfile in returnPolicyProfiles)
                        {
                            profileIDsInDB.Remove(sentProfile.profileId);
                        }
                        foreach (ReturnPolicyProfile returnPolicyProfile in returnPolicyProfiles)
                        {
                            MySqlResponseType mySqlResponse2 = new MySqlResponseType();
                            retVal = SaveReturnPolicyProfile(out mySqlResponse2, siteCode, eBayUserID, returnPolicyProfile);
                            // Each single save's performance data is merged into the batch
                            // response.
                            mySqlResponse.MergeResponse(mySqlResponse2);
                            // The loop stops at the first failed save. Every sent ID was struck
                            // off above, so the deletion step below removes only unsent profiles.
                            if (!retVal)
                                break;
                        }
                    }

                    // Deletion runs even after a failed save, using the ID list worked out before
                    // any save.
                    if (deleteRemaining)
                        DeleteAllProfilesByIDsIn(ProfileType.RETURN_POLICY, siteCode, eBayUserID, profileIDsInDB);
                }

                return retVal;
            }
            catch (Exception exc)
            {
                HandleException(exc);
            }
            finally
            {
                mySqlResponse.PerformanceDataObject.TotalExecutionTimeInMS = (DateTime.UtcNow - startTime).TotalMilliseconds;
            }
            return retVal;
        }

        /// <summary>
        /// Upserts one profile row found by user, site and eBay profile ID, then writes it with
        /// SaveChanges. Returns false when SaveChanges fails or an exception is caught.
        /// </summary>
        public bool SaveReturnPolicyProfile(out MySqlResponseType mySqlResponse, SiteCodeType siteCode, string eBayUserID, ReturnPolicyProfile returnPolicyProfile)
        {
            if (siteCode == SiteCodeType.eBayMotors)
                siteCode = SiteCodeType.US;

            mySqlResponse = new MySqlResponseType();
            mySqlResponse.PerformanceDataObject.EntityName = EntityNameEnum.RETURN_POLICY_PROFILE;
            DateTime startTime = DateTime.UtcNow;
            try
            {
                String sqlCommandText = $"SELECT * FROM {TableNamesEnum.eBayReturnPolicyProfiles.ToString()} WHERE {"eBayUserID"} = @p1 AND {"SiteID"} = @p2 AND {"ProfileID"} = @p3";
                DbParameter[] dbParameters = GetDbParameters(3);
                dbParameters[0].Value = eBayUserID;
                dbParameters[1].Value = siteCode.ToString();
                dbParameters[2].Value = returnPolicyProfile.profileId;
                DataTable dataTable = ExecuteSelectSQL(sqlCommandText, dbParameters);

                DataRow dataRow;
                bool isNewRow = false;
                // When no row matches, a new row is created from the schema of the same result
                // table.
                if (dataTable != null && dataTable.Rows.Count > 0)
                {
                    dataRow = dataTable.Rows[0];
                }
                else
                {
                    dataRow = dataTable.NewRow();
                    isNewRow = true;
                }

                // Marks the loaded row Unchanged, so the field writes below decide what
                // SaveChanges treats as modified.
                if (!isNewRow)
                    dataRow.AcceptChanges();

                SetFieldValue(dataRow, "eBayUserID", eBayUserID);
                SetFieldValue(dataRow, "SiteID", siteCode.ToString());
                SetFieldValue(dataRow, "ProfileID", returnPolicyProfile.profileId);
                SetFieldValue(dataRow, "ProfileName", returnPolicyProfile.profileName);
                // GivenName is filled with the eBay profile name as well.
                SetFieldValue(dataRow, "GivenName", returnPolicyProfile.profileName);
                SetFieldValue(dataRow, "ProfileVersion", returnPolicyProfile.profileVersionSpecified ? returnPolicyProfile.profileVersion : (long?)null);
                SetFieldValue(dataRow, "ProfileDesc", returnPolicyProfile.profileDesc);
                SetFieldValue(dataRow, "DeletedDate", returnPolicyProfile.deletedDateSpecified ? returnPolicyProfile.deletedDate : (DateTime?)null);

                // Category group names are joined into CSV, and the group flagged as default is
                // recorded. Groups A (default) and B give "A,B" with default "A". If several
                // groups are flagged, the last one wins; if none is, the default is an empty
                // string.
                bool defaultFound = false;
                StringBuilder sb = new StringBuilder();
                foreach (CategoryGroup categoryGroup in returnPolicyProfile.categoryGroups)
                {
                    sb.Append(categoryGroup.name);
                    sb.Append(",");
                    if (categoryGroup.@default)
                    {
                        defaultFound = true;
                        SetFieldValue(dataRow, "DefaultCategoryGroupName", categoryGroup.name);
                    }
                }
                if (!defaultFound)
                {
                    SetFieldValue(dataRow, "DefaultCategoryGroupName", String.Empty);
                }
                // Unlike the site policy lists above, this list drops its trailing comma.
                if (sb.Length > 0)
                    sb = sb.Remove(sb.Length - 1, 1);
                SetFieldValue(dataRow, "CategoryGroupNamesAsCSV", sb.ToString());

                SetFieldValue(dataRow, "Description", returnPolicyProfile.returnPolicyInfo.description);
                SetFieldValue(dataRow, "ReturnsAcceptedOption", returnPolicyProfile.returnPolicyInfo.returnsAcceptedOption);
                SetFieldValue(dataRow, "RefundOption", returnPolicyProfile.returnPolicyInfo.refundOption);
                SetFieldValue(dataRow, "ReturnsWithinOption", returnPolicyProfile.returnPolicyInfo.returnsWithinOption);
                SetFieldValue(dataRow, "ShippingCostPaidByOption", returnPolicyProfile.returnPolicyInfo.shippingCostPaidByOption);
                SetFieldValue(dataRow, "RestockingFeeValueOption", returnPolicyProfile.returnPolicyInfo.restockingFeeValue);
                SetFieldValue(dataRow, "WarrantyOfferedOption", returnPolicyProfile.returnPolicyInfo.warrantyOfferedOption);
                SetFieldValue(dataRow, "WarrantyDurationOption", returnPolicyProfile.returnPolicyInfo.warrantyDurationOption);
                SetFieldValue(dataRow, "WarrantyTypeOption", returnPolicyProfile.returnPolicyInfo.warrantyTypeOption);
                try
                {
                    // A null or blank holidayReturns stores false. Convert.ToBoolean accepts
                    // "true" or "false" in any letter case.
                    SetFieldValue(dataRow, "ExtendedHolidayReturns", !String.IsNullOrWhiteSpace(returnPolicyProfile.returnPolicyInfo.holidayReturns) ? Convert.ToBoolean(returnPolicyProfile.returnPolicyInfo.holidayReturns) : false);
                }
                catch (Exception)
                {
                    // This can happen when holidayReturns is not a boolean but a string value
                    SetFieldValue(dataRow, "ExtendedHolidayReturns", false);
                }

                if (isNewRow)
                    dataTable.Rows.Add(dataRow);

                return SaveChanges(dataTable, TableNamesEnum.eBayReturnPolicyProfiles.ToString(), string.Empty);
            }
            catch (Exception exc)
            {
                HandleException(exc);
            }
            finally
            {
                mySqlResponse.PerformanceDataObject.TotalExecutionTimeInMS = (DateTime.UtcNow - startTime).TotalMilliseconds;
            }
            return false;
        }

        #endregion

        #region eBay Accounts
        /// <summary>
        /// Upserts the seller account row for userId from the tokens and the GetUser response. If
        /// the response reports a user ID change to a different value, the account is saved again
        /// under the new ID. The nested call sees matching IDs and so does not recurse further. The
        /// old row remains, with NewUserID set to the new ID.
        /// </summary>
        public bool SaveSellerAccount(out MySqlResponseType mySqlResponse, string userId, bool isOauth2Token, string eBayAuthToken, DateTime? hardExpirationTime, string refreshToken, DateTime? refreshTokenExpiresAt, GetUserResponseType getUserResponse, IManageSitesViewModel msvm, IProgressMessageHandler progressMessageHandler)
        {
            mySqlResponse = new MySqlResponseType();
            mySqlResponse.PerformanceDataObject.EntityName = EntityNameEnum.SELLER_ACCOUNT;
            mySqlResponse.PerformanceDataObject.AddInput("eBayUserId", userId);
            DateTime startTime = DateTime.UtcNow;
            try
            {
                String sqlCommandText = $"SELECT * FROM {TableNamesEnum.eBaySellerAccounts.ToString()} WHERE UserID = @p1";
                DbParameter[] dbParameters = GetDbParameters(1);
                dbParameters[0].Value = userId;
                DataTable dataTable = ExecuteSelectSQL(sqlCommandText, dbParameters);
                // Columns["UserId"] resolves to the UserID column, because DataColumnCollection
                // falls back to a case-insensitive name match.
                dataTable.PrimaryKey = new DataColumn[] { dataTable.Columns["UserId"] };

                UpdateSellerAccountData(dataTable, userId, isOauth2Token, eBayAuthToken, hardExpirationTime, refreshToken, refreshTokenExpiresAt, getUserResponse);

                // A failed write returns here, before any save under a changed user ID.
                if (!SaveChanges(dataTable, TableNamesEnum.eBaySellerAccounts.ToString(), string.Empty))
                    return false;

                if (getUserResponse.User.UserIDChangedSpecified && getUserResponse.User.UserIDChanged == true && userId != getUserResponse.User.UserID)
                {
                    // Reads back the row just saved for the old ID; its stored HardExpirationTime
                    // replaces the argument for the save under the new ID.
                    DataRow dataRow = this.GetSellerAccountDataRow(null, userId);
                    hardExpirationTime = Convert.ToDateTime(dataRow["HardExpirationTime"]);
                    bool isNewIDSaved = SaveSellerAccount(out MySqlResponseType mySqlResponse2, getUserResponse.User.UserID, isOauth2Token, eBayAuthToken, hardExpirationTime, refreshToken, refreshTokenExpiresAt, getUserResponse, msvm, progressMessageHandler);
                    mySqlResponse.MergeResponse(mySqlResponse2);
                    if (!isNewIDSaved)
                        return false;
                }

                return true;
            }
            catch (Exception exc)
            {
                HandleException(exc);
            }
            finally
            {
                mySqlResponse.PerformanceDataObject.TotalExecutionTimeInMS = (DateTime.UtcNow - startTime).TotalMilliseconds;
            }
            return false;
        }

        /// <summary>
        /// Selects the site on the view model and starts its save with the progress handler. With a
        /// null view model it does nothing.
        /// </summary>
        public void AddToListOfSitesIfNecessary(String site, IManageSitesViewModel msvm, IProgressMessageHandler progressMessageHandler)
        {
            if (msvm != null)
            {
                msvm.SelectSite(site);
                msvm.SaveAsync(progressMessageHandler, true);
            }
        }

        /// <summary>
        /// Fills the account row from the arguments and the GetUser response, creating the row if
        /// userId has none. Optional parts of the response that are null leave their columns as
        /// they were on an existing row.
        /// </summary>
        private void UpdateSellerAccountData(DataTable dtSellerAccount, string userId, bool isOauth2Token, string eBayAuthToken, DateTime? hardExpirationTime, string refreshToken, DateTime? refreshTokenExpiresAt, GetUserResponseType getUserResponse)
        {
            // Single quotes are doubled, so an ID such as o'neil becomes 'o''neil' inside the
            // Select expression.
            DataRow[] rows = dtSellerAccount.Select($"UserId = '{userId?.Replace("'", "''")}'");

            DataRow dataRow;
            bool isNewRow = false;
            if (rows.Length > 0)
            {
                dataRow = rows[0];
            }
            else
            {
                dataRow = dtSellerAccount.NewRow();
                isNewRow = true;
            }

            SetFieldValue(dataRow, "UserID", userId);
            SetFieldValue(dataRow, "IsIgnored", false);
            SetFieldValue(dataRow, "eBayAuthToken", eBayAuthToken);
            SetFieldValue(dataRow, "Site", getUserResponse.User.Site.ToString());
            // HardExpirationTime is written only when supplied; otherwise the existing value
            // stays.
            if (hardExpirationTime.HasValue)
                SetFieldValue(dataRow, "HardExpirationTime", hardExpirationTime);
            SetFieldValue(dataRow, "RefreshToken", refreshToken);
            SetFieldValue(dataRow, "RefreshTokenExpiresAt", refreshTokenExpiresAt);
            SetFieldValue(dataRow, "BillingEmail", getUserResponse.User.BillingEmail);
            SetFieldValue(dataRow, "Email", getUserResponse.User.Email);
            SetFieldValue(dataRow, "RegistrationDate", getUserResponse.User.RegistrationDateSpecified ? getUserResponse.User.RegistrationDate : (DateTime?)null);
            // Unspecified enum fields are stored as empty strings, and unspecified numbers and
            // dates as null.
            SetFieldValue(dataRow, "FeedbackRatingStar", getUserResponse.User.FeedbackRatingStarSpecified ? getUserResponse.User.FeedbackRatingStar.ToString() : String.Empty);
            SetFieldValue(dataRow, "FeedbackScore", getUserResponse.User.FeedbackScoreSpecified ? getUserResponse.User.FeedbackScore : (int?)null);
            SetFieldValue(dataRow, "PayPalAccountLevel", getUserResponse.User.PayPalAccountLevelSpecified ? getUserResponse.User.PayPalAccountLevel.ToString() : String.Empty);
            SetFieldValue(dataRow, "PayPalAccountStatus", getUserResponse.User.PayPalAccountStatusSpecified ? getUserResponse.User.PayPalAccountStatus.ToString() : String.Empty);
            SetFieldValue(dataRow, "PayPalAccountType", getUserResponse.User.PayPalAccountTypeSpecified ? getUserResponse.User.PayPalAccountType.ToString() : String.Empty);

            if (getUserResponse.User.SellerInfo != null)
            {
                SetFieldValue(dataRow, "DomesticRateTable", getUserResponse.User.SellerInfo.DomesticRateTable);

                if (getUserResponse.User.SellerInfo.FeatureEligibility != null)
                {
                    SetFieldValue(dataRow, "QualifiedForAuctionOneDayDuration", getUserResponse.User.SellerInfo.FeatureEligibility.QualifiedForAuctionOneDayDuration);
                    SetFieldValue(dataRow, "QualifiesForBuyItNow", getUserResponse.User.SellerInfo.FeatureEligibility.QualifiesForBuyItNow);
                    SetFieldValue(dataRow, "QualifiesForBuyItNowMultiple", getUserResponse.User.SellerInfo.FeatureEligibility.QualifiesForBuyItNowMultiple);
                    SetFieldValue(dataRow, "QualifiesForVariations", getUserResponse.User.SellerInfo.FeatureEligibility.QualifiesForVariations);
                }
                SetFieldValue(dataRow, "StoreOwner", getUserResponse.User.SellerInfo.StoreOwner);
                SetFieldValue(dataRow, "StoreSite", getUserResponse.User.SellerInfo.StoreSiteSpecified ? getUserResponse.User.SellerInfo.StoreSite.ToString() : String.Empty);
                SetFieldValue(dataRow, "StoreURL", getUserResponse.User.SellerInfo.StoreURL);
                SetFieldValue(dataRow, "TopRatedSeller", getUserResponse.User.SellerInfo.TopRatedSeller);
                // isOAuth2Token is written only inside the SellerInfo block, so without SellerInfo
                // the flag is not updated.
                SetFieldValue(dataRow, "isOAuth2Token", isOauth2Token);
            }

            if (getUserResponse.User.SkypeID != null)
            {
                StringBuilder sb = new StringBuilder();
                // Skype IDs and subscriptions put a separator before every entry after the first,
                // so no trailing comma remains.
                foreach (string skype in getUserResponse.User.SkypeID)
                {
                    if (sb.Length > 0)
                        sb.Append(",");
                    sb.Append(skype);
                }
                SetFieldValue(dataRow, "SkypeID", sb.ToString());
            }

            if (getUserResponse.User.UserSubscription != null)
            {
                StringBuilder sb = new StringBuilder();
                foreach (eBayAPIManager.ebaySvc.EBaySubscriptionTypeCodeType subscription in getUserResponse.User.UserSubscription)
                {
                    if (sb.Length > 0)
                        sb.Append(",");
                    sb.Append(subscription.ToString());
                }
                SetFieldValue(dataRow, "UserSubscription", sb.ToString());
            }
            // NewUserID holds the changed ID only under the same condition SaveSellerAccount uses
            // to save again; otherwise it is set to an empty string.
            SetFieldValue(dataRow, "NewUserID", getUserResponse.User.UserIDChangedSpecified && getUserResponse.User.UserIDChanged == true && userId != getUserResponse.User.UserID ? getUserResponse.User.UserID : string.Empty);

            if (getUserResponse.User.RegistrationAddress != null)
            {
                SetFieldValue(dataRow, "BusinessName", getUserResponse.User.RegistrationAddress.CompanyName);
                SetFieldValue(dataRow, "CityName", getUserResponse.User.RegistrationAddress.CityName);
                SetFieldValue(dataRow, "Country", getUserResponse.User.RegistrationAddress.Country.ToString());
                SetFieldValue(dataRow, "CountryName", getUserResponse.User.RegistrationAddress.CountryName);
                SetFieldValue(dataRow, "Name", getUserResponse.User.RegistrationAddress.Name);
                SetFieldValue(dataRow, "Phone", getUserResponse.User.RegistrationAddress.Phone);
                SetFieldValue(dataRow, "PostalCode", getUserResponse.User.RegistrationAddress.PostalCode);
                SetFieldValue(dataRow, "StateOrProvince", getUserResponse.User.RegistrationAddress.StateOrProvince);
                SetFieldValue(dataRow, "Street", getUserResponse.User.RegistrationAddress.Street);
                SetFieldValue(dataRow, "Street1", getUserResponse.User.RegistrationAddress.Street1);
                SetFieldValue(dataRow, "Street2", getUserResponse.User.RegistrationAddress.Street2);
            }

            // New rows get DateCreated and existing rows get LastUpdatedOn, so neither field
            // overwrites the other.
            if (isNewRow)
            {
                SetFieldValue(dataRow, "DateCreated", DateTime.UtcNow);
            }
            else
            {
                SetFieldValue(dataRow, "LastUpdatedOn", DateTime.UtcNow);
            }

            if (isNewRow)
                dtSellerAccount.Rows.Add(dataRow);
        }
        #endregion
    }
}
