using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using Common;
using DataObject;
using eBayAPIManager.ebaySvc;

namespace DatabaseManager
{
    public abstract partial class BaseSQLServerDatabaseManagerType : IDatabaseManager
    {
        /********************
         * 
         * Public methods
         * 
         */

        #region Public methods

        /// <summary>
        /// Save default System Tasks Scheduling Plan to database Settings table
        /// </summary>
        public void SaveSystemTasksSchedulingPlan()
        {
            SettingsDOType settingsDO;

            // Values are in hours: 168 = 7 days, 24 = 1 day, 360 = 15 days, 0.5 = 30 minutes.
            settingsDO = new SettingsDOType { SettingName = SettingNameEnum.HoursToCheckStartAndEndSellingCompletion, SettingValue = 168.ToString() };
            SaveSettings(settingsDO);

            settingsDO = new SettingsDOType { SettingName = SettingNameEnum.HoursToCheckSellingProgressAndIndicateErrors, SettingValue = 168.ToString() };
            SaveSettings(settingsDO);

            settingsDO = new SettingsDOType { SettingName = SettingNameEnum.HoursToCheckSellingProgressAndTerminateUploads, SettingValue = 24.ToString() };
            SaveSettings(settingsDO);

            settingsDO = new SettingsDOType { SettingName = SettingNameEnum.HoursToCheckSellingErrorsAndProcess, SettingValue = 24.ToString() };
            SaveSettings(settingsDO);

            // double.ToString() formats with the current culture, so the stored text for
            // fractional hours depends on it, e.g. "0.5" or "0,5". Readers must parse with the
            // same culture.
            settingsDO = new SettingsDOType { SettingName = SettingNameEnum.HoursToCheckForStalledItemsAndListingSessions, SettingValue = 0.5.ToString() };
            SaveSettings(settingsDO);

            settingsDO = new SettingsDOType { SettingName = SettingNameEnum.HoursToCheckForStalledSaleActiveListings, SettingValue = 168.ToString() };
            SaveSettings(settingsDO);

            settingsDO = new SettingsDOType { SettingName = SettingNameEnum.HoursToCheckForCompletedItemsText, SettingValue = 168.ToString() };
            SaveSettings(settingsDO);

            settingsDO = new SettingsDOType { SettingName = SettingNameEnum.HoursToCheckForCompletedItemsIncomplete, SettingValue = 0.5.ToString() };
            SaveSettings(settingsDO);

            // 0.05 hours is 3 minutes.
            settingsDO = new SettingsDOType { SettingName = SettingNameEnum.HoursToCheckForCompletedItemsComplete, SettingValue = 0.05.ToString() };
            SaveSettings(settingsDO);

            settingsDO = new SettingsDOType { SettingName = SettingNameEnum.HoursToCheckForCompletedItemsContinue, SettingValue = 0.05.ToString() };
            SaveSettings(settingsDO);

            settingsDO = new SettingsDOType { SettingName = SettingNameEnum.HoursToDeleteEmptyRelistingLeaderEntries, SettingValue = 0.5.ToString() };
            SaveSettings(settingsDO);

            settingsDO = new SettingsDOType { SettingName = SettingNameEnum.HoursToRunPurger, SettingValue = 0.5.ToString() };
            SaveSettings(settingsDO);

            settingsDO = new SettingsDOType { SettingName = SettingNameEnum.HoursToDeleteUnSuccessfulSaleListings, SettingValue = 0.5.ToString() };
            SaveSettings(settingsDO);

            settingsDO = new SettingsDOType { SettingName = SettingNameEnum.HoursToProcessActiveListings, SettingValue = 24.ToString() };
            SaveSettings(settingsDO);

            settingsDO = new SettingsDOType { SettingName = SettingNameEnum.HoursToRetryStalledBulkUploads, SettingValue = 360.ToString() };
            SaveSettings(settingsDO);

            settingsDO = new SettingsDOType { SettingName = SettingNameEnum.HoursToRetryStalledOnDemandUploads, SettingValue = 24.ToString() };
            SaveSettings(settingsDO);

            settingsDO = new SettingsDOType { SettingName = SettingNameEnum.HoursToProcessScheduledListings, SettingValue = 24.ToString() };
            SaveSettings(settingsDO);

            settingsDO = new SettingsDOType { SettingName = SettingNameEnum.HoursToProcessCatchAChatMessages, SettingValue = 24.ToString() };
            SaveSettings(settingsDO);

            settingsDO = new SettingsDOType { SettingName = SettingNameEnum.HoursToProcessTweets, SettingValue = 24.ToString() };
            SaveSettings(settingsDO);

            // 0.17 hours is about 10.2 minutes.
            settingsDO = new SettingsDOType { SettingName = SettingNameEnum.HoursToProcessFacebookPosts, SettingValue = 0.17.ToString() };
            SaveSettings(settingsDO);

            settingsDO = new SettingsDOType { SettingName = SettingNameEnum.HoursToProcessTerapeakProductResearchDownloads, SettingValue = 168.ToString() };
            SaveSettings(settingsDO);

            settingsDO = new SettingsDOType { SettingName = SettingNameEnum.HoursToScheduleRandomSalePromotionAndPlanMODAndBIN, SettingValue = 1.ToString() };
            SaveSettings(settingsDO);

            settingsDO = new SettingsDOType { SettingName = SettingNameEnum.HoursToScheduleRandomSalePromotion, SettingValue = 1.ToString() };
            SaveSettings(settingsDO);

            // This interval is written only when no value is stored yet, so a value already saved
            // for it survives repeated runs. All the other intervals in this method are written on
            // every call.
            if (String.IsNullOrWhiteSpace(GetSettingValue(SettingNameEnum.HoursToProcessSalesDownloads)))
            {
                settingsDO = new SettingsDOType { SettingName = SettingNameEnum.HoursToProcessSalesDownloads, SettingValue = 168.ToString() };
                SaveSettings(settingsDO);
            }
        }

        /// <summary>
        /// Save system-level settings retreived during Validation of Apps and Accounts page
        /// </summary>
        /// <param name="customerId">Unique ID for this customer - Use the "eBayUserID" field for this (This is unique)</param>
        /// <param name="customerUserId">eBayUserID of the main eBay Account in use (typically the first one) - this is expected to be always one of the registered user IDs for the account</param>
        /// <param name="packageCode">Package Code of Main account</param>
        /// <param name="twPackageCode">Package code for Twitter</param>
        /// <param name="fbPackageCode">Package Code for Facebook</param>
        /// <param name="hasSubscribedForDataExport">Has purchased the Data Export package</param>
        /// <param name="hasSubscribedForNoLogo">Has purchased the No Logo package</param>
        /// <param name="subscriptionLevel">Subscription level of the customer</param>
        /// <param name="billingMethod">Billing method of the customer</param>
        /// <param name="billingPlanID">Billing plan ID of the customer</param>
        /// <param name="nbrSitesCode">Code that signifies package for maximum number of sites that the account can use</param>
        /// <param name="nbrAccsCode">Code that signifies package for maximum number of eBay accounts that the customer can have</param>
        /// <param name="billingStartDate">Date on which the billing cycle starts</param>
        /// <param name="totalListingspackageCode">Package Code for Max Number of Listings Package that the customer purchased</param>
        /// <param name="inTrialPeriod">Is In-Trial period</param>
        public void SaveCustomerIdAndPackageCode(long customerId, string customerUserId, string packageCode, string twPackageCode, string fbPackageCode, bool hasSubscribedForDataExport, bool hasSubscribedForNoLogo, string subscriptionLevel, string billingMethod, int billingPlanID, string nbrSitesCode, string nbrAccsCode, DateTime billingStartDate, string totalListingspackageCode, bool inTrialPeriod)
        {
            SettingsDOType settingsDO = new SettingsDOType { SettingName = SettingNameEnum.CustomerID, SettingValue = customerId.ToString() };
            SaveSettings(settingsDO);

            settingsDO = new SettingsDOType { SettingName = SettingNameEnum.CustomerUserID, SettingValue = customerUserId };
            SaveSettings(settingsDO);

            settingsDO = new SettingsDOType { SettingName = SettingNameEnum.PackageCode, SettingValue = packageCode };
            SaveSettings(settingsDO);

            settingsDO = new SettingsDOType { SettingName = SettingNameEnum.PURCHASED_TWITTER_PACKAGE_ID, SettingValue = twPackageCode };
            SaveSettings(settingsDO);

            settingsDO = new SettingsDOType { SettingName = SettingNameEnum.PURCHASED_FACEBOOK_PACKAGE_ID, SettingValue = fbPackageCode };
            SaveSettings(settingsDO);

            // The two flags are stored as fixed tokens, not "True"/"False".
            // GetDataExportPackageCode and GetNoLogoPackageCode return the stored token, so any
            // reader must compare against these exact literals.
            settingsDO = new SettingsDOType { SettingName = SettingNameEnum.HAS_SUBSCRIBED_FOR_DATA_EXPORT, SettingValue = hasSubscribedForDataExport ? "23n2332k42nmdsidurwermsdnd" : "5m35mdmsdmsdms4rm3mrmrmwef" };
            SaveSettings(settingsDO);

            settingsDO = new SettingsDOType { SettingName = SettingNameEnum.HAS_SUBSCRIBED_FOR_NO_LOGO, SettingValue = hasSubscribedForNoLogo ? "2342323sefosof1" : "345xzcklla12312" };
            SaveSettings(settingsDO);

            settingsDO = new SettingsDOType { SettingName = SettingNameEnum.SUBSCRIPTION_LEVEL };
            // Lower-casing both sides makes the match case-insensitive, so "GOLD" and "gold" pick
            // the same token. subscriptionLevel must not be null, because ToLowerInvariant is
            // called on it.
            subscriptionLevel = subscriptionLevel.ToLowerInvariant();
            if (subscriptionLevel == "Beginner".ToLowerInvariant())
            {
                settingsDO.SettingValue = "8ALWOPS901MALOPzaqopHiO01PALPQOPXl";
            }
            else if (subscriptionLevel == "Bronze".ToLowerInvariant())
            {
                settingsDO.SettingValue = "SDWKWPQMMWKKS90QMWK4MMS89MKSILWO78";
            }
            else if (subscriptionLevel == "Silver".ToLowerInvariant())
            {
                settingsDO.SettingValue = "912NASAKIW9120PWOSMSKWMMKSSLLEMQOP";
            }
            else if (subscriptionLevel == "Gold".ToLowerInvariant())
            {
                settingsDO.SettingValue = "JUQOPLWEMJILIEOPWKAILOWIOSP99101RR";
            }
            else if (subscriptionLevel == "Platinum".ToLowerInvariant())
            {
                settingsDO.SettingValue = "SKSDSIWEOPXCMKDMWEKALPASAOW9010DMM";
            }
            else if (subscriptionLevel == "Diamond".ToLowerInvariant())
            {
                settingsDO.SettingValue = "ISOQWPXMJSDMPPASWSLOPMM3910JSKLLPW";
            }
            else if (subscriptionLevel == "Enterprise".ToLowerInvariant())
            {
                settingsDO.SettingValue = "7AHWLOP10SWLGHDMXVBQLPowmlpooaq23P";
            }
            else
            {
                // Any level not listed above, including an empty string, gets this token.
                // GetSubscriptionLevel returns the token, not the level name.
                settingsDO.SettingValue = "AASAKQWNN2323M121M10Q9SDSJSWIAKLWE";
            }
            SaveSettings(settingsDO);

            // The comparison ignores case. Any other value, including an empty string, is saved as
            // subscription-level billing. billingMethod must not be null.
            settingsDO = new SettingsDOType { SettingName = SettingNameEnum.BILLING_METHOD, SettingValue = (billingMethod.ToLowerInvariant() == "BasedOnNumberOfActiveListings".ToLowerInvariant()) ? Common.SharedNonUIConstantsType.BILLING_METHOD_BASED_ON_ACTIVE_LISTINGS : Common.SharedNonUIConstantsType.BILLING_METHOD_BASED_ON_SUBSCRIPTION_LEVEL };
            SaveSettings(settingsDO);

            settingsDO = new SettingsDOType { SettingName = SettingNameEnum.BILLING_PLAN_ID, SettingValue = billingPlanID.ToString() };
            SaveSettings(settingsDO);

            settingsDO = new SettingsDOType { SettingName = SettingNameEnum.MAX_NUMBER_OF_SITES_CODE, SettingValue = nbrSitesCode };
            SaveSettings(settingsDO);

            settingsDO = new SettingsDOType { SettingName = SettingNameEnum.MAX_NUMBER_OF_EBAY_ACCS_CODE, SettingValue = nbrAccsCode };
            SaveSettings(settingsDO);

            // Stored as a tick count, so a reader must rebuild it with new
            // DateTime(long.Parse(value)). DateTime.Kind is not stored, so a UTC value reads back
            // as Unspecified.
            settingsDO = new SettingsDOType { SettingName = SettingNameEnum.BILLING_START_DATE, SettingValue = billingStartDate.Ticks.ToString() };
            SaveSettings(settingsDO);

            settingsDO = new SettingsDOType { SettingName = SettingNameEnum.TOTAL_LISTINGS_PACKAGE_CODE, SettingValue = totalListingspackageCode };
            SaveSettings(settingsDO);

            // bool.ToString() writes "True" or "False", unlike the token values used for the
            // subscription flags above.
            settingsDO = new SettingsDOType { SettingName = SettingNameEnum.IN_TRIAL_PERIOD, SettingValue = inTrialPeriod.ToString() };
            SaveSettings(settingsDO);
        }

        /// <summary>
        /// Get the Customer ID from the database for this customer
        /// </summary>
        public long GetCustomerId()
        {
            long customerId = 0;

            string strValue = GetSettingValue(SettingNameEnum.CustomerID);

            try
            {
                // A missing, empty, non-numeric or out-of-range value is caught here, so the
                // method returns 0 in all of those cases.
                customerId = Int64.Parse(strValue);
            }
            catch (Exception ex)
            {
            }

            return customerId;
        }

        /// <summary>
        /// Get the eBayUserID associated with the Main eBay Account for the customer
        /// This is an attribute in the Settings table
        /// </summary>
        public string GetCustomerUserId()
        {
            return GetSettingValue(SettingNameEnum.CustomerUserID);
        }

        /// <summary>
        /// Get the Subscription Package configured for the customer
        /// </summary>
        public string GetPackageCode()
        {
            return GetSettingValue(SettingNameEnum.PackageCode);
        }

        /// <summary>
        /// Get Code for Max Number of Listings Package that the customer purchased
        /// </summary>
        public string GetMaxNbrOfListingsPackageCode()
        {
            return GetSettingValue(SettingNameEnum.TOTAL_LISTINGS_PACKAGE_CODE);
        }

        /// <summary>
        /// Get the Facebook Package Code
        /// </summary>
        public string GetFbPackageCode()
        {
            return GetSettingValue(SettingNameEnum.PURCHASED_FACEBOOK_PACKAGE_ID);
        }

        /// <summary>
        /// Get the Twitter Package Code
        /// </summary>
        public string GetTwPackageCode()
        {
            return GetSettingValue(SettingNameEnum.PURCHASED_TWITTER_PACKAGE_ID);
        }

        /// <summary>
        /// Get the Data Export Package Code
        /// </summary>
        public string GetDataExportPackageCode()
        {
            return GetSettingValue(SettingNameEnum.HAS_SUBSCRIBED_FOR_DATA_EXPORT);
        }

        /// <summary>
        /// Get the No Logo Package Code
        /// </summary>
        public string GetNoLogoPackageCode()
        {
            return GetSettingValue(SettingNameEnum.HAS_SUBSCRIBED_FOR_NO_LOGO);
        }

        /// <summary>
        /// Gets the Max number of sites allowed for this customer
        /// </summary>
        public string GetMaxNbrOfSitesAllowed()
        {
            return GetSettingValue(SettingNameEnum.MAX_NUMBER_OF_SITES_CODE);
        }

        /// <summary>
        /// Gets the Max number of eBay accounts allowed for this customer
        /// </summary>
        public string GetMaxNbrOfeBayAccsAllowed()
        {
            return GetSettingValue(SettingNameEnum.MAX_NUMBER_OF_EBAY_ACCS_CODE);
        }

        /// <summary>
        /// Gets the Subscription Level of the customer
        /// </summary>
        public string GetSubscriptionLevel()
        {
            return GetSettingValue(SettingNameEnum.SUBSCRIPTION_LEVEL);
        }

        /// <summary>
        /// Get the Sites Configured (Comma-Separated Sites) for this customer
        /// This is an attribute in the Settings table
        /// </summary>
        public string[] GetSitesConfigured(bool ignoreeBayMotorsIfUSPresent)
        {
            string sitesConfigured = GetSettingValue(SettingNameEnum.SitesConfigured);

            if (String.IsNullOrWhiteSpace(sitesConfigured))
            {
                return new string[] { };
            }

            // Entries are not trimmed, so " US" does not match "US". Empty entries from ",," are
            // kept.
            string[] configuredSitesArray = sitesConfigured.Split(",".ToCharArray());

            if (!ignoreeBayMotorsIfUSPresent)
            {
                // Without the flag the raw split is returned, duplicates and all.
                return configuredSitesArray;
            }

            HashSet<string> siteNamesSet = new HashSet<string>();
            foreach (string siteName in configuredSitesArray)
            {
                siteNamesSet.Add(siteName);
            }

            // eBayMotors is dropped only when US is also configured. eBayMotors on its own is
            // kept.
            if (siteNamesSet.Contains(SiteCodeType.eBayMotors.ToString()))
            {
                if (siteNamesSet.Contains(SiteCodeType.US.ToString()))
                {
                    siteNamesSet.Remove(SiteCodeType.eBayMotors.ToString());

                    // The array is rebuilt from the set in this case only, so duplicates are
                    // removed and the order follows set enumeration rather than the stored order.
                    // Otherwise the split array is returned unchanged.
                    configuredSitesArray = new string[siteNamesSet.Count];
                    int ctr = 0;
                    foreach (string siteName in siteNamesSet)
                    {
                        configuredSitesArray[ctr++] = siteName;
                    }
                }
            }

            return configuredSitesArray;
        }

        /// <summary>
        /// Create (or update) StorageLocation entry for the given input.
        /// </summary>
        /// <param name="storageLocationDO"></param>
        public void SaveStorageLocation(StorageLocationDO storageLocationDO)
        {
            ///
            /// Lookup StorageLocation
            /// 
            DataTable storageLocation = GetStorageLocationByID(storageLocationDO.LocationID);
            // If no row has this LocationID (for example, an unset ID of 0), a row with the same
            // Country, PostalCode and Location is updated instead of a duplicate being inserted.
            if (storageLocation == null || storageLocation.Rows.Count == 0) // We couldn't find it based on the LocationID, so search for the Location based on Country, PostalCode and Location instead
            {
                storageLocation = GetStorageLocation(storageLocationDO.Country, storageLocationDO.PostalCode, storageLocationDO.Location);
            }

            /// We now have a DataTable (copy of Table "StorageLocations") and its structure and content is same as StorageLocation table itself
            DataRow dataRow;
            bool isForCreation = false;

            ///
            /// Check if the location data already exists and if it does, update it
            /// 
            if (storageLocation != null && storageLocation.Rows.Count > 0)
            {
                // The DO gets the ID of whichever row matched, even when the match came from the
                // address lookup.
                dataRow = storageLocation.Rows[0];
                // Now set the LocationID
                storageLocationDO.LocationID = (long)(dataRow["LocationID"] as long?);
            }
            else
            {
                ///
                /// Create a new row in the DataTable
                /// 
                dataRow = storageLocation.NewRow();
                isForCreation = true;
            }

            ///
            /// If the data row in not in a modified state, then AcceptChanges() on the row, so further changes to it are registered in TrackChanges
            /// If you DONT do this, and the data row is NOT in a modified state, calling TrackChanges() on the row will NOT detect ANY changes at all
            /// NOTE: This was happening in the ("Login() method in the CommonManager.cs file) because we get the CommonSettingsForCurrentUser table and call Save on it.
            /// NOTE: At the time of Save(), every row in the table is NOT in a modified state, so we have to to AcceptChanges() explicitly
            /// BUT DONT DO THIS AFTER TrackChanges(Insert, Update, Delete) HAS BEEN CALLED - BECAUSE THAT KILLS THE CHANGED DATA!
            /// 
            if (!isForCreation)
            {
                dataRow.AcceptChanges();
            }

            ///
            /// Handle some special cases for inputs
            /// 

            if (String.IsNullOrWhiteSpace(storageLocationDO.LocationName))
            {
                // For example, Country "US", PostalCode "12345", Location "Shelf A" becomes
                // "Country: US, PostalCode: 12345, Location: Shelf A". A null part shows as empty
                // text.
                storageLocationDO.LocationName = "Country: " + storageLocationDO.Country + ", PostalCode: " + storageLocationDO.PostalCode + ", Location: " + storageLocationDO.Location;
            }

            SetFieldValue(dataRow, "LocationName", storageLocationDO.LocationName);
            SetFieldValue(dataRow, "Country", storageLocationDO.Country);
            SetFieldValue(dataRow, "PostalCode", storageLocationDO.PostalCode);
            SetFieldValue(dataRow, "Location", storageLocationDO.Location);

            ///
            /// Commit the DataTable - giving the table name as StorageLocation - the TrackChanges method is smart enough to look at the table name and do the needful
            /// 
            bool saved;
            if (isForCreation)
            {
                storageLocation.Rows.Add(dataRow);
                // Only the insert passes "LocationID" to SaveChanges. The update call leaves it
                // out.
                saved = SaveChanges(storageLocation, Common.TableNamesEnum.StorageLocations.ToString(), "LocationID");
            }
            else
            {
                saved = SaveChanges(storageLocation, Common.TableNamesEnum.StorageLocations.ToString());
            }

            ///
            /// If the row was previously NOT created, then its Location ID will NOT be set by the database call
            /// So, get it from the dataRow and set it in the parameter
            /// 
            if (saved && isForCreation)
            {
                // The ID is copied back only when the saved row holds a value. Otherwise the DO
                // keeps the ID it came in with.
                if (dataRow["LocationID"] != DBNull.Value)
                {
                    storageLocationDO.LocationID = (long)(dataRow["LocationID"] as long?);
                }
            }
        }

        /// <summary>
        /// Get All Storage Locations from the database
        /// </summary>
        public DataTable GetAllStorageLocations()
        {
            /// Set the appropriate parameters in the WHERE clause of the SQL Query
            string strSQL = "SELECT * FROM " + Common.TableNamesEnum.StorageLocations.ToString() + " ORDER BY LocationName";

            DataTable dataTable = ExecuteSelectSQL(strSQL, null);
            dataTable.TableName = Common.TableNamesEnum.StorageLocations.ToString();

            return dataTable;
        }

        /// <summary>
        /// Get Storage Locations by ID from the database
        /// </summary>
        public DataTable GetStorageLocationByID(long locationID)
        {
            /// Set the appropriate parameters in the WHERE clause of the SQL Query
            string strSQL = "SELECT * FROM " + Common.TableNamesEnum.StorageLocations.ToString() + " WHERE LocationID = @p1";

            DbParameter[] parameters = GetDbParameters(1);
            parameters[0].Value = locationID;

            DataTable dataTable = ExecuteSelectSQL(strSQL, parameters);
            dataTable.TableName = Common.TableNamesEnum.StorageLocations.ToString(); // Set the table name

            return dataTable;
        }

        /// <summary>
        /// Get Storage Location from the database
        /// </summary>
        /// <param name="country"></param>
        /// <param name="postalCode"></param>
        /// <param name="location"></param>
        public DataTable GetStorageLocation(string country, string postalCode, string location)
        {
            // Returns null rather than an empty table when country is blank, so callers must check
            // for null.
            if (String.IsNullOrWhiteSpace(country))
            {
                return null;
            }

            /// Set the appropriate parameters in the WHERE clause of the SQL Query
            string strSQL = "SELECT * FROM " + Common.TableNamesEnum.StorageLocations.ToString() +
                            " WHERE Country = @p1";

            int nxtParamIndex = 1;
            // A null postalCode matches rows whose PostalCode is NULL or empty. An empty string is
            // sent as a parameter and matches only ''.
            if (postalCode != null)
            {
                strSQL += " AND PostalCode = @p" + (++nxtParamIndex);
            }
            else
            {
                strSQL += " AND (PostalCode IS NULL OR PostalCode = '')";
            }

            if (location != null)
            {
                strSQL += " AND Location = @p" + (++nxtParamIndex);
            }
            else
            {
                strSQL += " AND (Location IS NULL OR Location = '')";
            }

            // nxtParamIndex ends as the number of placeholders: 1 for country, plus one for each
            // non-null value. With both given there are 3 (@p1..@p3). With only location given it
            // is @p2.
            DbParameter[] parameters = GetDbParameters(nxtParamIndex);

            /* The approach with the below paramIndex usage is to show how it can be arranged in different orders too */
            int paramIndex = 0;
            // Values must be assigned in the same order the placeholders were appended above.
            parameters[paramIndex++].Value = country;
            if (postalCode != null)
            {
                parameters[paramIndex++].Value = postalCode;
            }
            if (location != null)
            {
                parameters[paramIndex++].Value = location;
            }

            DataTable dataTable = ExecuteSelectSQL(strSQL, parameters);
            dataTable.TableName = Common.TableNamesEnum.StorageLocations.ToString(); // Set the table name

            return dataTable;
        }

        /// <summary>
        /// Gets the Store Category by ID for the given eBayUserID
        /// </summary>
        /// <param name="eBayUserID"></param>
        /// <param name="storeCategoryID"></param>
        public DataTable GetStoreCategoryByID(string eBayUserID, long storeCategoryID)
        {
            /// Set the appropriate parameters in the WHERE clause of the SQL Query
            string strSQL = "SELECT * FROM " + Common.TableNamesEnum.StoreCategories.ToString() + " WHERE eBayUserID = @p1 AND CategoryID = @p2";

            DbParameter[] parameters = GetDbParameters(2);
            parameters[0].Value = eBayUserID;
            parameters[1].Value = storeCategoryID;

            DataTable dataTable = ExecuteSelectSQL(strSQL, parameters);
            dataTable.TableName = Common.TableNamesEnum.StoreCategories.ToString(); // Set the table name

            return dataTable;
        }

        /// <summary>
        /// Gets a list of all Store categories as a table
        /// </summary>
        /// <param name="eBayUserID"></param>
        /// <param name="prependeBayUserID"></param>
        public DataTable GetStoreCategories(string eBayUserID, bool prependeBayUserID = false)
        {
            /// Set the appropriate parameters in the WHERE clause of the SQL Query
            string strSQL = "SELECT (eBayUserID + ':' + CONVERT(NVARCHAR(100), CategoryID)) AS 'ID', * FROM " + Common.TableNamesEnum.StoreCategories.ToString() + " WHERE 1 = 1";
            DbParameter[] parameters = null;
            // A blank eBayUserID returns categories for every user.
            if (!String.IsNullOrWhiteSpace(eBayUserID))
            {
                strSQL += " AND eBayUserID = @p1";
                parameters = GetDbParameters(1);
                parameters[0].Value = eBayUserID;
            }

            DataTable dataTable = ExecuteSelectSQL(strSQL, parameters);
            dataTable.TableName = Common.TableNamesEnum.StoreCategories.ToString(); // Set the table name

            HashSet<DataRow> processedRows = new HashSet<DataRow>();

            foreach (DataRow dataRow in dataTable.Rows)
            {
                string geBayUserID = dataRow["eBayUserID"] as string;
                // Single quotes are doubled so the user ID is a valid string literal in the
                // DataTable.Select expression.
                string escapedUserID = geBayUserID?.Replace("'", "''");
                long categoryID = (long)(dataRow["CategoryID"] as long?);
                DataRow[] childRows = dataTable.Select(String.Format("eBayUserID = '{0}' AND ParentCategoryID = {1}", escapedUserID, categoryID));
                // Only rows without children (leaves) are renamed. Their names become full paths.
                if (childRows == null || childRows.Length == 0)
                {
                    DataRow row = dataRow;
                    // Walks up to the root and prepends each ancestor's name. Drills under Tools
                    // under Root becomes "Root/Tools/Drills". Ancestors are never renamed
                    // themselves, so each prefix stays a single name.
                    while (row["ParentCategoryID"] != DBNull.Value)
                    {
                        long parentCategoryID = (long)(row["ParentCategoryID"] as long?);
                        DataRow[] parentRows = dataTable.Select(String.Format("eBayUserID = '{0}' AND CategoryID = {1}", escapedUserID, parentCategoryID));

                        DataRow parentRow = parentRows[0]; // The category will ALWAYS map to a unique record

                        dataRow["Name"] = parentRow["Name"]?.ToString() + "/" + dataRow["Name"]?.ToString();
                        // Every ancestor is collected so it can be removed after the loop. The
                        // result then holds only leaf rows.
                        if (!processedRows.Contains(parentRow))
                        {
                            processedRows.Add(parentRow);
                        }

                        row = parentRow;
                    }

                    if (prependeBayUserID)
                    {
                        // For example, "[seller1] -> Root/Tools/Drills".
                        dataRow["Name"] = "[" + geBayUserID + "] -> " + dataRow["Name"]?.ToString();
                    }
                }
            }

            // Removal waits until after the loop, because the loop enumerates Rows and later
            // leaves still need their ancestors for the Select lookups.
            foreach (DataRow row in processedRows)
            {
                dataTable.Rows.Remove(row);
            }

            return dataTable;
        }

        /// <summary>
        /// Creates Store Categories entries for the given input.
        /// </summary>
        /// <param name="mySqlResponse"></param>
        /// <param name="eBayUserID"></param>
        /// <param name="storeCategories"></param>
        public bool SaveStoreCategories(out MySqlResponseType mySqlResponse, string eBayUserID, StoreCustomCategoryType[] storeCategories)
        {
            mySqlResponse = new MySqlResponseType();
            mySqlResponse.PerformanceDataObject.EntityName = Common.DataObject.EntityNameEnum.StoreCategories;
            mySqlResponse.PerformanceDataObject.AddInput("eBayUserID", eBayUserID);
            // storeCategories must not be null. Its Length is read here, before the try block.
            mySqlResponse.PerformanceDataObject.AddInput("Number of Categories to save", storeCategories.Length.ToString());

            DateTime startTime = DateTime.UtcNow;
            bool saved = false;

            try
            {
                ///
                /// Get all Store custom categories records
                /// 
                string strSQL = "SELECT * FROM " + Common.TableNamesEnum.StoreCategories.ToString() + " WHERE eBayUserID = @p1";
                DbParameter[] parameters = GetDbParameters(1);
                parameters[0].Value = eBayUserID;

                DataTable dataTable = ExecuteSelectSQL(strSQL, parameters);

                // Every row that is matched or created from the input is flagged false in this
                // column before the column is removed again below.
                DataColumn deletedColumn = AddDeletedColumnToTable(dataTable);

                foreach (StoreCustomCategoryType storeCategory in storeCategories)
                {
                    // The table holds only this user's rows, so matching on CategoryID alone is
                    // enough.
                    DataRow[] categoryRows = dataTable.Select(String.Format("CategoryID = {0}", storeCategory.CategoryID));
                    DataRow dataRow;
                    bool isForCreation = false;
                    if (categoryRows != null && categoryRows.Length > 0)
                    {
                        dataRow = categoryRows[0];
                    }
                    else
                    {
                        dataRow = dataTable.NewRow();
                        isForCreation = true;
                    }

                    /// Mark the row as not deleted
                    dataRow[deletedColumn] = false;

                    if (!isForCreation)
                    {
                        // Same reason as in SaveStorageLocation: with changes accepted first, the
                        // SetFieldValue calls below register as changes to the existing row.
                        dataRow.AcceptChanges();
                    }
                    SetFieldValue(dataRow, "eBayUserID", eBayUserID);
                    SetFieldValue(dataRow, "CategoryID", (long?)storeCategory.CategoryID);
                    SetFieldValue(dataRow, "Name", storeCategory.Name);
                    SetFieldValue(dataRow, "Order", storeCategory.OrderSpecified ? storeCategory.Order : (int?)null);
                    // Every top-level category is saved with no parent, so a category moved to the
                    // top loses its old ParentCategoryID.
                    SetFieldValue(dataRow, "ParentCategoryID", (long?)null);

                    if (isForCreation)
                    {
                        dataTable.Rows.Add(dataRow);
                    }
                }

                /// Now process the Non-Parent categories
                foreach (StoreCustomCategoryType storeCategory in storeCategories)
                {
                    if (storeCategory.ChildCategory != null)
                    {
                        ProcessStoreChildCategories(dataTable, storeCategory.CategoryID, storeCategory.ChildCategory);
                    }
                }

                /// Remove deleted column
                RemoveDeletedColumnFromTable(dataTable, deletedColumn);

                saved = SaveChanges(dataTable, Common.TableNamesEnum.StoreCategories.ToString());
            }
            catch (Exception ex)
            {
                // On any failure the exception goes to HandleException and the method returns
                // false.
                HandleException(ex);
            }
            finally
            {
                // Execution time is recorded whether or not the save succeeded.
                mySqlResponse.PerformanceDataObject.TotalExecutionTimeInMS = (DateTime.UtcNow - startTime).TotalMilliseconds;
            }

            return saved;
        }

        /// <summary>
        /// Process store child categories
        /// </summary>
        private void ProcessStoreChildCategories(DataTable dataTable, long parentCategoryID, StoreCustomCategoryType[] storeChildCategories)
        {
            // The parent row must already be in the table. Each child is added below before
            // recursing into its own children, which keeps this true at every depth.
            DataRow parentDataRow = dataTable.Select(String.Format("CategoryID = {0}", parentCategoryID))[0];

            foreach (StoreCustomCategoryType storeChildCategory in storeChildCategories)
            {
                DataRow[] childRows = dataTable.Select(String.Format("CategoryID = {0}", storeChildCategory.CategoryID));

                DataRow dataRow;
                bool isForCreation = false;
                if (childRows == null || childRows.Length == 0)
                {
                    dataRow = dataTable.NewRow();
                    // The user ID is taken from the parent row, so a whole subtree stays under one
                    // user.
                    dataRow["eBayUserID"] = parentDataRow["eBayUserID"];
                    dataRow["CategoryID"] = storeChildCategory.CategoryID;
                    dataRow["Name"] = storeChildCategory.Name;
                    // Order is set only when the row is created. For an existing child only Name
                    // and ParentCategoryID are updated below, so its stored Order is kept.
                    if (storeChildCategory.OrderSpecified)
                    {
                        dataRow["Order"] = storeChildCategory.Order;
                    }
                    else
                    {
                        dataRow["Order"] = DBNull.Value;
                    }
                    isForCreation = true;
                }
                else
                {
                    dataRow = childRows[0];
                }

                dataRow["IsDeleted"] = false;

                if (!isForCreation)
                {
                    dataRow.AcceptChanges();
                }
                SetFieldValue(dataRow, "Name", storeChildCategory.Name);
                // Reassigning the parent moves an existing category if it now sits under a
                // different parent.
                SetFieldValue(dataRow, "ParentCategoryID", (long?)parentCategoryID);

                if (isForCreation)
                {
                    dataTable.Rows.Add(dataRow);
                }
                
                if (storeChildCategory.ChildCategory != null)
                {
                    // Recursion depth equals the depth of the category tree.
                    ProcessStoreChildCategories(dataTable, storeChildCategory.CategoryID, storeChildCategory.ChildCategory);
                }
            }
        }

        /// <summary>
        /// Get All Suuppliers from the database
        /// </summary>
        public DataTable GetAllSuppliers()
        {
            /// Set the appropriate parameters in the WHERE clause of the SQL Query
            string strSQL = "SELECT * FROM " + Common.TableNamesEnum.Suppliers.ToString() + " ORDER BY SupplierName";

            return ExecuteSelectSQL(strSQL, null);
        }

        /// <summary>
        /// Get Supplier by ID from the database
        /// </summary>
        public DataTable GetSupplierByID(long supplierID)
        {
            /// Set the appropriate parameters in the WHERE clause of the SQL Query
            string strSQL = "SELECT * FROM " + Common.TableNamesEnum.Suppliers.ToString() + " WHERE SupplierID = @p1";

            DbParameter[] parameters = GetDbParameters(1);
            parameters[0].Value = supplierID;

            return ExecuteSelectSQL(strSQL, parameters);
        }

        /// <summary>
        /// Gets the Quantity Sold till date for the given eBay ItemID
        /// </summary>
        /// <param name="eBayItemID"></param>
        public int GetQuantitySoldForItem(string eBayItemID)
        {
            string strSQL = "SELECT SUM(QuantityPurchased) FROM " + Common.TableNamesEnum.Transactions.ToString() + " WHERE ItemID = @p1";

            DbParameter[] parameters = GetDbParameters(1);
            parameters[0].Value = eBayItemID;

            DataTable dataTable = ExecuteSelectSQL(strSQL, parameters);
            if (dataTable == null || dataTable.Rows.Count == 0)
            {
                return -1;
            }

            // SUM returns one row with NULL when no sale matches the item, which yields 0 here. -1
            // is returned only when no table or row comes back at all.
            if (dataTable.Rows[0][0] != DBNull.Value)
            {
                return Convert.ToInt32(dataTable.Rows[0][0]);
            }

            return 0;
        }

        #endregion
    }
}
