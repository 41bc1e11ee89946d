/*
 * Reads and saves eBay reference data held in SQL Server tables: per-site detail entries such as
 * shipping locations, countries and excluded locations, plus listing durations, bid offers,
 * payment profiles and return policies. The save methods share one pattern. Each loads the
 * existing rows for its key scope into a DataTable and sets a primary key. It then finds or
 * creates a row per input item, writes fields through SetFieldValue and hands the table to
 * SaveChanges. Methods that report through MySqlResponseType record the entity name, inputs and
 * elapsed milliseconds, and pass exceptions to HandleException. The eBay Motors site is folded
 * into US for every payment-profile query and save, and SavePaymentProfiles runs its
 * save-and-delete work under saveProfilesLock.
 */
using System.Data;
using System.Data.Common;
using Common;
using Common.DataObject;
using eBayAPIManager.ebaySvc;
using GlobalData;
using System;
using System.Collections.Generic;
using System.Text;
using DataObject;
using eBayAPIManager.SellerProfilesManagementService;
using SellerProfileTypes = eBayAPIManager.SellerProfilesManagementService.ProfileType;

namespace DatabaseManager
{
    public abstract partial class BaseSQLServerDatabaseManagerType : IDatabaseManager
    {
        /// <summary>
        /// Returns the eBayDetails rows for one site, ordered by Description, optionally narrowed
        /// to one detail type. The response is an out parameter, so callers get timing data
        /// alongside the table.
        /// </summary>
        public DataTable GeteBayDetailsForSite(out MySqlResponseType mySqlResponse, SiteCodeType siteCode, EbayDetailsDetailTypeEnum? eBayDetailsDetailType = null)
        {
            mySqlResponse = new MySqlResponseType();
            mySqlResponse.PerformanceDataObject.EntityName = EntityNameEnum.GeteBayDetailsForSite;
            mySqlResponse.PerformanceDataObject.AddInput("Site", siteCode.ToString());
            var start = DateTime.UtcNow;
            try
            {
                // The site is always @p1. The detail type, when given, is appended as @p2, so the
                // parameter array size follows the SQL built here: 2 with a type, 1 without.
                string sqlQuery = $"SELECT * FROM {TableNamesEnum.eBayDetails} WHERE SiteID = @p1";

                DbParameter[] parameters = null;

                if (eBayDetailsDetailType != null)
                {
                    sqlQuery += " AND DetailType = @p2";
                    parameters = GetDbParameters(2);

                    parameters[0].Value = siteCode.ToString();
                    parameters[1].Value = eBayDetailsDetailType.Value.ToString();
                }
                else
                {
                    parameters = GetDbParameters(1);

                    parameters[0].Value = siteCode.ToString();
                }

                // ORDER BY is appended last so it follows whichever WHERE clause was built.
                sqlQuery += " ORDER BY Description";

                return ExecuteSelectSQL(sqlQuery, parameters);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
            finally
            {
                // Runs on success and on failure, so the elapsed time is recorded even when an
                // exception was passed to HandleException.
                mySqlResponse.PerformanceDataObject.TotalExecutionTimeInMS = (DateTime.UtcNow - start).TotalMilliseconds;
            }

            // Reached only when HandleException returns instead of rethrowing; callers then get
            // null rather than a table.
            return null;
        }

        /// <summary>
        /// Upserts a site's detail entries. It loads every existing row for the site across all
        /// detail types and matches each input by SiteID, DetailType and DetailID. It then updates
        /// or adds the row and writes the whole table back in one SaveChanges call.
        /// </summary>
        public MySqlResponseType SaveeBayDetails(SiteCodeType siteCode, List<eBayDetailsDOType> listOfeBayDetailsDataObjects)
        {
            MySqlResponseType mySqlResponse = new MySqlResponseType();
            mySqlResponse.PerformanceDataObject.EntityName = EntityNameEnum.SaveeBayDetails;
            mySqlResponse.PerformanceDataObject.AddInput("Site", siteCode.ToString());
            DateTime start = DateTime.UtcNow;
            try
            {
                // The load is not filtered by detail type, so matches are found whichever detail
                // types the input list carries.
                DataTable dtseBayDetails = GeteBayDetailsForSite(out MySqlResponseType amzShipResponse, siteCode);
                mySqlResponse.MergeResponse(amzShipResponse);
                // The composite key mirrors the match used in Select below. With it set, adding a
                // second new row with the same key raises a constraint error instead of creating a
                // duplicate.
                dtseBayDetails.PrimaryKey = new DataColumn[] { dtseBayDetails.Columns["SiteID"], dtseBayDetails.Columns["DetailType"], dtseBayDetails.Columns["DetailID"] };
                // Every loaded row gets this extra column. Only rows matched by an input item are
                // set to false below, which separates matched rows from rows only read from the
                // database.
                DataColumn isDeletedColumn = AddDeletedColumnToTable(dtseBayDetails);
                foreach (eBayDetailsDOType eBayDetailsDataObject in listOfeBayDetailsDataObjects)
                {
                    DataRow[] existingRows = dtseBayDetails.Select(string.Format("SiteID = '{0}' AND DetailType = '{1}' AND DetailID = '{2}'", siteCode.ToString(), eBayDetailsDataObject.DetailType, eBayDetailsDataObject.DetailID));
                    DataRow eBayDetailsRow;

                    bool isANewRecord = false;
                    if (existingRows.Length != 0)
                    {
                        eBayDetailsRow = existingRows[0];
                    }
                    else
                    {
                        eBayDetailsRow = dtseBayDetails.NewRow();
                        isANewRecord = true;
                    }
                    // Marks the row as matched by this input.
                    eBayDetailsRow["IsDeleted"] = false;
                    // For an existing row, AcceptChanges commits the IsDeleted edit so the row
                    // returns to Unchanged. After that, only the field writes below can mark it
                    // Modified for SaveChanges.
                    if (!isANewRecord)
                    {
                        eBayDetailsRow.AcceptChanges();
                    }
                    SetFieldValue(eBayDetailsRow, "SiteID", siteCode.ToString());
                    SetFieldValue(eBayDetailsRow, "DetailType", eBayDetailsDataObject.DetailType);
                    SetFieldValue(eBayDetailsRow, "DetailID", eBayDetailsDataObject.DetailID);
                    SetFieldValue(eBayDetailsRow, "Description", eBayDetailsDataObject.Description);
                    SetFieldValue(eBayDetailsRow, "ExtraInfo", eBayDetailsDataObject.ExtraInfo);
                    SetFieldValue(eBayDetailsRow, "Version", eBayDetailsDataObject.Version);
                    SetFieldValue(eBayDetailsRow, "UpdateTime", eBayDetailsDataObject.UpdateTime);

                    // New rows are attached only after all fields are set, so the key columns are
                    // filled when the primary key constraint is checked.
                    if (isANewRecord)
                    {
                        dtseBayDetails.Rows.Add(eBayDetailsRow);
                    }
                }

                // The flag column is handed back after the loop, once every input item has had its
                // chance to mark a row.
                RemoveDeletedColumnFromTable(dtseBayDetails, isDeletedColumn);
                SaveChanges(dtseBayDetails, TableNamesEnum.eBayDetails.ToString());
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
            finally
            {
                mySqlResponse.PerformanceDataObject.TotalExecutionTimeInMS = (DateTime.UtcNow - start).TotalMilliseconds;
            }

            return mySqlResponse;
        }

        /// <summary>
        /// Returns the shipping-location entries for the site. The response object from the lookup
        /// is discarded, so callers see only the table.
        /// </summary>
        public DataTable GetAvailableShipToLocations(SiteCodeType siteCode)
        {
            return GeteBayDetailsForSite(out MySqlResponseType mySqlResponse, siteCode, EbayDetailsDetailTypeEnum.ShippingLocation);
        }

        /// <summary>
        /// Builds a region tree from the site's ExcludeShippingLocation entries and returns only
        /// the top-level nodes. Each node's Children holds the locations assigned to it.
        /// </summary>
        public List<ExcludeShipToLocationDO> GetExcludeShippingLocationDetails(SiteCodeType siteCode)
        {
            DataTable dteBayDetails = GeteBayDetailsForSite(out MySqlResponseType mySqlResponse1, siteCode, EbayDetailsDetailTypeEnum.ExcludeShippingLocation);

            Dictionary<string, string> countryLocationTree = new Dictionary<string, string>();
            Dictionary<string, string> locationNames = new Dictionary<string, string>();

            foreach (DataRow eBayDetailsRow in dteBayDetails.Rows)
            {
                // ExtraInfo carries ";|;"-separated key=value parts: the first gives the location
                // code, the second its region. For example "Location=FR;|;Region=Europe" yields
                // code "FR" and region "Europe". A part without "=" is taken whole, because
                // IndexOf returns -1 and Substring(0) keeps everything.
                string[] extraInfoParts = (eBayDetailsRow["ExtraInfo"] as string).Split(new string[] { ";|;" }, StringSplitOptions.RemoveEmptyEntries);
                string _locationName = eBayDetailsRow["Description"] as string;
                string locationCodeName = extraInfoParts[0].Substring(extraInfoParts[0].IndexOf("=") + 1);
                string regionID = extraInfoParts[1].Substring(extraInfoParts[1].IndexOf("=") + 1);

                try
                {
                    // When a location code appears on several rows, the first row's region and
                    // name are kept and later rows are ignored.
                    if (!countryLocationTree.ContainsKey(locationCodeName))
                    {
                        countryLocationTree.Add(locationCodeName, regionID);
                        locationNames.Add(locationCodeName, _locationName);
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Duplicate Location: " + locationCodeName + ", RegionId: " + regionID + ". Already in Region: " + countryLocationTree[locationCodeName]);
                }
            }

            // allLocations holds one node per Id, shared between the region and child roles. A
            // code that is a child of one region and the region of others therefore becomes a
            // single node linked both ways.
            Dictionary<string, ExcludeShipToLocationDO> allLocations = new Dictionary<string, ExcludeShipToLocationDO>();
            List<ExcludeShipToLocationDO> pureCountriesList = new List<ExcludeShipToLocationDO>();

            // Example: rows FR→Europe and Europe→World. FR creates region node Europe, which joins
            // the list with no parent yet, and child node FR. Europe then creates World and finds
            // the existing Europe node, setting its ParentId to World. World is added to the list
            // and Europe is removed, leaving [World].
            foreach (string locationCodeName in countryLocationTree.Keys)
            {
                string regionID = countryLocationTree[locationCodeName];
                ExcludeShipToLocationDO regionObject;
                if (allLocations.ContainsKey(regionID))
                {
                    regionObject = allLocations[regionID];
                }
                else
                {
                    regionObject = new ExcludeShipToLocationDO()
                    {
                        Id = regionID
                    };
                    // A region node's Name falls back to its Id unless the region id is also a
                    // location code with its own description row.
                    if (locationNames.ContainsKey(regionID))
                    {
                        regionObject.Name = locationNames[regionID];
                    }
                    else
                    {
                        regionObject.Name = regionID;
                    }
                    allLocations.Add(regionID, regionObject);
                }

                ExcludeShipToLocationDO childObject;
                if (allLocations.ContainsKey(locationCodeName))
                {
                    childObject = allLocations[locationCodeName];
                }
                else
                {
                    childObject = new ExcludeShipToLocationDO()
                    {
                        Id = locationCodeName
                    };
                    if (locationNames.ContainsKey(locationCodeName))
                    {
                        childObject.Name = locationNames[locationCodeName];
                    }
                    else
                    {
                        childObject.Name = locationCodeName;
                    }
                    allLocations.Add(locationCodeName, childObject);
                }

                // ParentId is set on the shared node, which later keeps that node out of the
                // top-level list when it appears as a region.
                childObject.ParentId = regionObject.Id;
                regionObject.Children.Add(childObject);

                // A region joins the list only if it has no parent yet, so a node already seen as
                // a child is never listed.
                if (!pureCountriesList.Contains(regionObject))
                {
                    if(string.IsNullOrWhiteSpace(regionObject.ParentId))
                    {
                        pureCountriesList.Add(regionObject);
                    }
                }
                // Drops any node that was listed as a region earlier but has now been found to
                // have a parent. Remove does nothing if the node is absent.
                pureCountriesList.Remove(childObject);
            }

            return pureCountriesList;
        }

        /// <summary>
        /// Maps each Country detail row to a name/value pair, with Description as the name and
        /// ExtraInfo as the value, in the Description order returned by the query. The direct casts
        /// require both columns to hold strings.
        /// </summary>
        public List<NameValueDOType> GetListOfCountries(SiteCodeType siteCode)
        {
            DataTable dtseBayDetails = GeteBayDetailsForSite(out MySqlResponseType mySqlResponse, siteCode, EbayDetailsDetailTypeEnum.Country);

            List<NameValueDOType> countriesList = new List<NameValueDOType>();

            foreach (DataRow dr in dtseBayDetails.Rows)
            {
                string countryName = (string)dr[ColumnNamesEnum.Description.ToString()];
                string countryCode = (string)dr[ColumnNamesEnum.ExtraInfo.ToString()];
                var newCountry = new NameValueDOType() { Name = countryName, Value = countryCode };
                countriesList.Add(newCountry);
            }
            return countriesList;
        }

        /// <summary>
        /// Runs synchronously: it calls SaveListingDurations directly and returns its response.
        /// </summary>
        public MySqlResponseType SaveListingDurationsAsync(SiteCodeType siteCode, GetCategoryFeaturesResponseType apiResponse)
        {
            return SaveListingDurations(siteCode, apiResponse);
        }

        /// <summary>
        /// Upserts the site's listing durations from a GetCategoryFeatures response. It keeps one
        /// row per duration set and duration, keyed by SiteID, DurationSetID and Duration.
        /// </summary>
        public MySqlResponseType SaveListingDurations(SiteCodeType siteCode, GetCategoryFeaturesResponseType apiResponse)
        {
            MySqlResponseType mySqlResponse = new MySqlResponseType();
            mySqlResponse.PerformanceDataObject.EntityName = EntityNameEnum.SaveListingDurations;
            mySqlResponse.PerformanceDataObject.AddInput("Site", siteCode.ToString());
            mySqlResponse.PerformanceDataObject.AddInput("UsingApiResponse", "Yes");
            var start = DateTime.UtcNow;
            try
            {
                string sqlQuery = $"SELECT * FROM {TableNamesEnum.eBayListingDurations} WHERE SiteID = @p1";

                DbParameter[] parameters = GetDbParameters(1);
                parameters[0].Value = siteCode.ToString();

                DataTable dtListingDurations = ExecuteSelectSQL(sqlQuery, parameters);

                dtListingDurations.PrimaryKey = new DataColumn[] { dtListingDurations.Columns["SiteID"], dtListingDurations.Columns["DurationSetID"], dtListingDurations.Columns["Duration"] };
                DataColumn isDeletedColumn = AddDeletedColumnToTable(dtListingDurations);

                // Each level of FeatureDefinitions is checked for null. If any level is missing,
                // no rows are marked matched, but the table still goes through the deleted-column
                // step and SaveChanges.
                if (apiResponse.FeatureDefinitions is object && apiResponse.FeatureDefinitions.ListingDurations is object && apiResponse.FeatureDefinitions.ListingDurations.ListingDuration is object)
                {
                    foreach (var listingDuration in apiResponse.FeatureDefinitions.ListingDurations.ListingDuration)
                    {
                        // Example: a set with ID 5 holding durations "A" and "B" produces two
                        // calls, giving rows (site, 5, A) and (site, 5, B).
                        foreach (string duration in listingDuration.Duration)
                        {
                            UpdateListingDurationData(siteCode, dtListingDurations, listingDuration.durationSetID, duration);
                        }
                    }
                }

                RemoveDeletedColumnFromTable(dtListingDurations, isDeletedColumn);
                SaveChanges(dtListingDurations, TableNamesEnum.eBayListingDurations.ToString());
            }
            catch (Exception ex)
            {
                // Unlike the detail and offer saves, this also copies the exception message into
                // the response so the caller can see the failure.
                mySqlResponse.AddExceptionMessage(ex);
                HandleException(ex);
            }
            finally
            {
                mySqlResponse.PerformanceDataObject.TotalExecutionTimeInMS = (DateTime.UtcNow - start).TotalMilliseconds;
            }

            return mySqlResponse;
        }

        /// <summary>
        /// Finds or creates the row for one site, duration set and duration. It follows the same
        /// IsDeleted and AcceptChanges sequence as the detail save, so unchanged existing rows stay
        /// Unchanged.
        /// </summary>
        private void UpdateListingDurationData(SiteCodeType siteCode, DataTable dtListingDurations, int durationSetID, string duration)
        {
            // DurationSetID is numeric and is written without quotes in the filter; the site and
            // duration are quoted strings.
            DataRow[] existingRows = dtListingDurations.Select(string.Format("SiteID = '{0}' AND DurationSetID = {1} AND Duration = '{2}'", siteCode.ToString(), durationSetID, duration));
            DataRow listingDurationRow;

            bool isANewRecord = false;
            if (existingRows.Length != 0)
            {
                listingDurationRow = existingRows[0];
            }
            else
            {
                listingDurationRow = dtListingDurations.NewRow();
                isANewRecord = true;
            }
            listingDurationRow["IsDeleted"] = false;
            if (!isANewRecord)
            {
                listingDurationRow.AcceptChanges();
            }
            SetFieldValue(listingDurationRow, "SiteID", siteCode.ToString());
            SetFieldValue(listingDurationRow, "DurationSetID", durationSetID);
            SetFieldValue(listingDurationRow, "Duration", duration);

            // Adding the row after its fields are set means the key columns are filled when the
            // primary key constraint is checked.
            if (isANewRecord)
            {
                dtListingDurations.Rows.Add(listingDurationRow);
            }
        }

        /// <summary>
        /// There is no try/catch here, so any exception from ExecuteSelectSQL reaches the caller.
        /// </summary>
        public DataTable GetListingDurations(SiteCodeType _siteCode, int durationSetID)
        {
            string sqlQuery = $"SELECT * FROM {TableNamesEnum.eBayListingDurations} WHERE SiteID = @p1 AND DurationSetID = @p2";

            DbParameter[] parameters = GetDbParameters(2);
            parameters[0].Value = _siteCode.ToString();
            parameters[1].Value = durationSetID;

            return ExecuteSelectSQL(sqlQuery, parameters);
        }

        /// <summary>
        /// Upserts one offer keyed by ItemID and UserID and returns the result of SaveChanges. It
        /// returns false when an exception was handled.
        /// </summary>
        public bool SaveOffer(out MySqlResponseType mySqlResponse, OfferDO offerDO)
        {
            mySqlResponse = new MySqlResponseType();
            mySqlResponse.PerformanceDataObject.EntityName = EntityNameEnum.SaveOffer;
            mySqlResponse.PerformanceDataObject.AddInput("ItemID", offerDO.ItemID);
            mySqlResponse.PerformanceDataObject.AddInput("UserID", offerDO.UserID);
            var start = DateTime.UtcNow;
            try
            {
                string sqlQuery = $"SELECT * FROM {TableNamesEnum.eBayOffers} WHERE ItemID = @p1 AND UserID = @p2";

                DbParameter[] parameters = GetDbParameters(2);
                parameters[0].Value = offerDO.ItemID;
                parameters[1].Value = offerDO.UserID;

                // Only rows for this item and user are loaded, so the table holds nothing beyond
                // the offer being saved.
                DataTable dteBayOffers = ExecuteSelectSQL(sqlQuery, parameters);
                dteBayOffers.PrimaryKey = new DataColumn[] { dteBayOffers.Columns["ItemID"], dteBayOffers.Columns["UserID"] };
                UpdateOfferData(dteBayOffers, offerDO);
                return SaveChanges(dteBayOffers, TableNamesEnum.eBayOffers.ToString());

            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
            finally
            {
                mySqlResponse.PerformanceDataObject.TotalExecutionTimeInMS = (DateTime.UtcNow - start).TotalMilliseconds;
            }

            return false;
        }

        /// <summary>
        /// Finds or creates the offer row for the item and user. There is no IsDeleted column here;
        /// AcceptChanges just leaves an existing row Unchanged before the fields are written.
        /// </summary>
        private void UpdateOfferData(DataTable dteBayOffers, OfferDO offerDO)
        {
            DataRow[] existingRows = dteBayOffers.Select(string.Format("ItemID = '{0}' AND UserID = '{1}'", offerDO.ItemID, offerDO.UserID));
            DataRow offerRow;

            bool isANewRecord = false;
            if (existingRows.Length != 0)
            {
                offerRow = existingRows[0];
            }
            else
            {
                offerRow = dteBayOffers.NewRow();
                isANewRecord = true;
            }
            if (!isANewRecord)
            {
                offerRow.AcceptChanges();
            }
            SetFieldValue(offerRow, "ItemID", offerDO.ItemID);
            SetFieldValue(offerRow, "UserID", offerDO.UserID);
            SetFieldValue(offerRow, "Action", offerDO.Action);
            SetFieldValue(offerRow, "Currency", offerDO.Currency);
            SetFieldValue(offerRow, "MaxBid", offerDO.MaxBid);
            SetFieldValue(offerRow, "Quantity", offerDO.Quantity);
            SetFieldValue(offerRow, "SecondChanceEnabled", offerDO.SecondChanceEnabled);
            SetFieldValue(offerRow, "TimeBid", offerDO.TimeBid);
            SetFieldValue(offerRow, "HighestBid", offerDO.HighestBid);
            SetFieldValue(offerRow, "ConvertedPrice", offerDO.ConvertedPrice);

            if (isANewRecord)
            {
                dteBayOffers.Rows.Add(offerRow);
            }
        }

        /// <summary>
        /// Lists payment profiles of accounts present in eBaySellerAccounts, optionally filtered by
        /// site and user, ordered by ProfileName. With onlyIDAndNameEx it returns the key columns
        /// plus a display label.
        /// </summary>
        public DataTable GetAllPaymentProfiles(SiteCodeType? siteCode = null, string eBayUserID = null, bool onlyIDAndNameEx = false)
        {
            // eBay Motors profiles are stored and read under US, so the site is remapped before it
            // is used as a filter.
            if (siteCode == SiteCodeType.eBayMotors)
            {
                siteCode = SiteCodeType.US;
            }

            string sqlQuery;
            if (onlyIDAndNameEx)
            {
                // ProfileNameEx joins name, site, user and WLProfileID into one label, e.g. "Shop
                // [Site: US, eBayUserID: u1, ID: 42]". CONVERT turns the numeric WLProfileID into
                // text so it can be concatenated.
                sqlQuery = "SELECT WLProfileID, eBayUserID, SiteID, ProfileID, ProfileName, (ProfileName + ' [Site: ' + SiteID + ', eBayUserID: ' + eBayUserID + ', ID: ' + CONVERT(NVARCHAR(50), WLProfileID) + ']') AS ProfileNameEx";
            }
            else
            {
                sqlQuery = "SELECT *";
            }

            sqlQuery += $" FROM {TableNamesEnum.eBayPaymentProfiles} WHERE eBayUserID IN (SELECT UserID FROM eBaySellerAccounts) ";

            // parameterIndex numbers the placeholders as filters are appended. With both filters
            // the site is @p1 and the user @p2; with only a user, the user is @p1.
            int parameterIndex = 1;
            if (siteCode != null)
            {
                sqlQuery += $" AND SiteID = @p{parameterIndex++}";
            }
            if(!string.IsNullOrWhiteSpace(eBayUserID))
            {
                sqlQuery += $" AND eBayUserID = @p{parameterIndex++}";
            }

            sqlQuery += " ORDER BY ProfileName";

            // After the increments the index is one past the last placeholder, so subtracting one
            // gives the parameter count: 0, 1 or 2.
            parameterIndex = parameterIndex - 1;
            // With no filters, parameters stays null and the query runs without any.
            DbParameter[] parameters = null;

            if(parameterIndex > 0)
            {
                parameters = GetDbParameters(parameterIndex);

                // Values are filled in the same order and under the same conditions as the
                // placeholders were appended, keeping each value aligned with its @p number.
                parameterIndex = 0;
                if (siteCode != null)
                {
                    parameters[parameterIndex++].Value = siteCode.ToString();
                }
                if(!string.IsNullOrWhiteSpace(eBayUserID))
                {
                    parameters[parameterIndex++].Value = eBayUserID;
                }

            }

            return ExecuteSelectSQL(sqlQuery, parameters);
        }

        /// <summary>
        /// Looks up a profile by its ProfileID for one site and user; GetPaymentProfileByWLID below
        /// does the same by WLProfileID.
        /// </summary>
        public DataTable GetPaymentProfileByID(SiteCodeType siteCode, long paymentProfileID, string eBayUserID)
        {
            if (siteCode == SiteCodeType.eBayMotors)
            {
                siteCode = SiteCodeType.US;
            }

            string sqlQuery = $"SELECT * FROM {TableNamesEnum.eBayPaymentProfiles} WHERE SiteID = @p1 AND ProfileID = @p2 AND eBayUserID = @p3";

            DbParameter[] parameters = GetDbParameters(3);

            parameters[0].Value = siteCode.ToString();
            parameters[1].Value = paymentProfileID;
            parameters[2].Value = eBayUserID;

            return ExecuteSelectSQL(sqlQuery, parameters);
        }

        public DataTable GetPaymentProfileByWLID(SiteCodeType siteCode, long wlPaymentProfileID, string eBayUserID)
        {
            if (siteCode == SiteCodeType.eBayMotors)
            {
                siteCode = SiteCodeType.US;
            }

            string sqlQuery = $"SELECT * FROM {TableNamesEnum.eBayPaymentProfiles} WHERE SiteID = @p1 AND WLProfileID = @p2 AND eBayUserID = @p3";

            DbParameter[] parameters = GetDbParameters(3);

            parameters[0].Value = siteCode.ToString();
            parameters[1].Value = wlPaymentProfileID;
            parameters[2].Value = eBayUserID;

            return ExecuteSelectSQL(sqlQuery, parameters);
        }

        /// <summary>
        /// Matches the exact ProfileName for the site and user. More than one row comes back if
        /// several profiles share the name.
        /// </summary>
        public DataTable GetPaymentProfileByName(SiteCodeType siteCode, string paymentProfileName, string eBayUserID)
        {
            if (siteCode == SiteCodeType.eBayMotors)
            {
                siteCode = SiteCodeType.US;
            }

            string sqlQuery = $"SELECT * FROM {TableNamesEnum.eBayPaymentProfiles} WHERE SiteID = @p1 AND ProfileName = @p2 AND eBayUserID = @p3";

            DbParameter[] parameters = GetDbParameters(3);

            parameters[0].Value = siteCode.ToString();
            parameters[1].Value = paymentProfileName;
            parameters[2].Value = eBayUserID;

            return ExecuteSelectSQL(sqlQuery, parameters);
        }

        /// <summary>
        /// Saves a user's payment profiles for a site and, when deleteRemaining is set, deletes
        /// stored profiles whose IDs are absent from the input. It returns false when a profile
        /// save fails, and saving stops at that profile.
        /// </summary>
        public bool SavePaymentProfiles(out MySqlResponseType mySqlResponse, SiteCodeType siteCode, string eBayUserID, PaymentProfile[] paymentProfiles, bool deleteRemaining)
        {
            if (siteCode == SiteCodeType.eBayMotors)
            {
                siteCode = SiteCodeType.US;
            }

            mySqlResponse = new MySqlResponseType();
            mySqlResponse.PerformanceDataObject.EntityName = EntityNameEnum.SavePaymentProfiles;
            var start = DateTime.UtcNow;

            bool results = true;
            try
            {
                // The stored IDs are read before the lock is taken. Each input ID is then removed
                // from this collection, so what remains are the profiles no longer in the input.
                var _allProfileIDs = GetAllProfileIDs(SellerProfileTypes.PAYMENT, siteCode, eBayUserID);

                // saveProfilesLock serializes the save-and-delete sequence among callers that take
                // the same lock.
                lock (saveProfilesLock)
                {
                    // With a null array nothing is saved and results stays true. If
                    // deleteRemaining is set, every stored ID then remains in the collection for
                    // deletion.
                    if(paymentProfiles is object)
                    {
                        foreach(var inputProfile in paymentProfiles)
                        {
                            _allProfileIDs.Remove(inputProfile.profileId);
                        }
                        foreach(var paymentProfile in paymentProfiles)
                        {
                            var serviceMySqlResponse = new MySqlResponseType();
                            // Each profile's response is merged into the overall one, so timing
                            // and messages from every attempted save reach the caller.
                            results = SavePaymentProfile(out serviceMySqlResponse, siteCode, eBayUserID, paymentProfile);
                            mySqlResponse.MergeResponse(serviceMySqlResponse);
                            if (!results)
                            {
                                break;
                            }
                        }
                    }

                    // This step runs whether or not the save loop stopped early.
                    if(deleteRemaining)
                    {
                        DeleteAllProfilesByIDsIn(SellerProfileTypes.PAYMENT, siteCode, eBayUserID, _allProfileIDs);
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
            finally
            {
                mySqlResponse.PerformanceDataObject.TotalExecutionTimeInMS = (DateTime.UtcNow - start).TotalMilliseconds;
            }

            return results;
        }

        /// <summary>
        /// Upserts one payment profile row keyed by user, site and ProfileID, flattening category
        /// groups and accepted payment methods into comma-separated text. It returns the
        /// SaveChanges result, or false after a handled exception.
        /// </summary>
        private bool SavePaymentProfile(out MySqlResponseType mySqlResponse, SiteCodeType siteCode, string eBayUserID, PaymentProfile paymentProfile)
        {
            if (siteCode == SiteCodeType.eBayMotors)
            {
                siteCode = SiteCodeType.US;
            }

            mySqlResponse = new MySqlResponseType();
            mySqlResponse.PerformanceDataObject.EntityName = EntityNameEnum.SavePaymentProfile;
            var start = DateTime.UtcNow;

            try
            {
                string sqlQuery = $"SELECT * FROM {TableNamesEnum.eBayPaymentProfiles} WHERE eBayUserID = @p1 AND SiteID = @p2 AND ProfileID = @p3";

                DbParameter[] parameters = GetDbParameters(3);
                parameters[0].Value = eBayUserID;
                parameters[1].Value = siteCode.ToString();
                parameters[2].Value = paymentProfile.profileId;

                DataTable dtePaymentProfiles = ExecuteSelectSQL(sqlQuery, parameters);
                DataRow paymentProfileRow;
                bool isANewRecord = false;
                if (dtePaymentProfiles != null && dtePaymentProfiles.Rows.Count > 0)
                {
                    paymentProfileRow = dtePaymentProfiles.Rows[0];
                }
                else
                {
                    paymentProfileRow = dtePaymentProfiles.NewRow();
                    isANewRecord = true;
                }
                if (!isANewRecord)
                {
                    paymentProfileRow.AcceptChanges();
                }
                SetFieldValue(paymentProfileRow, "eBayUserID", eBayUserID);
                SetFieldValue(paymentProfileRow, "SiteID", siteCode.ToString());
                SetFieldValue(paymentProfileRow, "ProfileID", paymentProfile.profileId);
                SetFieldValue(paymentProfileRow, "ProfileName", paymentProfile.profileName);
                // GivenName is filled from profileName as well.
                SetFieldValue(paymentProfileRow, "GivenName", paymentProfile.profileName);
                // The "Specified" flags decide between the value and null, so an unset version or
                // deleted date is stored as null rather than a default number or date.
                SetFieldValue(paymentProfileRow, "ProfileVersion", paymentProfile.profileVersionSpecified ? (long?)paymentProfile.profileVersion : null);
                SetFieldValue(paymentProfileRow, "ProfileDesc", paymentProfile.profileDesc);
                SetFieldValue(paymentProfileRow, "DeletedDate", paymentProfile.deletedDateSpecified ? (DateTime?)paymentProfile.deletedDate : null);
                // Category groups are joined with commas and the trailing comma is trimmed, so
                // groups "A" and "B" give "A,B". If several groups are flagged default, the last
                // one wins; with none, DefaultCategoryGroupName is stored empty.
                bool isDefaultCategoryGroupSet = false;
                StringBuilder categoryGroupNamesAsCSV = new StringBuilder();
                foreach (var categoryGroup in paymentProfile.categoryGroups)
                {
                    categoryGroupNamesAsCSV.Append(categoryGroup.name);
                    categoryGroupNamesAsCSV.Append(",");
                    if (categoryGroup.@default)
                    {
                        isDefaultCategoryGroupSet = true;
                        SetFieldValue(paymentProfileRow, "DefaultCategoryGroupName", categoryGroup.name);
                    }
                }
                if (!isDefaultCategoryGroupSet)
                {
                    SetFieldValue(paymentProfileRow, "DefaultCategoryGroupName", string.Empty);
                }
                if (categoryGroupNamesAsCSV.Length > 0)
                {
                    categoryGroupNamesAsCSV = categoryGroupNamesAsCSV.Remove(categoryGroupNamesAsCSV.Length - 1, 1);
                }
                string categoryGroupNames = categoryGroupNamesAsCSV.ToString();

                SetFieldValue(paymentProfileRow, "CategoryGroupNamesAsCSV", categoryGroupNames);
                // Without paymentInfo, the method list, immediate-pay flag, instructions and email
                // are reset to empty or false, so old values do not survive on an existing row.
                if (paymentProfile.paymentInfo is object)
                {
                    if (paymentProfile.paymentInfo.acceptedPaymentMethod is object)
                    {
                        // The builder variable is reused to join accepted payment methods the same
                        // way; two methods M1 and M2 give "M1,M2".
                        categoryGroupNamesAsCSV = new StringBuilder();
                        foreach (var acceptedPaymentMethod in paymentProfile.paymentInfo.acceptedPaymentMethod)
                        {
                            categoryGroupNamesAsCSV.Append(acceptedPaymentMethod);
                            categoryGroupNamesAsCSV.Append(",");
                        }
                        if (categoryGroupNamesAsCSV.Length > 0)
                        {
                            categoryGroupNamesAsCSV = categoryGroupNamesAsCSV.Remove(categoryGroupNamesAsCSV.Length - 1, 1);
                        }
                        SetFieldValue(paymentProfileRow, "AcceptedPaymentMethodsAsCSV", categoryGroupNamesAsCSV.ToString());
                    }
                    // ImmediatePay is true only when both the specified flag and the value are
                    // true.
                    SetFieldValue(paymentProfileRow, "ImmediatePay", paymentProfile.paymentInfo.immediatePaySpecified && paymentProfile.paymentInfo.immediatePay);
                    SetFieldValue(paymentProfileRow, "PaymentInstructions", paymentProfile.paymentInfo.paymentInstructions);
                    SetFieldValue(paymentProfileRow, "PaypalEmailAddress", paymentProfile.paymentInfo.paypalEmailAddress);
                }
                else
                {
                    SetFieldValue(paymentProfileRow, "AcceptedPaymentMethodsAsCSV", string.Empty);
                    SetFieldValue(paymentProfileRow, "ImmediatePay", false);
                    SetFieldValue(paymentProfileRow, "PaymentInstructions", string.Empty);
                    SetFieldValue(paymentProfileRow, "PaypalEmailAddress", string.Empty);
                }

                // DaysToFullPayment is stored only when paymentInfo exists and the value is
                // flagged specified; otherwise null is written.
                if (paymentProfile.paymentInfo is object && paymentProfile.paymentInfo.daysToFullPaymentSpecified)
                {
                    SetFieldValue(paymentProfileRow, "DaysToFullPayment", paymentProfile.paymentInfo.daysToFullPaymentSpecified ? (int?)paymentProfile.paymentInfo.daysToFullPayment : null);
                }
                else
                {
                    SetFieldValue(paymentProfileRow, "DaysToFullPayment", (int?)null);
                }

                // Deposit fields are written only when depositDetails is present; otherwise an
                // existing row keeps its stored HoursToDeposit and DepositAmount.
                if (paymentProfile.paymentInfo is object && paymentProfile.paymentInfo.depositDetails is object)
                {
                    SetFieldValue(paymentProfileRow, "HoursToDeposit", paymentProfile.paymentInfo.depositDetails.hoursToDepositSpecified ? (int?)paymentProfile.paymentInfo.depositDetails.hoursToDeposit : null);
                    SetFieldValue(paymentProfileRow, "DepositAmount", paymentProfile.paymentInfo.depositDetails.depositAmount == null ? null : (double?)paymentProfile.paymentInfo.depositDetails.depositAmount.Value);
                }
                if (isANewRecord)
                {
                    dtePaymentProfiles.Rows.Add(paymentProfileRow);
                }
                return SaveChanges(dtePaymentProfiles, TableNamesEnum.eBayPaymentProfiles.ToString());
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
            finally
            {
                mySqlResponse.PerformanceDataObject.TotalExecutionTimeInMS = (DateTime.UtcNow - start).TotalMilliseconds;
            }

            return false;
        }
        /// <summary>
        /// Returns the return-policy rows for the site. Unlike the payment-profile methods, eBay
        /// Motors is not remapped to US here.
        /// </summary>
        public DataTable GetReturnPolicyForSite(SiteCodeType siteCode)
        {
            string sqlQueryToGetProfiles = $"SELECT * FROM {TableNamesEnum.eBayReturnPolicies} WHERE SiteID = @p1";

            DbParameter[] parameters = GetDbParameters(1);
            parameters[0].Value = siteCode.ToString();

            return ExecuteSelectSQL(sqlQueryToGetProfiles, parameters);
        }
	}
}
