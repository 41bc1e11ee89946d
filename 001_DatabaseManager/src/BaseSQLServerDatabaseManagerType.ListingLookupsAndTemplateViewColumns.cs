/*
 * Data-access methods on the SQL Server database manager that build parameterized SQL against the
 * Listing, ListingTemplates, Folders and ListingRules tables and return the results as DataTables,
 * sets or arrays. Every query follows the same pattern: assemble the command text, fill a
 * DbParameter array from GetDbParameters in placeholder order (@p1, @p2 and so on), then run it
 * through ExecuteSQL or ExecuteSelectSQL. Lookups that select from the Listing table mostly rename
 * the returned table to the Listing table name, guarding against a null result first. The last
 * method builds the catalogue of columns a listing-templates grid can show, reading the schema of
 * several tables plus custom fields and giving each column one running display index.
 */
using Common;
using eBayAPIManager.ebaySvc;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace DatabaseManager
{
    public abstract partial class BaseSQLServerDatabaseManagerType : IDatabaseManager
    {
        #region Conversion

        #region IDatabaseManager interface implementation (result will be used to write an interface definition file)

        #region Folder Functions

        /// <summary>
        /// Removes the folder row with the given FolderID and returns ExecuteSQL's result
        /// unchanged, so callers decide what a count of 0 means.
        /// </summary>
        public int DeleteFolder(long folderID)
        {
            string cmdText = "DELETE FROM " + TableNamesEnum.Folders.ToString() + " WHERE FolderID = @p1";
            DbParameter[] parameters = GetDbParameters(1);
            parameters[0].Value = folderID;

            return ExecuteSQL(cmdText, parameters);
        }

        #endregion

        #region Listing-by-Listing Template

        /// <summary>
        /// Appends a ListingTemplateID filter to the view SQL with " AND ", so the text from
        /// GetListingTemplatesViewSQL must already contain a WHERE clause. The table prefix from
        /// GetTablePrefix qualifies the column because the view can join several tables.
        /// </summary>
        public DataTable GetListingTemplateByListingTemplateID(long listingTemplateID, string viewName, bool generateColumnListOnlyForPrimaryTable = false)
        {
            string cmdText = GetListingTemplatesViewSQL(viewName, generateColumnListOnlyForPrimaryTable)
                + " AND " + GetTablePrefix(TableNamesEnum.ListingTemplates) + ".ListingTemplateID = @p1";
            DbParameter[] parameters = GetDbParameters(1);
            parameters[0].Value = listingTemplateID;

            return ExecuteSelectSQL(cmdText, parameters);
        }

        #endregion

        #region Listing-by-Listing Order Detail

        #region Listings
        /// <summary>
        /// Same pattern as the template lookup, but the result is renamed to the Listing table
        /// name. Unlike the other lookups here, it does not check the result for null before
        /// setting TableName.
        /// </summary>
        public DataTable GetListingByListingId(long listingID, string viewName, bool generateColumnListOnlyForPrimaryTable = false)
        {
            string cmdText = GetListingsViewSQL(viewName, generateColumnListOnlyForPrimaryTable) + " AND " + GetTablePrefix(TableNamesEnum.Listing) + ".ListingID = @p1";
            DbParameter[] parameters = GetDbParameters(1);
            parameters[0].Value = listingID;

            DataTable result = ExecuteSelectSQL(cmdText, parameters);
            result.TableName = TableNamesEnum.Listing.ToString();
            return result;
        }

        /// <summary>
        /// Returns every listing whose BaseListingID points at the given listing, as full rows.
        /// </summary>
        public DataTable GetListingByBaseListingID(long baseListingID)
        {
            string cmdText = "SELECT * FROM " + TableNamesEnum.Listing.ToString() + " WHERE BaseListingID = @p1";
            DbParameter[] parameters = GetDbParameters(1);
            parameters[0].Value = baseListingID;

            var dataTable = ExecuteSelectSQL(cmdText, parameters);
            if (dataTable != null)
                dataTable.TableName = TableNamesEnum.Listing.ToString();
            return dataTable;
        }

        /// <summary>
        /// Collects the IDs of listings that some other row names as its BaseListingID. For rows
        /// (ID 10, base null), (ID 11, base 10) and (ID 12, base 10), the result is {10}. The
        /// HashSet collapses repeats, and a null query result gives an empty set rather than null.
        /// </summary>
        public HashSet<long> GetListingIdsThatHaveBeenModified()
        {
            var listingIDsThatHaveBeenModified = new HashSet<long>();
            string cmdText = "SELECT ListingID FROM Listing WHERE ListingID IN (SELECT DISTINCT BaseListingID FROM Listing WHERE BaseListingID IS NOT NULL)";
            var dataTable = ExecuteSelectSQL(cmdText, (DbParameter[])null);

            if (dataTable != null)
            {
                dataTable.TableName = TableNamesEnum.Listing.ToString();
                // Reads column 0 by position, which is ListingID because the query selects only
                // that column.
                foreach (DataRow drListing in dataTable.Rows)
                    listingIDsThatHaveBeenModified.Add(Convert.ToInt64(drListing[0]));
            }

            return listingIDsThatHaveBeenModified;
        }

        /// <summary>
        /// One placeholder is generated per ID. Parameter i carries baseListingIDs[i], so the list
        /// order must match the names GetParameterNames produces starting at 1. A null list throws
        /// at Count before any SQL is built.
        /// </summary>
        public DataTable GetListingByBaseListingIDsIn(List<long> baseListingIDs)
        {
            DbParameter[] parameters = GetDbParameters(baseListingIDs.Count);
            string cmdText = "SELECT * FROM " + TableNamesEnum.Listing.ToString() + " WHERE BaseListingID IN ( " + GetParameterNames(1, baseListingIDs.Count) + " )";
            for (int i = 0; i < baseListingIDs.Count; i++)
            {
                parameters[i].Value = baseListingIDs[i];
            }

            var dataTable = ExecuteSelectSQL(cmdText, parameters);
            if (dataTable != null)
                dataTable.TableName = TableNamesEnum.Listing.ToString();
            return dataTable;
        }

        /// <summary>
        /// The item ID is passed as a string parameter, so matching follows the column's own
        /// comparison rules in SQL Server.
        /// </summary>
        public DataTable GetListingByeBayItemID(string eBayItemID)
        {
            string cmdText = "SELECT * FROM " + TableNamesEnum.Listing.ToString() + " WHERE eBayItemID = @p1";
            DbParameter[] parameters = GetDbParameters(1);
            parameters[0].Value = eBayItemID;

            var dataTable = ExecuteSelectSQL(cmdText, parameters);
            if (dataTable != null)
                dataTable.TableName = TableNamesEnum.Listing.ToString();
            return dataTable;
        }

        /// <summary>
        /// Null, empty or whitespace UUIDs return null without touching the database, so callers
        /// must handle null as well as an empty table.
        /// </summary>
        public DataTable GetListingByUUID(string uuid)
        {
            if (string.IsNullOrWhiteSpace(uuid))
                return null;

            string cmdText = "SELECT * FROM " + TableNamesEnum.Listing.ToString() + " WHERE UUID = @p1";
            DbParameter[] parameters = GetDbParameters(1);
            parameters[0].Value = uuid;

            var dataTable = ExecuteSelectSQL(cmdText, parameters);
            if (dataTable != null)
                dataTable.TableName = TableNamesEnum.Listing.ToString();
            return dataTable;
        }

        /// <summary>
        /// Returns true only when ExecuteSQL reports exactly 1. A ListingID that matches no row
        /// gives 0 and therefore false. A null errorMessage is assigned as-is to the parameter.
        /// </summary>
        public bool UpdateWLSchedulingErrorForListing(long listingID, string errorMessage)
        {
            string cmdText = "UPDATE " + TableNamesEnum.Listing.ToString() + " SET WLSchedulingError = @p1 WHERE ListingID = @p2";
            DbParameter[] parameters = GetDbParameters(2);
            parameters[0].Value = errorMessage;
            parameters[1].Value = listingID;

            return ExecuteSQL(cmdText, parameters) == 1;
        }

        #endregion

        #region Site

        /// <summary>
        /// Turns the distinct Site strings stored on listings into SiteCodeType values. Returns
        /// null only when the query itself yields null; otherwise it returns an array that may be
        /// empty.
        /// </summary>
        public SiteCodeType[] GetSitesInUseByExistingListings()
        {
            string cmdText = "SELECT DISTINCT Site FROM " + TableNamesEnum.Listing.ToString();
            var dataTable = ExecuteSelectSQL(cmdText, (DbParameter[])null);
            if (dataTable == null)
                return null;

            var listOfSites = new List<SiteCodeType>();
            foreach (DataRow dr in dataTable.Rows)
            {
                // Enum.IsDefined with a string checks names case-sensitively, so unknown or
                // differently cased names are skipped. A NULL Site makes "as string" yield null,
                // and IsDefined then throws; the empty catch swallows that, so such rows are
                // silently dropped.
                try
                {
                    if (Enum.IsDefined(typeof(SiteCodeType), dr["Site"] as string))
                        listOfSites.Add((SiteCodeType)Enum.Parse(typeof(SiteCodeType), dr["Site"] as string));
                }
                catch (Exception) { }
            }
            return listOfSites.ToArray();
        }
        #endregion

        /// <summary>
        /// Selects listings due now or within the next five seconds (UTC) that have not yet been
        /// processed. Each row must have no status, or be Active while serving as the base of
        /// another listing. The five-second margin picks up items scheduled just ahead of the
        /// clock. Rows come back earliest schedule first.
        /// </summary>
        public DataTable GetAllWLUnprocessedScheduledListingsEligibleForSubmission()
        {
            string cmdText = "SELECT * FROM " + TableNamesEnum.Listing.ToString()
                + " WHERE ScheduleTime <= DATEADD(second, 5, GETUTCDATE()) AND WLScheduleProcessedOn IS NULL"
                + " AND (ListingStatus IS NULL"
                + " OR "
                    + "(ListingStatus = @p1 AND ListingID IN (SELECT DISTINCT BaseListingID FROM Listing WHERE BaseListingID IS NOT NULL))"
                + ")";
            cmdText += " ORDER BY ScheduleTime";

            var parameters = GetDbParameters(1);
            // The status is compared as the enum's name text, e.g. "Active", so the column must
            // store names, not numbers.
            parameters[0].Value = ListingStatusCodeType.Active.ToString();

            return ExecuteSelectSQL(cmdText, parameters);
        }

        /// <summary>
        /// Returns unprocessed listings scheduled strictly after now and at most 365 days ahead,
        /// soonest first, with no status filter. Its time range overlaps the
        /// eligible-for-submission query for the next five seconds.
        /// </summary>
        public DataTable GetNextAvailableWLUnprocessedScheduledListings()
        {
            string cmdText = "SELECT * FROM " + TableNamesEnum.Listing.ToString()
                + " WHERE ScheduleTime > GETUTCDATE() AND ScheduleTime <= DATEADD(DAY, 365, GETUTCDATE()) AND WLScheduleProcessedOn IS NULL"
                + " ORDER BY ScheduleTime";

            return ExecuteSelectSQL(cmdText, (DbParameter[])null);
        }

        /// <summary>
        /// Uses an implicit join, so a listing appears once for each ListingRules row carrying the
        /// rule. SELECT * returns columns from both tables. Rows are ordered by the rule's
        /// execution time, newest first.
        /// </summary>
        public DataTable GetAllListingsHavingSpecifiedRule(long ruleID)
        {
            string cmdText = "SELECT * FROM " + TableNamesEnum.Listing.ToString() + " l, "
                + TableNamesEnum.ListingRules.ToString() + " lr WHERE l.ListingID = lr.ListingID AND lr.RuleID = @p1"
                + (" ORDER BY lr.ExecutionTime DESC");

            DbParameter[] parameters = GetDbParameters(1);
            parameters[0].Value = ruleID;

            return ExecuteSelectSQL(cmdText, parameters);
        }

        #endregion

        #region Utility Functions

        /// <summary>
        /// Builds the column catalogue in a fixed order: template columns, four synthetic
        /// visibility and theme columns, product columns, three dimension columns, picture and
        /// folder columns, 24 picture-location columns, auto-list integration columns, rule
        /// columns, then listing-template custom fields. One counter numbers them all. For example,
        /// 50 template columns take DisplayIndex 0 to 49, the four synthetic ones 50 to 53, and
        /// products start at 54.
        /// </summary>
        public List<DataObject.ViewColumnDO> GetListOfAvailableColumnsForListingTemplatesView()
        {
            var listColumns = new List<DataObject.ViewColumnDO>();
            int index = 0;
            DataObject.ViewColumnDO column;
            string noRowFilter;

            // Add all columns from ListingTemplate
            noRowFilter = "ListingTemplateID = -1";
            DataTable dt = GetEmptyDataTable(TableNamesEnum.ListingTemplates, noRowFilter);
            GetTablePrefix(TableNamesEnum.ListingTemplates); // Required so that the TrueName and Name for the custom columns are read from the Database

            // List of columns that will be hidden by default
            List<string> listOfColumnsToHideByDefault = new List<string> { "BTItemID".ToLower(), "CFNamesAndValues".ToLower(),
            "FolderID".ToLower(), "ListingDesigner_LayoutID".ToLower(), "ListingDesigner_ThemeID".ToLower(), "OutOfStock".ToLower(),
            "PhotoDisplay".ToLower(), "PictureSource".ToLower(), "PictureVariationSpecificName".ToLower(), "ProductID".ToLower(),
            "VATDetails_BusinessSeller".ToLower(), "VATDetails_RestrictedToBusiness".ToLower(), "VATDetails_VATID".ToLower(), "VATDetails_VATSite".ToLower(),
            "SelectedValuesForEachVariationName".ToLower(), "PaymentProfileID".ToLower(), "ShippingProfileID".ToLower(), "ReturnProfileID".ToLower() };

            // List of columns that will not be editable
            List<string> listOfColumnsNotEditableInGrid = new List<string> { "Adult".ToLower(),
            "CharityID".ToLower(), "ConditionDisplayName".ToLower(), "Country".ToLower(), "DateLastListingCreated".ToLower(), "FolderIDs".ToLower(), "FolderNames".ToLower(),
            "InventoryID".ToLower(), "ListingTemplateID".ToLower(), "PictureVariationName".ToLower(), "PrimaryCategoryID".ToLower(), "ProductID".ToLower(),
            "SecondaryCategory_CategoryID".ToLower(), "SubmissionError".ToLower(), "GalleryType".ToLower() };
            foreach (System.Data.DataColumn dc in dt.Columns)
            {
                column = new DataObject.ViewColumnDO();
                column.TableName = TableNamesEnum.ListingTemplates;
                column.ColumnName = dc.ColumnName;
                column.DisplayIndex = index++;
                listColumns.Add(column);

                string columnNameToCheck = dc.ColumnName.ToLower();

                // Hiding wins over the non-editable rule because of the else. A name in both
                // lists, such as productid, gets only IsHidden set.
                if (listOfColumnsToHideByDefault.Contains(columnNameToCheck.ToLower()))
                    column.IsHidden = true;
                else if (listOfColumnsNotEditableInGrid.Contains(columnNameToCheck.ToLower()))
                    column.IsEditableInGrid = false;
            }
            listOfColumnsNotEditableInGrid.Clear();

            // International Site Visibility Columns
            column = new DataObject.ViewColumnDO();
            column.TableName = TableNamesEnum.ListingTemplates;
            column.ColumnName = "InternationalSiteVisibilityNA";
            column.ColumnTitle = "International Site Visibility - North America";
            column.DisplayIndex = index++;
            listColumns.Add(column);
            column = new DataObject.ViewColumnDO();
            column.TableName = TableNamesEnum.ListingTemplates;
            column.ColumnName = "InternationalSiteVisibilityUK";
            column.ColumnTitle = "International Site Visibility - UK";
            column.DisplayIndex = index++;
            listColumns.Add(column);
            column = new DataObject.ViewColumnDO();
            column.TableName = TableNamesEnum.ListingTemplates;
            column.ColumnName = "InternationalSiteVisibilityAU";
            column.ColumnTitle = "International Site Visibility - AU";
            column.DisplayIndex = index++;
            listColumns.Add(column);
            column = new DataObject.ViewColumnDO();
            column.TableName = TableNamesEnum.ListingTemplates;
            column.ColumnName = "SiteIDAndListingDesignerThemeID";
            column.ColumnTitle = "Theme";
            column.DisplayIndex = index++;
            listColumns.Add(column);

            // Add all columns from Product.

            noRowFilter = "ProductID = -1";
            DataTable productDataTable = GetEmptyDataTable(TableNamesEnum.Products, noRowFilter);
            GetTablePrefix(TableNamesEnum.Products); // Required so that the TrueName and Name for the custom columns are read from the Database

            // List of columns that will be hidden by default
            List<string> listOfProductColumnsToHideByDefault = new List<string> { "AmznDescription".ToLower(), "CFNamesAndValues".ToLower(), "CISNameValueGroupID".ToLower(),
            "ConsignorID".ToLower(), "ConsignorPolicyID".ToLower(), "eBayProductDetailsURL".ToLower(), "eBayProductID".ToLower(), "eBayProductReferenceID".ToLower(),
            "FolderID".ToLower(), "InventoryCountsUpdatedOn".ToLower(), "InventoryID".ToLower(), "IsObsolete".ToLower(), "MergedIntoProductID".ToLower(),
            "MetricPackageHeight".ToLower(), "MetricPackageLength".ToLower(), "MetricPackageWidth".ToLower(), "MetricWeightMajor".ToLower(), "MetricWeightMinor".ToLower(), "NumListings".ToLower(),
            "OpeningQty".ToLower(), "PackageHeight".ToLower(), "PackageLength".ToLower(), "PackageWidth".ToLower(), "ProductID".ToLower(), "RevisedFromProductID".ToLower(),
            "RevisedIntoProductID".ToLower(), "StockPhotoURL".ToLower(), "Title".ToLower(), "TotalQtyActive".ToLower(), "TotalQtyAvailableToList".ToLower(), "TotalQtyInStock".ToLower(),
            "TotalQtyInwards".ToLower(), "TotalQtyScheduled".ToLower(), "TotalQtyShippedReturned".ToLower(), "TotalQtySold".ToLower(), "TotalQtySoldAndShipped".ToLower(), "TotalQtyToShip".ToLower(),
            "TrackInventory".ToLower() };

            // List of columns that will not be editable
            List<string> listOfProductColumnsNotEditableInGrid = new List<string> { "InventoryID".ToLower() };

            foreach (DataColumn dc in productDataTable.Columns)
            {
                column = new DataObject.ViewColumnDO();
                column.TableName = TableNamesEnum.Products;
                column.ColumnName = dc.ColumnName;
                column.DisplayIndex = index++;
                listColumns.Add(column);

                string columName = dc.ColumnName.ToLower();

                if (listOfProductColumnsToHideByDefault.Contains(columName.ToLower()))
                    column.IsHidden = true;
                else if (listOfProductColumnsNotEditableInGrid.Contains(columName.ToLower()))
                    column.IsEditableInGrid = false;
            }
            listOfProductColumnsNotEditableInGrid.Clear();

            // Add a few mores columns that are not there in Product
            column = new DataObject.ViewColumnDO();
            column.TableName = TableNamesEnum.Products;
            column.ColumnName = "Height";
            column.DisplayIndex = index++;
            listColumns.Add(column);
            column = new DataObject.ViewColumnDO();
            column.TableName = TableNamesEnum.Products;
            column.ColumnName = "Width";
            column.DisplayIndex = index++;
            listColumns.Add(column);
            column = new DataObject.ViewColumnDO();
            column.TableName = TableNamesEnum.Products;
            column.ColumnName = "Length";
            column.DisplayIndex = index++;
            listColumns.Add(column);

            // Add second table DataTable-based columns
            column = new DataObject.ViewColumnDO();
            column.TableName = TableNamesEnum.Pictures;
            column.ColumnName = "Thumbnail";
            column.DisplayIndex = index++;
            column.IsEditableInGrid = false;
            listColumns.Add(column);
            column = new DataObject.ViewColumnDO();
            column.TableName = TableNamesEnum.Pictures;
            column.ColumnName = "Thumbnail_From_LocalPath";
            column.DisplayIndex = index++;
            column.IsEditableInGrid = false;
            listColumns.Add(column);
            column = new DataObject.ViewColumnDO();
            column.TableName = TableNamesEnum.ListingTemplates;
            column.ColumnName = "Folder IDs";
            column.DisplayIndex = index++;
            column.IsEditableInGrid = false;
            listColumns.Add(column);
            column = new DataObject.ViewColumnDO();
            column.TableName = TableNamesEnum.ListingTemplates;
            column.ColumnName = "Folder Names";
            column.DisplayIndex = index++;
            column.IsEditableInGrid = false;
            listColumns.Add(column);

            // Add BTPhotoDataColumns
            for (int i = 0; i < 24; i++)
            {
                column = new DataObject.ViewColumnDO();
                column.TableName = TableNamesEnum.Pictures;
                column.ColumnName = "PictureLoc" + (i + 1).ToString();
                column.DisplayIndex = index++;
                listColumns.Add(column);
            }

            // Add all columns from ListingTemplateIntegrationContext

            noRowFilter = "ListingTemplateID = -1";
            // Reads the schema of ListingTemplatesWithAutoListRule, filtering on ListingTemplateID
            // = -1 in the same way as the template table.
            DataTable integrationDataTable = GetEmptyDataTable(TableNamesEnum.ListingTemplatesWithAutoListRule, noRowFilter);
            GetTablePrefix(TableNamesEnum.ListingTemplatesWithAutoListRule); // Required so that the TrueName and Name for the custom columns are read from the Database

            // List of columns that will be hidden by default
            List<string> listOfIntegrationColumnsToHideByDefault = new List<string> { "ListingTemplateID".ToLower(), "DateCreated".ToLower() };

            // List of columns that will not be editable
            List<string> listOfIntegrationColumnsNotEditableInGrid = new List<string> { "LastSuccessfulListingIDCreated".ToLower(), "LastSuccessfulListingIDCreatedOn".ToLower(),
            "LastDateOfExecution".ToLower(), "LastSubmissionError".ToLower() };

            foreach (DataColumn dc in integrationDataTable.Columns)
            {
                column = new DataObject.ViewColumnDO();
                column.TableName = TableNamesEnum.ListingTemplatesWithAutoListRule;
                column.ColumnName = dc.ColumnName;
                column.DisplayIndex = index++;
                listColumns.Add(column);

                string columName = dc.ColumnName.ToLower();

                // Hides the key and creation date; the run-result columns stay visible but are not
                // editable.
                if (listOfIntegrationColumnsToHideByDefault.Contains(columName.ToLower()))
                    column.IsHidden = true;
                else if (listOfIntegrationColumnsNotEditableInGrid.Contains(columName.ToLower()))
                    column.IsEditableInGrid = false;
            }
            listOfIntegrationColumnsNotEditableInGrid.Clear();

            // Add all columns from WorkflowRule

            noRowFilter = "RuleID = -1";
            // Rule columns come from the AutoListRule schema. Their ID and timestamps are hidden,
            // and their scheduling fields are shown as read-only.
            DataTable ruleDataTable = GetEmptyDataTable(TableNamesEnum.AutoListRule, noRowFilter);
            GetTablePrefix(TableNamesEnum.AutoListRule); // Required so that the TrueName and Name for the custom columns are read from the Database

            // List of columns that will be hidden by default
            List<string> listOfRuleColumnsToHideByDefault = new List<string> { "RuleID".ToLower(), "DateCreated".ToLower(), "DateLastUpdated".ToLower() };

            // List of columns that will not be editable
            List<string> listOfRuleColumnsNotEditableInGrid = new List<string> { "RuleName".ToLower(), "StartTime".ToLower(), "EndTime".ToLower(),
            "ExecutionIntervalInDays".ToLower(), "IsDisabled".ToLower(), "NextExecutionTime".ToLower() };

            foreach (DataColumn dc in ruleDataTable.Columns)
            {
                column = new DataObject.ViewColumnDO();
                column.TableName = TableNamesEnum.AutoListRule;
                column.ColumnName = dc.ColumnName;
                column.DisplayIndex = index++;
                listColumns.Add(column);

                string columName = dc.ColumnName.ToLower();

                if (listOfRuleColumnsToHideByDefault.Contains(columName.ToLower()))
                    column.IsHidden = true;
                else if (listOfRuleColumnsNotEditableInGrid.Contains(columName.ToLower()))
                    column.IsEditableInGrid = false;
            }
            listOfRuleColumnsNotEditableInGrid.Clear();

            // Add all custom fields of type listing template
            foreach (DataRow dr in GetAllCustomFieldsOfType(CustomFieldTypeEnum.ListingTemplateCF).Rows)
            {
                column = new DataObject.ViewColumnDO();
                column.TableName = TableNamesEnum.CustomFields;
                column.ColumnName = dr["CFName"] as string;
                column.DisplayIndex = index++;
                column.IsCustomField = true;
                listColumns.Add(column);
            }

            // The list is newly built on each call, so callers can change the entries without
            // affecting later calls.
            return listColumns;
        }

        #endregion

        #endregion

        #endregion
    }
}
