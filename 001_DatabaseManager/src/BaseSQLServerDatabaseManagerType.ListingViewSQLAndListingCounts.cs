/*
 * Builds SQL Server query text for listing views and for listing counts, working only by string
 * assembly. GetListingsViewSQL fetches a view's columns as one comma-separated string. It rewrites
 * selected qualified columns in place into subqueries and expressions that return readable names,
 * unit-aware sizes, picture paths or blank placeholders, then prepends SELECT and appends a FROM
 * clause built elsewhere. Two private helpers do the same splicing for site-visibility flags and
 * profile names. The second region returns COUNT prefixes and WHERE fragments; most filters reuse
 * GetCountOfActiveListingsWhereClause and add conditions to it.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;

using Common;
using eBayAccess = eBayAPIManager.ebaySvc;


namespace DatabaseManager
{
    public abstract partial class BaseSQLServerDatabaseManagerType : IDatabaseManager
    {
        #region GetListingsViewSQL
        /// <summary>
        /// returns the standard query used to get a list of all visible to end user products.
        /// This method should be used to create a query to retrieve key values/titles of all visible to end user products from the database
        /// </summary>
        public String GetListingsViewSQL(String viewName, bool generateColumnListOnlyForPrimaryTable = false, bool includeItemSpecificsTable = false)
        {
            // The result is built by rewriting this one string step by step. Each block below
            // finds a qualified column, cuts the string around its first occurrence and splices in
            // an SQL expression aliased back to the column's name. Grid columns keep their names
            // but show lookup values. The blocks run in order, and each one works on the output of
            // the blocks before it.
            String listOfColumnsToDisplay = GetViewColumnsAsCSV(DataObject.ViewTypeEnum.Listing, viewName, generateColumnListOnlyForPrimaryTable);

            #region InternationalSiteVisibilityNA
            // Each field string below is a table prefix, a dot and a column name. It must match
            // the column list text exactly, because Contains and IndexOf do a case-sensitive
            // ordinal search.
            String listingTableName = GetTablePrefix(TableNamesEnum.Listing);
            String pictureTableName = GetTablePrefix(TableNamesEnum.Pictures);
            String productTableName = GetTablePrefix(TableNamesEnum.Products);
            String listingTemplateTableName = GetTablePrefix(TableNamesEnum.ListingTemplates);

            // Both thumbnail field strings begin with the same text, which is why
            // Thumbnail_From_LocalPath is rewritten before Thumbnail further down.
            String thumbnailField = pictureTableName + ".Thumbnail";
            String thumbnailFromLocalPathField = pictureTableName + ".Thumbnail_From_LocalPath";

            String field_InternationalSiteVisibilityNA = listingTableName + ".InternationalSiteVisibilityNA";
            String field_InternationalSiteVisibilityUK = listingTableName + ".InternationalSiteVisibilityUK";
            String field_InternationalSiteVisibilityAU = listingTableName + ".InternationalSiteVisibilityAU";
            // These two column names contain a space and are matched exactly as written, without
            // brackets.
            String field_ListingFolderIDs = listingTableName + ".Folder IDs";
            String field_ListingFolderNames = listingTableName + ".Folder Names";
            String field_OnSiteListingDesignerThemeID = listingTableName + ".ListingDesigner_ThemeID";
            String field_Height = productTableName + ".Height";
            String field_Length = productTableName + ".Length";
            String field_Width = productTableName + ".Width";
            String field_Weight_Major = productTableName + ".WeightMajor";
            String field_Weight_Minor = productTableName + ".WeightMinor";

            // check for column of interest
            if (listOfColumnsToDisplay.Contains(field_InternationalSiteVisibilityNA))
            {
                // Each visibility flag gets its own call, and the helper replaces only the first
                // occurrence of that flag's qualified name with a computed bit.
                listOfColumnsToDisplay = SetSQLForIntlSiteVisibility(TableNamesEnum.Listing, listOfColumnsToDisplay, "InternationalSiteVisibilityNA");
            }
            if (listOfColumnsToDisplay.Contains(field_InternationalSiteVisibilityUK))
            {
                listOfColumnsToDisplay = SetSQLForIntlSiteVisibility(TableNamesEnum.Listing, listOfColumnsToDisplay, "InternationalSiteVisibilityUK");
            }
            if (listOfColumnsToDisplay.Contains(field_InternationalSiteVisibilityAU))
            {
                listOfColumnsToDisplay = SetSQLForIntlSiteVisibility(TableNamesEnum.Listing, listOfColumnsToDisplay, "InternationalSiteVisibilityAU");
            }
            if (listOfColumnsToDisplay.Contains(field_ListingFolderIDs))
            {
                // This is the splice pattern used throughout. With a listing prefix of l and the
                // list "l.Title,l.Folder IDs,l.Site", the index is 8 and the left part is
                // "l.Title,". The right part begins after the 12 characters of "l.Folder IDs", so
                // it is ",l.Site". The result is "l.Title,(SELECT '') AS [Folder IDs],l.Site".
                int indexOfField_ListingFolderIDs = listOfColumnsToDisplay.IndexOf(field_ListingFolderIDs);
                String listOfColumnsToDisplay1 = listOfColumnsToDisplay.Substring(0, indexOfField_ListingFolderIDs);
                String listOfColumnsToDisplay2 = listOfColumnsToDisplay.Substring(indexOfField_ListingFolderIDs + field_ListingFolderIDs.Length);
                // Folder IDs and Folder Names are returned as empty strings under their original
                // aliases, so the column exists in the result but carries no data from this query.
                String ListingFolderIDsExpression = "(SELECT '') AS [Folder IDs]";
                listOfColumnsToDisplay = listOfColumnsToDisplay1 + ListingFolderIDsExpression + listOfColumnsToDisplay2;
            }
            if (listOfColumnsToDisplay.Contains(field_ListingFolderNames))
            {
                int indexOfField_ListingFolderNames = listOfColumnsToDisplay.IndexOf(field_ListingFolderNames);
                String listOfColumnsToDisplay1 = listOfColumnsToDisplay.Substring(0, indexOfField_ListingFolderNames);
                String listOfColumnsToDisplay2 = listOfColumnsToDisplay.Substring(indexOfField_ListingFolderNames + field_ListingFolderNames.Length);
                String ListingFolderNamesExpression = "(SELECT '') AS [Folder Names]";
                listOfColumnsToDisplay = listOfColumnsToDisplay1 + ListingFolderNamesExpression + listOfColumnsToDisplay2;
            }
            if (listOfColumnsToDisplay.Contains(field_OnSiteListingDesignerThemeID))
            {
                int indexOfField_OnSiteListingDesignerThemeID = listOfColumnsToDisplay.IndexOf(field_OnSiteListingDesignerThemeID);
                String listOfColumnsToDisplay1 = listOfColumnsToDisplay.Substring(0, indexOfField_OnSiteListingDesignerThemeID);
                String listOfColumnsToDisplay2 = listOfColumnsToDisplay.Substring(indexOfField_OnSiteListingDesignerThemeID + field_OnSiteListingDesignerThemeID.Length);
                // The theme ID is shown as the template name matched on the listing's Site and
                // theme ID. Like every hardcoded subquery here, it refers to the alias l directly
                // rather than to listingTableName, so the FROM clause must define that alias. If
                // no row matches, the column is NULL.
                String listingDesignerThemeIDExpression = "(SELECT Name FROM eBayDescTemplates WHERE SiteID = l.Site AND ID = l.ListingDesigner_ThemeID)  AS [ListingDesigner_ThemeID]";
                listOfColumnsToDisplay = listOfColumnsToDisplay1 + listingDesignerThemeIDExpression + listOfColumnsToDisplay2;
            }
            String _PrimaryCategoryIDField = listingTableName + ".PrimaryCategoryID";
            if (listOfColumnsToDisplay.Contains(_PrimaryCategoryIDField))
            {
                int indexOf_PrimaryCategoryIDField = listOfColumnsToDisplay.IndexOf(_PrimaryCategoryIDField);
                String listOfColumnsToDisplay1 = listOfColumnsToDisplay.Substring(0, indexOf_PrimaryCategoryIDField);
                String listOfColumnsToDisplay2 = listOfColumnsToDisplay.Substring(indexOf_PrimaryCategoryIDField + _PrimaryCategoryIDField.Length);
                // The category name is matched on both CategoryID and the listing's Site. As a
                // scalar subquery it must return at most one row, or SQL Server raises an error
                // when the query runs.
                String _PrimaryCategoryIDExpression = "(SELECT CategoryName FROM eBayCategories WHERE CategoryID = l.PrimaryCategoryID AND SiteID = l.Site) AS [PrimaryCategoryID]";
                listOfColumnsToDisplay = listOfColumnsToDisplay1 + _PrimaryCategoryIDExpression + listOfColumnsToDisplay2;
            }

            String _Storefront_StoreCategoryIDField = listingTableName + ".Storefront_StoreCategoryID";
            if (listOfColumnsToDisplay.Contains(_Storefront_StoreCategoryIDField))
            {
                int indexOf_Storefront_StoreCategoryIDField = listOfColumnsToDisplay.IndexOf(_Storefront_StoreCategoryIDField);
                String listOfColumnsToDisplay1 = listOfColumnsToDisplay.Substring(0, indexOf_Storefront_StoreCategoryIDField);
                String listOfColumnsToDisplay2 = listOfColumnsToDisplay.Substring(indexOf_Storefront_StoreCategoryIDField + _Storefront_StoreCategoryIDField.Length);
                // Store category names are matched on the listing's eBayUserID as well as the
                // category ID. Storefront_StoreCategory2ID is handled separately below, because
                // this field string is not a prefix of it: the two differ at "Category" versus
                // "Category2".
                String _Storefront_StoreCategoryIDExpression = "(SELECT Name FROM StoreCategories WHERE eBayUserID = l.eBayUserID AND CategoryID = l.Storefront_StoreCategoryID) AS [Storefront_StoreCategoryID]";
                listOfColumnsToDisplay = listOfColumnsToDisplay1 + _Storefront_StoreCategoryIDExpression + listOfColumnsToDisplay2;
            }

            String _Storefront_StoreCategory2IDField = listingTableName + ".Storefront_StoreCategory2ID";
            if (listOfColumnsToDisplay.Contains(_Storefront_StoreCategory2IDField))
            {
                int indexOf_Storefront_StoreCategory2IDField = listOfColumnsToDisplay.IndexOf(_Storefront_StoreCategory2IDField);
                String listOfColumnsToDisplay1 = listOfColumnsToDisplay.Substring(0, indexOf_Storefront_StoreCategory2IDField);
                String listOfColumnsToDisplay2 = listOfColumnsToDisplay.Substring(indexOf_Storefront_StoreCategory2IDField + _Storefront_StoreCategory2IDField.Length);
                String _Storefront_StoreCategory2IDExpression = "(SELECT Name FROM StoreCategories WHERE eBayUserID = l.eBayUserID AND CategoryID = l.Storefront_StoreCategory2ID) AS [Storefront_StoreCategory2ID]";
                listOfColumnsToDisplay = listOfColumnsToDisplay1 + _Storefront_StoreCategory2IDExpression + listOfColumnsToDisplay2;
            }

            String _WLPaymentProfileIDField = listingTableName + ".WLPaymentProfileID";
            if (listOfColumnsToDisplay.Contains(_WLPaymentProfileIDField))
            {
                int indexOf_WLPaymentProfileIDField = listOfColumnsToDisplay.IndexOf(_WLPaymentProfileIDField);
                String listOfColumnsToDisplay1 = listOfColumnsToDisplay.Substring(0, indexOf_WLPaymentProfileIDField);
                String listOfColumnsToDisplay2 = listOfColumnsToDisplay.Substring(indexOf_WLPaymentProfileIDField + _WLPaymentProfileIDField.Length);
                // Payment, shipping and return profile names below come from GivenName, matched
                // only on WLProfileID with no user or site condition.
                String _WLPaymentProfileIDExpression = "(SELECT GivenName FROM eBayPaymentProfiles WHERE WLProfileID = l.WLPaymentProfileID) AS [WLPaymentProfileID]";
                listOfColumnsToDisplay = listOfColumnsToDisplay1 + _WLPaymentProfileIDExpression + listOfColumnsToDisplay2;
            }

            String _WLShippingProfileIDField = listingTableName + ".WLShippingProfileID";
            if (listOfColumnsToDisplay.Contains(_WLShippingProfileIDField))
            {
                int indexOf_WLShippingProfileIDField = listOfColumnsToDisplay.IndexOf(_WLShippingProfileIDField);
                String listOfColumnsToDisplay1 = listOfColumnsToDisplay.Substring(0, indexOf_WLShippingProfileIDField);
                String listOfColumnsToDisplay2 = listOfColumnsToDisplay.Substring(indexOf_WLShippingProfileIDField + _WLShippingProfileIDField.Length);
                String _WLShippingProfileIDExpression = "(SELECT GivenName FROM eBayShippingProfiles WHERE WLProfileID = l.WLShippingProfileID) AS [WLShippingProfileID]";
                listOfColumnsToDisplay = listOfColumnsToDisplay1 + _WLShippingProfileIDExpression + listOfColumnsToDisplay2;
            }

            String _WLReturnProfileIDField = listingTableName + ".WLReturnProfileID";
            if (listOfColumnsToDisplay.Contains(_WLReturnProfileIDField))
            {
                int indexOf_WLReturnProfileIDField = listOfColumnsToDisplay.IndexOf(_WLReturnProfileIDField);
                String listOfColumnsToDisplay1 = listOfColumnsToDisplay.Substring(0, indexOf_WLReturnProfileIDField);
                String listOfColumnsToDisplay2 = listOfColumnsToDisplay.Substring(indexOf_WLReturnProfileIDField + _WLReturnProfileIDField.Length);
                String _WLReturnProfileIDExpression = "(SELECT GivenName FROM eBayReturnPolicyProfiles WHERE WLProfileID = l.WLReturnProfileID) AS [WLReturnProfileID]";
                listOfColumnsToDisplay = listOfColumnsToDisplay1 + _WLReturnProfileIDExpression + listOfColumnsToDisplay2;
            }

            String _ConsignorIDField = listingTableName + ".ConsignorID";
            if (listOfColumnsToDisplay.Contains(_ConsignorIDField))
            {
                int indexOf_ConsignorIDField = listOfColumnsToDisplay.IndexOf(_ConsignorIDField);
                String listOfColumnsToDisplay1 = listOfColumnsToDisplay.Substring(0, indexOf_ConsignorIDField);
                String listOfColumnsToDisplay2 = listOfColumnsToDisplay.Substring(indexOf_ConsignorIDField + _ConsignorIDField.Length);
                // The consignor ID becomes the consignor's name under the same [ConsignorID]
                // alias.
                String _ConsignorIDExpression = "(SELECT ConsignorName FROM Consignors WHERE ConsignorID = l.ConsignorID) AS [ConsignorID]";
                listOfColumnsToDisplay = listOfColumnsToDisplay1 + _ConsignorIDExpression + listOfColumnsToDisplay2;
            }

            String _ConsignorPolicyIDIDField = listingTableName + ".ConsignorPolicyID";
            if (listOfColumnsToDisplay.Contains(_ConsignorPolicyIDIDField))
            {
                int indexOf_ConsignorPolicyIDField = listOfColumnsToDisplay.IndexOf(_ConsignorPolicyIDIDField);
                String listOfColumnsToDisplay1 = listOfColumnsToDisplay.Substring(0, indexOf_ConsignorPolicyIDField);
                String listOfColumnsToDisplay2 = listOfColumnsToDisplay.Substring(indexOf_ConsignorPolicyIDField + _ConsignorPolicyIDIDField.Length);
                // The consignor policy ID becomes its PolicyName, matched on ConsignorPolicyID.
                String _ConsignorPolicyIDExpression = "(SELECT PolicyName FROM ConsignorPolicies WHERE ConsignorPolicyID = l.ConsignorPolicyID) AS [ConsignorPolicyID]";
                listOfColumnsToDisplay = listOfColumnsToDisplay1 + _ConsignorPolicyIDExpression + listOfColumnsToDisplay2;
            }

            String _StorageLocationIDField = listingTableName + ".StorageLocationID";
            if (listOfColumnsToDisplay.Contains(_StorageLocationIDField))
            {
                int indexOf_StorageLocationIDField = listOfColumnsToDisplay.IndexOf(_StorageLocationIDField);
                String listOfColumnsToDisplay1 = listOfColumnsToDisplay.Substring(0, indexOf_StorageLocationIDField);
                String listOfColumnsToDisplay2 = listOfColumnsToDisplay.Substring(indexOf_StorageLocationIDField + _StorageLocationIDField.Length);
                // The storage location ID becomes its LocationName.
                String _StorageLocationIDExpression = "(SELECT LocationName FROM StorageLocations WHERE LocationID = l.StorageLocationID) AS [StorageLocationID]";
                listOfColumnsToDisplay = listOfColumnsToDisplay1 + _StorageLocationIDExpression + listOfColumnsToDisplay2;
            }

            String _CSIdField = listingTableName + ".CSId";
            if (listOfColumnsToDisplay.Contains(_CSIdField))
            {
                int indexOf_CSIdField = listOfColumnsToDisplay.IndexOf(_CSIdField);
                String listOfColumnsToDisplay1 = listOfColumnsToDisplay.Substring(0, indexOf_CSIdField);
                String listOfColumnsToDisplay2 = listOfColumnsToDisplay.Substring(indexOf_CSIdField + _CSIdField.Length);
                // The compatibility set ID becomes the set's Name, matched on CSId.
                String _CSIdExpression = "(SELECT Name FROM CompatibilitySets WHERE CSId = l.CSId) AS [CSId]";
                listOfColumnsToDisplay = listOfColumnsToDisplay1 + _CSIdExpression + listOfColumnsToDisplay2;
            }

            // This column is qualified with the ListingTemplates prefix, but the replacement
            // refers to the alias lr, so the FROM clause must expose ListingTemplates under that
            // alias.
            String _ListingAutomationRuleIDField = listingTemplateTableName + ".RuleID";
            if (listOfColumnsToDisplay.Contains(_ListingAutomationRuleIDField))
            {
                int indexOf_ListingAutomationRuleIDField = listOfColumnsToDisplay.IndexOf(_ListingAutomationRuleIDField);
                String listOfColumnsToDisplay1 = listOfColumnsToDisplay.Substring(0, indexOf_ListingAutomationRuleIDField);
                String listOfColumnsToDisplay2 = listOfColumnsToDisplay.Substring(indexOf_ListingAutomationRuleIDField + _ListingAutomationRuleIDField.Length);
                String _ListingAutomationRuleIDExpression = "(SELECT RuleName FROM ListingAutomationRules WHERE RuleID = lr.RuleID) AS [RuleID]";
                listOfColumnsToDisplay = listOfColumnsToDisplay1 + _ListingAutomationRuleIDExpression + listOfColumnsToDisplay2;
            }

            String _AdTemplateIDField = productTableName + ".AdTemplateID";
            if (listOfColumnsToDisplay.Contains(_AdTemplateIDField))
            {
                int indexOf_AdTemplateIDField = listOfColumnsToDisplay.IndexOf(_AdTemplateIDField);
                String listOfColumnsToDisplay1 = listOfColumnsToDisplay.Substring(0, indexOf_AdTemplateIDField);
                String listOfColumnsToDisplay2 = listOfColumnsToDisplay.Substring(indexOf_AdTemplateIDField + _AdTemplateIDField.Length);
                // The product's ad template ID becomes the template Title through alias p.
                String _AdTemplateIDExpression = "(SELECT Title FROM ADTemplates WHERE TemplateID = p.ADTemplateID) AS [AdTemplateID]";
                listOfColumnsToDisplay = listOfColumnsToDisplay1 + _AdTemplateIDExpression + listOfColumnsToDisplay2;
            }
            if (listOfColumnsToDisplay.Contains(field_Height))
            {
                int indexOf_Height = listOfColumnsToDisplay.IndexOf(field_Height);
                String listOfColumnsToDisplay1 = listOfColumnsToDisplay.Substring(0, indexOf_Height);
                String listOfColumnsToDisplay2 = listOfColumnsToDisplay.Substring(indexOf_Height + field_Height.Length);
                // Each size or weight column becomes a subquery that picks the English or metric
                // column from the product's MeasurementSystem. A product with 'English' returns
                // PackageHeight. Any other value, including NULL (where the comparison is not
                // true), returns MetricPackageHeight.
                String Height_Expression = "(SELECT (CASE WHEN MeasurementSystem = 'English' THEN PackageHeight ELSE MetricPackageHeight END) FROM Products WHERE ProductID = p.ProductID) AS [Height]";
                listOfColumnsToDisplay = listOfColumnsToDisplay1 + Height_Expression + listOfColumnsToDisplay2;
            }
            if (listOfColumnsToDisplay.Contains(field_Length))
            {
                int indexOf_Length = listOfColumnsToDisplay.IndexOf(field_Length);
                String listOfColumnsToDisplay1 = listOfColumnsToDisplay.Substring(0, indexOf_Length);
                String listOfColumnsToDisplay2 = listOfColumnsToDisplay.Substring(indexOf_Length + field_Length.Length);
                String Length_Expression = "(SELECT (CASE WHEN MeasurementSystem = 'English' THEN PackageLength ELSE MetricPackageLength END) FROM Products WHERE ProductID = p.ProductID) AS [Length]";
                listOfColumnsToDisplay = listOfColumnsToDisplay1 + Length_Expression + listOfColumnsToDisplay2;
            }
            if (listOfColumnsToDisplay.Contains(field_Width))
            {
                int indexOf_Width = listOfColumnsToDisplay.IndexOf(field_Width);
                String listOfColumnsToDisplay1 = listOfColumnsToDisplay.Substring(0, indexOf_Width);
                String listOfColumnsToDisplay2 = listOfColumnsToDisplay.Substring(indexOf_Width + field_Width.Length);
                String field_Width_Expression = "(SELECT (CASE WHEN MeasurementSystem = 'English' THEN PackageWidth ELSE MetricPackageWidth END) FROM Products WHERE ProductID = p.ProductID) AS [Width]";
                listOfColumnsToDisplay = listOfColumnsToDisplay1 + field_Width_Expression + listOfColumnsToDisplay2;
            }
            if (listOfColumnsToDisplay.Contains(field_Weight_Major))
            {
                int indexOf_Weight_Major = listOfColumnsToDisplay.IndexOf(field_Weight_Major);
                String listOfColumnsToDisplay1 = listOfColumnsToDisplay.Substring(0, indexOf_Weight_Major);
                String listOfColumnsToDisplay2 = listOfColumnsToDisplay.Substring(indexOf_Weight_Major + field_Weight_Major.Length);
                String field_Weight_Major_Expression = "(SELECT (CASE WHEN MeasurementSystem = 'English' THEN WeightMajor ELSE MetricWeightMajor END) FROM Products WHERE ProductID = p.ProductID) AS [WeightMajor]";
                listOfColumnsToDisplay = listOfColumnsToDisplay1 + field_Weight_Major_Expression + listOfColumnsToDisplay2;
            }
            if (listOfColumnsToDisplay.Contains(field_Weight_Minor))
            {
                int indexOf_Weight_Minor = listOfColumnsToDisplay.IndexOf(field_Weight_Minor);
                String listOfColumnsToDisplay1 = listOfColumnsToDisplay.Substring(0, indexOf_Weight_Minor);
                String listOfColumnsToDisplay2 = listOfColumnsToDisplay.Substring(indexOf_Weight_Minor + field_Weight_Minor.Length);
                String field_Weight_Minor_Expression = "(SELECT (CASE WHEN MeasurementSystem = 'English' THEN WeightMinor ELSE MetricWeightMinor END) FROM Products WHERE ProductID = p.ProductID) AS [WeightMinor]";
                listOfColumnsToDisplay = listOfColumnsToDisplay1 + field_Weight_Minor_Expression + listOfColumnsToDisplay2;
            }
            // This block must run before the Thumbnail block. Contains(thumbnailField) also
            // matches inside this longer name, so in the other order the Thumbnail block would cut
            // into it and leave "_From_LocalPath" dangling after the inserted expression.
            if (listOfColumnsToDisplay.Contains(thumbnailFromLocalPathField))
            {
                int indexOfThumbnailFromLocalPathField = listOfColumnsToDisplay.IndexOf(thumbnailFromLocalPathField);
                String listOfColumnsToDisplay1 = listOfColumnsToDisplay.Substring(0, indexOfThumbnailFromLocalPathField);
                String listOfColumnsToDisplay2 = listOfColumnsToDisplay.Substring(indexOfThumbnailFromLocalPathField + thumbnailFromLocalPathField.Length);
                // The replacement is not a subquery: it is the picture table's LocalPath column
                // aliased as Thumbnail_From_LocalPath.
                String _w_ThumbnailFromLocalPathExpression = pictureTableName + ".LocalPath AS Thumbnail_From_LocalPath";
                listOfColumnsToDisplay = listOfColumnsToDisplay1 + _w_ThumbnailFromLocalPathExpression + listOfColumnsToDisplay2;
            }
            if (listOfColumnsToDisplay.Contains(thumbnailField))
            {
                int indexOfThumbnailField = listOfColumnsToDisplay.IndexOf(thumbnailField);
                String listOfColumnsToDisplay1 = listOfColumnsToDisplay.Substring(0, indexOfThumbnailField);
                String listOfColumnsToDisplay2 = listOfColumnsToDisplay.Substring(indexOfThumbnailField + thumbnailField.Length);
                // The thumbnail uses eBayUploadedPath when it is not NULL and otherwise falls back
                // to UploadedPath.
                String _w_ThumbnailExpression = "ISNULL(" + pictureTableName + ".eBayUploadedPath," + pictureTableName + ".UploadedPath) AS Thumbnail";
                listOfColumnsToDisplay = listOfColumnsToDisplay1 + _w_ThumbnailExpression + listOfColumnsToDisplay2;
            }
            // Slots 24 down to 1 are checked, so a longer slot name is replaced before a shorter
            // one that it starts with, and each present slot is replaced by its own subquery.
            for (int iCount = 24; iCount >= 1; iCount--)
            {
                String pictureLoc = pictureTableName + ".PictureLoc" + iCount;
                if (listOfColumnsToDisplay.Contains(pictureLoc))
                {
                    int indexOf_PictureLoc = listOfColumnsToDisplay.IndexOf(pictureLoc);
                    String listOfColumnsToDisplay1 = listOfColumnsToDisplay.Substring(0, indexOf_PictureLoc);
                    String listOfColumnsToDisplay2 = listOfColumnsToDisplay.Substring(indexOf_PictureLoc + pictureLoc.Length);
                    // Slot N becomes the LocalPath of the picture whose ProductPictures row has
                    // Sno N for the listing's product, so PictureLoc3 shows the picture at Sno 3.
                    // The inner subquery must return a single PictureID. Unlike the blocks above,
                    // it uses listingTableName instead of a fixed alias.
                    String _PictureLocExpression = "(SELECT LocalPath"
                       + " FROM Pictures"
                       + " WHERE PictureID = (SELECT PictureID"
                       + " FROM ProductPictures"
                       + " WHERE ProductID = " + listingTableName + ".ProductID AND Sno = " + iCount + ")) AS PictureLoc" + iCount;
                    listOfColumnsToDisplay = listOfColumnsToDisplay1 + _PictureLocExpression + listOfColumnsToDisplay2;
                }
            }

            // Custom fields and formulas are wrapped in start and end markers in the column list.
            // Each marked entry is replaced by a blank placeholder column named after the field.
            int startOfCustomFieldOrFormula = 0;
            while (true)
            {

                // The search starts at the index held from the previous pass, so text already
                // rewritten is not scanned again.
                startOfCustomFieldOrFormula = listOfColumnsToDisplay.IndexOf(Common.SharedNonUIConstantsType.CUSTOM_FIELD_START_MARKER, startOfCustomFieldOrFormula);

                // if no more custom fields, then no need for processing
                if (startOfCustomFieldOrFormula < 0)
                    break;

                // The end marker is searched from the start marker onward. If it is missing, the
                // loop stops and leaves the rest of the list unchanged.
                int endOfCustomField = listOfColumnsToDisplay.IndexOf(Common.SharedNonUIConstantsType.CUSTOM_FIELD_END_MARKER, startOfCustomFieldOrFormula);
                if (endOfCustomField < 0)
                    break;  // shouldn't ever happen if database is proper, but no harm checking in case some issues were there

                String listOfColumnsToDisplay1 = listOfColumnsToDisplay.Substring(0, startOfCustomFieldOrFormula);
                String listOfColumnsToDisplay2 = listOfColumnsToDisplay.Substring(endOfCustomField + Common.SharedNonUIConstantsType.CUSTOM_FIELD_END_MARKER.Length);
                // The name is read from one character past the start marker's index up to the end
                // marker. The text up to its first dot, such as a table name, is dropped before
                // GetDBColumnNameForCustomFieldName maps the rest to a column name. With no dot,
                // IndexOf gives -1 and the whole name is kept.
                String customFieldOrFormulaName = listOfColumnsToDisplay.Substring(startOfCustomFieldOrFormula + 1, endOfCustomField - startOfCustomFieldOrFormula - 1);
                int indexOfTableName = customFieldOrFormulaName.IndexOf(".");   // remove Listing, Products etc
                String customFieldOrFormulaDisplayName = BLManagerXXX.GetDBColumnNameForCustomFieldName(customFieldOrFormulaName.Substring(indexOfTableName + 1));
                // The placeholder returns an empty string under the display name, quoted with
                // single quotes as the column alias.
                String formulaExpression = "(SELECT '') AS '" + customFieldOrFormulaDisplayName + "'";
                listOfColumnsToDisplay = listOfColumnsToDisplay1 + formulaExpression + listOfColumnsToDisplay2;
                // The next search resumes just past the inserted expression. Without this, the
                // search would start inside or before text already rewritten.
                startOfCustomFieldOrFormula = (listOfColumnsToDisplay1 + formulaExpression).Length;     // start from the point where custom field was last seen
            }

            Dictionary<String, TableNamesEnum> profileTablesOfInterest = new Dictionary<String, TableNamesEnum>();

            if (!listOfColumnsToDisplay.Contains("*"))      // can't use the Result as datatype for a parameterized query if it has columns with the same names
            {
                // For each key found in the list, InsertProfileNameField keeps the column and adds
                // a named lookup column right after it.
                foreach (String column in profileTablesOfInterest.Keys)
                {
                    if (listOfColumnsToDisplay.Contains(column))
                    {
                        listOfColumnsToDisplay = InsertProfileNameField(profileTablesOfInterest[column], column, listOfColumnsToDisplay);
                    }
                }

                // Outside a "*" list, CFNamesAndValues is appended with no check, while
                // WLSchedulingError is appended only when it is not already listed.
                listOfColumnsToDisplay = listOfColumnsToDisplay + "," + listingTableName + ".CFNamesAndValues";
                if (!listOfColumnsToDisplay.Contains(listingTableName + ".WLSchedulingError"))
                    listOfColumnsToDisplay = listOfColumnsToDisplay + ", " + listingTableName + ".WLSchedulingError";
            }
            #endregion

            // The FROM clause comes from a separate builder that receives
            // includeItemSpecificsTable, so the aliases used by the subqueries above depend on
            // that clause.
            return "SELECT " + listOfColumnsToDisplay + " " + GetListingsViewSQLFromClause(includeItemSpecificsTable);
        }

        /// <summary>
        /// Replaces the first occurrence of prefix.intlFieldName with a bit that is 1 when the
        /// CrossBorderTrade text contains the site's alias and 0 otherwise. Callers check Contains
        /// first, because an IndexOf result of -1 would make Substring throw.
        /// </summary>
        private static String SetSQLForIntlSiteVisibility(Common.TableNamesEnum forTable, String listOfColumnsToDisplay, String intlFieldName)
        {
            String tablePrefix = GetTablePrefix(forTable);
            int indexOfField_InternationalSiteVisibility = listOfColumnsToDisplay.IndexOf(tablePrefix + "." + intlFieldName);
            String listOfColumnsToDisplay1 = listOfColumnsToDisplay.Substring(0, indexOfField_InternationalSiteVisibility);
            // The cut skips the prefix, the dot and the name. For prefix l and
            // InternationalSiteVisibilityUK (29 characters), 1 + 1 + 29 = 31 characters are
            // removed, which is exactly "l.InternationalSiteVisibilityUK".
            String listOfColumnsToDisplay2 = listOfColumnsToDisplay.Substring(indexOfField_InternationalSiteVisibility + intlFieldName.Length + tablePrefix.Length + 1);

            String aliasForSite = String.Empty;
            // Each of the three recognised flag names maps to the text searched for in
            // CrossBorderTrade. Any other name leaves the alias empty.
            if (intlFieldName.Equals("InternationalSiteVisibilityNA"))
            {
                aliasForSite = "North America";
            }
            else if (intlFieldName.Equals("InternationalSiteVisibilityUK"))
            {
                aliasForSite = "GB";
            }
            else if (intlFieldName.Equals("InternationalSiteVisibilityAU"))
            {
                aliasForSite = "Australia";
            }

            // CrossBorderTrade is unqualified here, so SQL Server resolves it against whichever
            // table in the FROM clause has that column. The CASE gives 'true' or 'false', which
            // the CAST turns into the bit values 1 or 0.
            String _w_InternationalSiteVisibilityExpression = "(SELECT CAST(" +
                        "CASE WHEN " +
                        "(CHARINDEX('" + aliasForSite + "', CrossBorderTrade) > 0)" +
                        " THEN 'true' ELSE 'false' END" +
                        " AS BIT)) AS [" + intlFieldName + "]";

            listOfColumnsToDisplay = listOfColumnsToDisplay1 + _w_InternationalSiteVisibilityExpression + listOfColumnsToDisplay2;
            return listOfColumnsToDisplay;
        }

        /// <summary>
        /// Known ID columns are mapped to a lookup table and an alias name. The original column is
        /// kept, and a subquery returning the readable name is inserted right after it.
        /// Unrecognised columns return the list unchanged.
        /// </summary>
        private static String InsertProfileNameField(TableNamesEnum tableName, String columnName, String listOfColumnsToDisplay)
        {
            String tableOfInterest;
            String lookupField;
            if (columnName.Equals("AdTemplateID"))
            {
                tableOfInterest = TableNamesEnum.AdTemplates.ToString();
                lookupField = "AdTemplate";
            }
            else if (columnName.Equals("PrimaryCategoryID"))
            {
                tableOfInterest = TableNamesEnum.eBayCategories.ToString();
                lookupField = "PrimaryCategory";
            }
            else if (columnName.Equals("SecondaryCategory_CategoryID"))
            {
                tableOfInterest = TableNamesEnum.eBayCategories.ToString();
                lookupField = "SecondaryCategory";
            }
            else if (columnName.Equals("Storefront_StoreCategoryID"))
            {
                tableOfInterest = TableNamesEnum.StoreCategories.ToString();
                lookupField = "PrimaryStoreCategory";
            }
            else if (columnName.Equals("Storefront_StoreCategory2ID"))
            {
                tableOfInterest = TableNamesEnum.StoreCategories.ToString();
                lookupField = "SecondaryStoreCategory";
            }
            else if (columnName.Equals("WLPaymentProfileID"))
            {
                tableOfInterest = TableNamesEnum.eBayPaymentProfiles.ToString();
                lookupField = "PaymentProfile";
            }
            else if (columnName.Equals("WLShippingProfileID"))
            {
                tableOfInterest = TableNamesEnum.eBayShippingProfiles.ToString();
                lookupField = "ShippingProfile";
            }
            else if (columnName.Equals("WLReturnProfileID"))
            {
                tableOfInterest = TableNamesEnum.eBayReturnPolicyProfiles.ToString();
                lookupField = "ReturnProfile";
            }
            else if (columnName.Equals("ConsignorID"))
            {
                tableOfInterest = TableNamesEnum.Consignors.ToString();
                lookupField = "ConsignorName";
            }
            else if (columnName.Equals("ConsignorPolicyID"))
            {
                tableOfInterest = TableNamesEnum.ConsignorPolicies.ToString();
                lookupField = "PolicyName";
            }
            else
            {
                return listOfColumnsToDisplay;
            }

            String tablePrefix = GetTablePrefix(tableName);
            // The column is matched by its bare name without a prefix, and only the first
            // occurrence is used.
            int indexOfField = listOfColumnsToDisplay.IndexOf(columnName);
            // The left part keeps the column itself, and the right part drops its leading comma.
            // With list "l.ConsignorID,l.Title" and prefix l, index 2 plus 11 characters gives
            // left "l.ConsignorID" and right "l.Title". The final list is "l.ConsignorID, (SELECT
            // ConsignorName FROM Consignors WHERE ConsignorID = l.ConsignorID) AS [ConsignorName],
            // l.Title".
            String listOfColumnsToDisplay1 = listOfColumnsToDisplay.Substring(0, indexOfField + columnName.Length).TrimEnd(",".ToCharArray());
            String listOfColumnsToDisplay2 = listOfColumnsToDisplay.Substring(indexOfField + columnName.Length).TrimStart(",".ToCharArray());

            // The original list is replaced here by the left part plus a separator; the right part
            // is added back at the end.
            if (!String.IsNullOrWhiteSpace(listOfColumnsToDisplay1))
                listOfColumnsToDisplay = listOfColumnsToDisplay1 + ", ";

            // The branch is chosen by comparing the enum name text set above. Each branch joins
            // the lookup table to tablePrefix.columnName under the alias in lookupField.
            if (tableOfInterest == Convert.ToString(TableNamesEnum.AdTemplates))
            {
                listOfColumnsToDisplay = listOfColumnsToDisplay + "(SELECT Title FROM " + tableOfInterest + " WHERE TemplateID = " + tablePrefix + "." + columnName + ") AS [" + lookupField + "]";
            }
            else if (tableOfInterest == Convert.ToString(TableNamesEnum.eBayCategories))
            {
                listOfColumnsToDisplay = listOfColumnsToDisplay + "(SELECT CategoryName FROM " + tableOfInterest + " WHERE CategoryID = " + tablePrefix + "." + columnName + " AND SiteID = " + tablePrefix + ".Site) AS [" + lookupField + "]";
            }
            else if (tableOfInterest == Convert.ToString(TableNamesEnum.StoreCategories))
            {
                listOfColumnsToDisplay = listOfColumnsToDisplay + "(SELECT Name FROM " + tableOfInterest + " WHERE CategoryID = " + tablePrefix + "." + columnName + " AND eBayUserID = " + tablePrefix + ".eBayUserID) AS [" + lookupField + "]";
            }
            else if (tableOfInterest == Convert.ToString(TableNamesEnum.eBayPaymentProfiles)
                || tableOfInterest == Convert.ToString(TableNamesEnum.eBayShippingProfiles)
                || tableOfInterest == Convert.ToString(TableNamesEnum.eBayReturnPolicyProfiles))
            {
                // Profiles are matched on user and WLProfileID, with a site rule. A listing whose
                // Site is eBayMotors uses profiles stored for site US, and any other listing uses
                // profiles of its own Site. The enum values are written as their member names.
                listOfColumnsToDisplay = listOfColumnsToDisplay + "(SELECT ProfileName FROM " + tableOfInterest + " WHERE eBayUserID = " + tablePrefix + ".eBayUserID AND ((" + tablePrefix + ".Site != '" + eBayAccess.SiteCodeType.eBayMotors.ToString() + "' AND SiteID = " + tablePrefix + ".Site) OR (" + tablePrefix + ".Site = '" + eBayAccess.SiteCodeType.eBayMotors.ToString() + "' AND SiteID = '" + eBayAccess.SiteCodeType.US.ToString() + "')) AND WLProfileID = " + tablePrefix + "." + columnName + ") AS [" + lookupField + "]";
            }
            else if (tableOfInterest == Convert.ToString(TableNamesEnum.Consignors))
            {
                listOfColumnsToDisplay = listOfColumnsToDisplay + "(SELECT ConsignorName FROM " + tableOfInterest + " WHERE ConsignorID = " + tablePrefix + "." + columnName + ") AS [" + lookupField + "]";
            }
            else if (tableOfInterest == Convert.ToString(TableNamesEnum.ConsignorPolicies))
            {
                listOfColumnsToDisplay = listOfColumnsToDisplay + "(SELECT PolicyName FROM " + tableOfInterest + " WHERE ConsignorPolicyID = " + tablePrefix + "." + columnName + ") AS [" + lookupField + "]";
            }

            // The right part is added back only when it is not blank, so a column at the end of
            // the list leaves no trailing comma.
            if (!String.IsNullOrWhiteSpace(listOfColumnsToDisplay2))
                listOfColumnsToDisplay = listOfColumnsToDisplay + ", " + listOfColumnsToDisplay2;
            return listOfColumnsToDisplay;
        }
        #endregion

        #region Standard query methods returning counts
        /// <summary>
        /// Returns a COUNT prefix plus the templates FROM clause, built with false for its flag.
        /// The result has no WHERE clause of its own.
        /// </summary>
        public static String GetListingTemplatesViewCountSQL()
        {
            return "SELECT COALESCE(COUNT(*),0) " + GetListingTemplatesViewSQLFromClause(false);
        }
        /// <summary>
        /// Returns a COUNT prefix over the FROM clause from GetListingsCountViewSQLFromClause, not
        /// the larger view FROM clause.
        /// </summary>
        public static String GetListingsViewCountSQL()
        {
            return "SELECT COALESCE(COUNT(*),0) " + GetListingsCountViewSQLFromClause();
        }
        /// <summary>
        /// The clause "1 = 1" is always true, so a caller can add " AND ..." conditions to it
        /// without a special case.
        /// </summary>
        public static String GetCountOfListingTemplatesWhereClause()
        {
            String whereClause = "1 = 1";

            return whereClause;
        }

        public static String GetCountOfListingsWhereClause(bool includeArchivedListings)
        {
            String listingTablePrefix = GetTablePrefix(TableNamesEnum.Listing);

            // With includeArchivedListings false this gives "l.IsArchived = 'false' AND
            // l.BaseListingID IS NULL" for prefix l. With true, only the BaseListingID condition
            // filters, so rows that have a base listing are never counted.
            String whereClause = (includeArchivedListings ? "1 = 1" : listingTablePrefix + ".IsArchived = 'false'") + " AND " + listingTablePrefix + ".BaseListingID IS NULL";

            return whereClause;
        }

        public static String GetCountOfSavedListingsWhereClause()
        {
            String listingTablePrefix = GetTablePrefix(TableNamesEnum.Listing);

            // Saved listings have a WL- item ID, are not archived and are not waiting to upload.
            // Either they have no ScheduleTime or it lies more than 365 days from now.
            // ScheduleTime and WaitingToUpload are unqualified and resolve against the FROM
            // clause.
            String whereClause = listingTablePrefix + ".IsArchived = 'false'" +
                " AND " + listingTablePrefix + ".eBayItemID LIKE 'WL-%' " +
                " AND (ScheduleTime IS NULL OR ScheduleTime > DATEADD(DAY, 365, GETUTCDATE()))" +
                " AND (WaitingToUpload = 'false' OR WaitingToUpload IS NULL)";

            return whereClause;
        }

        public static String GetCountOfScheduledListingsWhereClause(bool includeArchivedListings = false, bool? byWL = null)
        {
            String listingTablePrefix = GetTablePrefix(TableNamesEnum.Listing);

            String whereClause = includeArchivedListings ? "1 = 1" : listingTablePrefix + ".IsArchived = 'false'";

            // This clause uses the same 365-day boundary as the saved clause, from the other side.
            // A WL listing scheduled 10 days ahead counts as scheduled, one 400 days ahead counts
            // as saved, and one exactly 365 days ahead counts as scheduled. A past ScheduleTime
            // also counts while WLScheduleProcessedOn is still NULL.
            String wlScheduledClause = "(" +
                listingTablePrefix + ".WLScheduleProcessedOn IS NULL AND " +
                listingTablePrefix + ".BaseListingID IS NULL AND (ScheduleTime IS NOT NULL AND ScheduleTime <= DATEADD(DAY, 365, GETUTCDATE())) AND " +
                listingTablePrefix + ".eBayItemID LIKE 'WL-%'" +
                ")";

            // Externally scheduled listings are Active with a StartTime still in the future and an
            // item ID without the WL- prefix.
            String externallyScheduledClause = "(" +
                listingTablePrefix + ".StartTime > GetUTCDate() AND " +
                listingTablePrefix + ".ListingStatus = '" + eBayAccess.ListingStatusCodeType.Active.ToString() + "' AND " +
                listingTablePrefix + ".BaseListingID IS NULL AND " +
                listingTablePrefix + ".eBayItemID NOT LIKE 'WL-%')";

            // byWL true selects only WL-scheduled rows and false only externally scheduled rows.
            // Null combines both with OR inside one parenthesised group, so the archive filter
            // applies to both.
            if (byWL.HasValue)
            {
                if (byWL == true)
                {
                    whereClause += " AND " + wlScheduledClause;
                }
                else
                {
                    whereClause += " AND " + externallyScheduledClause;
                }
            }
            else
            {
                whereClause += " AND (" +
                    wlScheduledClause + " OR " + // either scheduled via WL
                    externallyScheduledClause + ")";    // or externally
            }

            return whereClause;
        }

        /// <summary>
        /// The base clause keeps listings that have started, have Active status and have no base
        /// listing. Each nullable filter adds a condition only when it has a value, so null means
        /// that filter is not applied.
        /// </summary>
        public static String GetCountOfActiveListingsWhereClause(eBayAccess.ListingTypeCodeType? listingType = null, bool? forInStockOnly = null, bool? withGalleryError = null, bool? forOnSaleOnly = null,
            bool? currentPriceLessThanHistoricalMax = null, bool? alsoListedOnShopify = null, bool? alsoListedOnEtsy = null)
        {
            String listingTablePrefix = GetTablePrefix(TableNamesEnum.Listing);

            String whereClause = listingTablePrefix + ".StartTime <= GetUTCDate() AND " +
                listingTablePrefix + String.Format(".ListingStatus = '{0}' AND ", eBayAccess.ListingStatusCodeType.Active) + listingTablePrefix + ".BaseListingID IS NULL";

            if (listingType.HasValue)
            {
                // Formatting the nullable enum writes its member name inside the quotes.
                whereClause += " AND " + listingTablePrefix + String.Format(".ListingType = '{0}'", listingType);
            }

            if (forInStockOnly.HasValue)
            {
                if (forInStockOnly.Value == true)
                {
                    // In stock means one of two cases. A listing without variations needs
                    // QuantityAvailable above 0. A listing with variations needs at least one
                    // variation with positive Quantity and QuantitySold below it.
                    whereClause += " AND ((" + listingTablePrefix + ".ListingID NOT IN (SELECT DISTINCT ListingID FROM ListingVariations)";
                    whereClause += " AND " + listingTablePrefix + ".QuantityAvailable > 0";
                    whereClause += ") OR (";
                    whereClause += listingTablePrefix + ".ListingID IN (SELECT DISTINCT ListingID FROM ListingVariations WHERE QuantitySold < Quantity AND Quantity > 0 )"; // variations with 0 quantity are not counted as in stock
                    whereClause += "))";
                }
                else
                {
                    // Out of stock means the listing is hidden for OutOfStock or has at least one
                    // variation with QuantitySold at or above Quantity. A listing with one
                    // sold-out and one in-stock variation matches both this filter and the
                    // in-stock one.
                    whereClause += " AND (" + listingTablePrefix + ".ReasonHideFromSearch = 'OutOfStock' OR " + listingTablePrefix + ".ListingID IN (select distinct listingID from ListingVariations where QuantitySold >= Quantity))";
                }
            }

            if (withGalleryError.HasValue)
            {
                if (withGalleryError.Value == true)
                {
                    // The gallery filter tests only whether PictureDetails_GalleryErrorInfo is
                    // set.
                    whereClause += " AND " + listingTablePrefix + ".PictureDetails_GalleryErrorInfo IS NOT NULL";
                }
                else
                {
                    whereClause += " AND " + listingTablePrefix + ".PictureDetails_GalleryErrorInfo IS NULL";
                }
            }

            if (forOnSaleOnly.HasValue)
            {
                if (forOnSaleOnly.Value == true)
                {
                    // On sale means the listing's eBayItemID appears in PromotedListings.
                    whereClause += " AND " + listingTablePrefix + ".eBayItemID IN (SELECT DISTINCT eBayItemID FROM PromotedListings)";
                }
                else
                {
                    whereClause += " AND " + listingTablePrefix + ".eBayItemID NOT IN (SELECT DISTINCT eBayItemID FROM PromotedListings)";
                }
            }

            // Only true adds a condition. False behaves like null. A listing matches when its own
            // StartPrice, or any variation's StartPrice, is below the recorded maximum.
            if (currentPriceLessThanHistoricalMax.HasValue && currentPriceLessThanHistoricalMax.Value == true)
            {
                whereClause += " AND (" + listingTablePrefix + ".StartPrice < " + listingTablePrefix + ".MaxRecordedPrice OR " + listingTablePrefix + ".ListingID IN (SELECT DISTINCT ListingID FROM ListingVariations WHERE StartPrice < MaxRecordedPrice))";
            }
            if (alsoListedOnShopify.HasValue)
            {
                if (alsoListedOnShopify.Value == true)
                {
                    // Shopify presence is taken from whether ShopifyId is set on the listing.
                    whereClause += " AND " + listingTablePrefix + ".ShopifyId IS NOT NULL";
                }
                else
                {
                    whereClause += " AND " + listingTablePrefix + ".ShopifyId IS NULL";
                }
            }
            if (alsoListedOnEtsy.HasValue)
            {
                if (alsoListedOnEtsy.Value == true)
                {
                    // Etsy presence is decided through the product's SKU. A product whose SKU is
                    // NULL matches neither this branch nor the NOT IN branch, because comparisons
                    // with NULL are not true.
                    whereClause += " AND " + listingTablePrefix + ".ProductID IN (select ProductID from Products where SKU IN (SELECT sku FROM EtsyProducts))";
                }
                else
                {
                    whereClause += " AND " + listingTablePrefix + ".ProductID IN (select ProductID from Products where SKU NOT IN (SELECT sku FROM EtsyProducts))";
                }
            }
            return whereClause;
        }

        /// <summary>
        /// Adds a site condition to the active clause. forInStockOnly defaults to true, so site
        /// counts include only in-stock listings unless the caller passes null or false.
        /// </summary>
        public static String GetCountOfActiveListingsWhereClauseForSite(eBayAccess.SiteCodeType? siteCode, eBayAccess.ListingTypeCodeType? listingType = null, bool? forInStockOnly = true, bool? withGalleryError = null)
        {
            String listingTablePrefix = GetTablePrefix(TableNamesEnum.Listing);

            // The sale, price, Shopify and Etsy filters are passed as null, so they are not
            // applied.
            String whereClause = GetCountOfActiveListingsWhereClause(listingType, forInStockOnly, withGalleryError, null, null, null, null);

            if (siteCode.HasValue)
            {
                // A null siteCode adds no site condition. Otherwise the enum member name is
                // compared with the listing's Site.
                whereClause += " AND " + listingTablePrefix + String.Format(".Site = '{0}'", siteCode);
            }

            return whereClause;
        }

        /// <summary>
        /// The result is the active clause with forInStockOnly false, which gives the out-of-stock
        /// conditions.
        /// </summary>
        public static String GetCountOfActiveButOutOfStockListingsWhereClause()
        {
            return GetCountOfActiveListingsWhereClause(null, false, null, null, null, null, null);
        }

        /// <summary>
        /// The result is the active clause with withGalleryError true.
        /// </summary>
        public static String GetCountOfActiveWithErrorInGalleryPictureWhereClause()
        {
            return GetCountOfActiveListingsWhereClause(null, null, true, null, null, null, null);
        }

        /// <summary>
        /// Adds a subquery selecting active listings that have no SKU. A listing qualifies when a
        /// row of its product joined with its variations has both p.SKU and lv.SKU NULL. The LEFT
        /// OUTER JOIN makes lv.SKU NULL for a listing with no variations, so such a listing
        /// qualifies when only its product SKU is missing.
        /// </summary>
        public static String GetCountOfActiveWithMissingSKUWhereClause(eBayAccess.SiteCodeType? siteCode)
        {
            String listingTablePrefix = GetTablePrefix(TableNamesEnum.Listing);
            // Only the first four filters are passed here; the remaining optional ones keep their
            // null defaults.
            String whereClause = GetCountOfActiveListingsWhereClause(null, null, null, null);

            // The subquery uses its own aliases l, p and lv, independent of the outer prefixes.
            // siteCode is written as its enum member name, or "1 = 1" when null.
            whereClause += " AND " + listingTablePrefix + ".ListingID IN (SELECT l.ListingID FROM Listing l INNER JOIN Products p ON p.ProductID = l.ProductID LEFT OUTER JOIN ListingVariations lv ON lv.ListingID = l.ListingID WHERE " + (siteCode.HasValue ? "l.Site = '" + siteCode.ToString() + "'" : "1 = 1") + " AND p.SKU IS NULL AND lv.SKU IS NULL)";

            return whereClause;
        }

        public static String GetCountOfActiveWithDuplicateSKUsWhereClause(eBayAccess.SiteCodeType? siteCode)
        {
            String whereClause = GetCountOfActiveListingsWhereClause(null, null, null, null);

            // This condition refers to the alias p in the outer query, so the FROM clause it is
            // combined with must join Products as p.
            whereClause += " AND p.SKU IN (SELECT Y.SKU FROM(SELECT p.SKU AS SKU FROM Products p WHERE p.SKU IS NOT NULL UNION SELECT lv.SKU FROM ListingVariations lv WHERE lv.SKU IS NOT NULL) AS Y GROUP BY Y.SKU HAVING COUNT(*) > 1)";

            return whereClause;
        }

        /// <summary>
        /// Selects active listings whose product EAN also appears on another active in-stock
        /// listing of the given site. Empty EANs and the literal 'Does Not Apply' are excluded on
        /// both sides.
        /// </summary>
        public String GetCountOfActiveWithDuplicateEANsWhereClause(eBayAccess.SiteCodeType? siteCode)
        {
            String whereClause = GetCountOfActiveListingsWhereClause(null, null, null, null);
            String listingTablePrefix = GetTablePrefix(TableNamesEnum.Listing);
            String productTablePrefix = GetTablePrefix(TableNamesEnum.Products);

            // The null check uses productTablePrefix while the other two tests use the literal
            // alias p, so both must name the same table.
            whereClause += " AND (" + productTablePrefix + ".EAN IS NOT NULL AND p.EAN != '' AND p.EAN != 'Does Not Apply')";
            whereClause += " AND " + productTablePrefix + ".EAN IN (";
            // The inner query reuses the same prefixes as aliases, and inside it they refer to the
            // inner tables. The site and in-stock filter comes from
            // GetCountOfActiveListingsWhereClauseForSite, so duplicates are counted only among
            // that site's in-stock active listings. The outer active clause has no site condition.
            whereClause += "SELECT " + productTablePrefix + ".EAN FROM Listing " + listingTablePrefix + " INNER JOIN Products " + productTablePrefix + " ON " + productTablePrefix + ".ProductID = " + listingTablePrefix + ".ProductID WHERE " + GetCountOfActiveListingsWhereClauseForSite(siteCode, null, true, null) + " AND (" + productTablePrefix + ".EAN IS NOT NULL AND p.EAN != '' AND p.EAN != 'Does Not Apply')GROUP BY p.EAN HAVING COUNT(*) > 1";
            whereClause += ")";

            return whereClause;
        }

        /// <summary>
        /// Ended listings are unarchived rows with status Completed or Ended, whatever their
        /// EndTime.
        /// </summary>
        public static String GetCountOfEndedListingsWhereClause()
        {
            String listingTablePrefix = GetTablePrefix(TableNamesEnum.Listing);

            String whereClause = listingTablePrefix + ".IsArchived = 'false'";

            whereClause += " AND (" + listingTablePrefix + ".ListingStatus = '" + eBayAccess.ListingStatusCodeType.Completed.ToString() +
                "' OR " + listingTablePrefix + ".ListingStatus = '" + eBayAccess.ListingStatusCodeType.Ended.ToString() + "')";

            return whereClause;
        }

        /// <summary>
        /// Selects unarchived listings whose EndTime has passed while their status is still Active.
        /// Listings hidden as OutOfStock and listings with a sold-out variation are left out.
        /// </summary>
        public static String GetCountOfEndedListingsWithActiveStatusWhereClause()
        {
            String listingTablePrefix = GetTablePrefix(TableNamesEnum.Listing);

            String whereClause = listingTablePrefix + ".IsArchived = 'false'";
            whereClause += " AND " + listingTablePrefix + ".EndTime < GetUTCDate()";
            whereClause += " AND " + listingTablePrefix + ".ListingStatus = '" + eBayAccess.ListingStatusCodeType.Active.ToString() + "'";
            whereClause += " AND " + listingTablePrefix + ".BaseListingID IS NULL";
            whereClause += " AND (" + listingTablePrefix + ".ReasonHideFromSearch IS NULL OR " + listingTablePrefix + ".ReasonHideFromSearch != 'OutOfStock') AND " + listingTablePrefix + ".ListingID NOT IN (select distinct listingID from ListingVariations where QuantitySold >= Quantity)";

            return whereClause;
        }

        /// <summary>
        /// Potential duplicates are active listings with no base listing that share eBayUserID,
        /// ListingType, Title, Country, Currency and StartPrice with at least one other such
        /// listing. The shared key is built by joining those values into one string.
        /// </summary>
        public String GetCountOfPotentialDuplicatesWhereClause()
        {
            String listingTablePrefix = GetTablePrefix(TableNamesEnum.Listing);

            String sqlServerProductVersion = GetSqlServerProductVersion;
            // Server versions starting with 9. or 10. get the + form, because CONCAT first
            // appeared in SQL Server 2012. With +, a NULL in any part makes the whole key NULL, so
            // that listing never matches.
            if (sqlServerProductVersion.StartsWith("9.") || sqlServerProductVersion.StartsWith("10."))
            {
                return listingTablePrefix + ".ListingStatus = 'Active' AND BaseListingID IS NULL AND (" + listingTablePrefix
                    + ".eBayUserID + " + listingTablePrefix + ".ListingType + " + listingTablePrefix + ".Title + " + listingTablePrefix + ".Country + " + listingTablePrefix + ".Currency + CONVERT(NVARCHAR(20), " + listingTablePrefix + ".StartPrice)) IN (SELECT (eBayUserID + ListingType + Title + Country + Currency + CONVERT(NVARCHAR(20), StartPrice)) FROM Listing WHERE ListingStatus = 'Active' AND BaseListingID IS NULL GROUP BY eBayUserID, ListingType, Title, Country, Currency, StartPrice HAVING COUNT(*) > 1)";
            }
            else
            {
                // CONCAT treats NULL parts as empty strings and converts StartPrice itself, so no
                // CONVERT is needed in this form.
                return listingTablePrefix + ".ListingStatus = 'Active' AND BaseListingID IS NULL AND CONCAT("
                   + listingTablePrefix + ".eBayUserID, " + listingTablePrefix + ".ListingType, " + listingTablePrefix + ".Title, " + listingTablePrefix + ".Country, " + listingTablePrefix + ".Currency, " + listingTablePrefix + ".StartPrice) IN (SELECT CONCAT(eBayUserID, ListingType, Title, Country, Currency, StartPrice) FROM Listing WHERE ListingStatus = 'Active' AND BaseListingID IS NULL GROUP BY eBayUserID, ListingType, Title, Country, Currency, StartPrice HAVING COUNT(*) > 1)";
            }
        }
        #endregion
    }
}
