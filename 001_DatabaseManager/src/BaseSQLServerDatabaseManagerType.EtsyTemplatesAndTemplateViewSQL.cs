/*
 * Saves Etsy offering, shipping-template and payment-template records, and builds the SQL that
 * reads listing templates and listings together with their products, first pictures and rules.
 * Each save uses the same steps: select the row by its key with ExecuteSelectSQL, reuse that row
 * or add a new one, fill it column by column with SetFieldValue, then write the table back with
 * SaveChanges. The static builders return FROM clauses that end in an always-true WHERE, so
 * callers can append further conditions. GetListingTemplatesViewSQL takes a configured column
 * list, swaps certain columns for lookup subqueries or blank values, and puts it in front of the
 * listing-template FROM clause.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Common;
using DataObject;
using EtsyAPIManager.Model;

namespace DatabaseManager
{
    public abstract partial class BaseSQLServerDatabaseManagerType : IDatabaseManager
    {
        /// <summary>
        /// Creates or updates the single EtsyOfferings row keyed by the offering's id and ties it
        /// to productId. Unlike the two template savers below, it returns no success flag.
        /// </summary>
        public void SaveOffering(long productId, EtsyOffering eo)
        {
            // Selects every column, not only the key, so the returned table carries the full row
            // schema that NewRow and SaveChanges need.
            var sql = "SELECT * FROM " + TableNamesEnum.EtsyOfferings.ToString() + " WHERE offering_id = @p1";
            var dbParameters = GetDbParameters(1);
            dbParameters[0].Value = eo.OfferingId;
            var rs = ExecuteSelectSQL(sql, dbParameters);
            DataRow r;

            // If a stored row is found, its values are overwritten in place. Otherwise a blank row
            // is appended to the same result table, so the one SaveChanges call below writes
            // either the edited row or a new one.
            if (rs != null && rs.Rows.Count > 0) // found existing row
            {
                r = rs.Rows[0];
            }
            else
            {
                // NewRow only builds a detached row with the table's columns. Rows.Add is what
                // attaches it, and an unattached row would never reach SaveChanges.
                r = rs.NewRow();
                rs.Rows.Add(r);
            }
            // The key is set even on a found row, where it already matches, because a new row
            // would otherwise be saved without its offering_id.
            SetFieldValue(r, "offering_id", eo.OfferingId);
            SetFieldValue(r, "product_id", productId);
            SetFieldValue(r, "amount", eo.Amount);
            SetFieldValue(r, "divisor", eo.Divisor);
            SetFieldValue(r, "currency_code", eo.CurrencyCode);
            SetFieldValue(r, "currency_formatted_short", eo.CurrencyFormattedShort);
            SetFieldValue(r, "currency_formatted_long", eo.CurrencyFormattedLong);
            SetFieldValue(r, "currency_formatted_raw", eo.CurrencyFormattedRaw);
            SetFieldValue(r, "quantity", eo.Quantity);
            SetFieldValue(r, "is_enabled", eo.IsEnabled);
            SetFieldValue(r, "is_deleted", eo.IsDeleted);
            // Runs once, after every column is set, so a single write covers the whole row.
            SaveChanges(rs, TableNamesEnum.EtsyOfferings.ToString(), "");
        }

        /// <summary>
        /// Upserts each template by shipping_template_id, one select and one save per template. A
        /// failed save does not stop the loop, so later templates are still written. Returns false
        /// if any save failed, and true when all succeeded or the list is empty.
        /// </summary>
        public bool SaveEtsyShippingTemplates(List<EtsyShippingTemplate> templates)
        {
            // Starts true and can only turn false, so a single failure anywhere in the list
            // decides the result.
            bool allSavesOk = true;

            foreach (var template in templates)
            {
                var sql = "SELECT * FROM " + TableNamesEnum.EtsyShippingTemplates.ToString() + " WHERE shipping_template_id = @p1";
                var cps = GetDbParameters(1);
                cps[0].Value = template.ShippingTemplateId;
                // A fresh query runs for each template, so two entries with the same id in one
                // list both hit the same stored row, and the later one's values are saved last.
                var rs = ExecuteSelectSQL(sql, cps);
                DataRow r = null;

                if (rs != null && rs.Rows.Count > 0) // found existing row
                {
                    r = rs.Rows[0];
                }
                else
                {
                    r = rs.NewRow();
                    rs.Rows.Add(r);
                }
                SetFieldValue(r, "shipping_template_id", template.ShippingTemplateId);
                SetFieldValue(r, "title", template.Title);
                SetFieldValue(r, "user_id", template.UserId);
                SetFieldValue(r, "min_processing_days", template.MinProcessingDays);
                SetFieldValue(r, "max_processing_days", template.MaxProcessingDays);
                SetFieldValue(r, "processing_days_display_label", template.ProcessingDaysDisplayLabel);
                SetFieldValue(r, "origin_country_id", template.OriginCountryId);

                // Each template's row is saved on its own, so templates saved before a failure
                // stay saved.
                if (!this.SaveChanges(rs, TableNamesEnum.EtsyShippingTemplates.ToString(), ""))
                {
                    allSavesOk = false;
                }
            }
            return allSavesOk;
        }

        /// <summary>
        /// Follows the same per-item upsert as SaveEtsyShippingTemplates, keyed by
        /// payment_template_id. It returns false if any template failed to save and true for an
        /// empty list.
        /// </summary>
        public bool SaveEtsyPaymentTemplates(List<EtsyPaymentTemplate> paymentTemplates)
        {
            bool allSavesOk = true;

            foreach (var template in paymentTemplates)
            {
                var sql = "SELECT * FROM " + TableNamesEnum.EtsyPaymentTemplates.ToString() + " WHERE payment_template_id = @p1";
                var cps = GetDbParameters(1);
                cps[0].Value = template.PaymentTemplateId;
                var rs = ExecuteSelectSQL(sql, cps);
                DataRow r = null;

                if (rs != null && rs.Rows.Count > 0) // found existing row
                {
                    r = rs.Rows[0];
                }
                else
                {
                    r = rs.NewRow();
                    rs.Rows.Add(r);
                }
                // Each allow flag from the template is copied to its own column. The paypal_email
                // and user_id columns are stored alongside them in the same row.
                SetFieldValue(r, "payment_template_id", template.PaymentTemplateId);
                SetFieldValue(r, "allow_bt", template.AllowBt);
                SetFieldValue(r, "allow_check", template.AllowCheck);
                SetFieldValue(r, "allow_mo", template.AllowMO);
                SetFieldValue(r, "allow_other", template.AllowOther);
                SetFieldValue(r, "allow_paypal", template.AllowPaypal);
                SetFieldValue(r, "allow_cc", template.AllowCC);
                SetFieldValue(r, "paypal_email", template.PaypalEmail);
                SetFieldValue(r, "user_id", template.UserId);

                if (!this.SaveChanges(rs, TableNamesEnum.EtsyPaymentTemplates.ToString(), ""))
                {
                    allSavesOk = false;
                }
            }
            // Reports the combined outcome of every save in the loop, not only the last one.
            return allSavesOk;
        }

        /// <summary>
        /// Builds the FROM clause for the listing-template view. Every template row is kept through
        /// LEFT JOINs to its product, that product's picture with Sno = 1, the picture record, the
        /// template-to-rule link and the rule. When includeItemSpecificsTable is true, an INNER
        /// JOIN keeps only templates that have item-specific rows, and repeats a template once per
        /// such row. A template linked to several rules also appears once per rule.
        /// </summary>
        public static string GetListingTemplatesViewSQLFromClause(bool includeItemSpecificsTable = false)
        {
            // Every alias comes from GetTablePrefix, so column names in the configured column
            // list, written as prefix.Column, line up with the tables joined here.
            string listingTemplatesTablePrefix = GetTablePrefix(TableNamesEnum.ListingTemplates);
            string itemsTablePrefix = GetTablePrefix(TableNamesEnum.Products);
            string templateProfilesTablePrefix = GetTablePrefix(TableNamesEnum.ListingTemplatesWithAutoListRule);
            string rulesTablePrefix = GetTablePrefix(TableNamesEnum.AutoListRule);
            string itemPicturesTablePrefix = GetTablePrefix(TableNamesEnum.ProductPictures);
            string picturesTablePrefix = GetTablePrefix(TableNamesEnum.Pictures);
            string itemSpecificsTablePrefix = GetTablePrefix(TableNamesEnum.ListingTemplateItemSpecifics);

            return $"FROM {TableNamesEnum.ListingTemplates.ToString()} {listingTemplatesTablePrefix} " +
                $"LEFT JOIN {TableNamesEnum.Products.ToString()} {itemsTablePrefix} ON {itemsTablePrefix}.ProductID = {listingTemplatesTablePrefix}.ProductID " +
                $"LEFT JOIN {TableNamesEnum.ProductPictures.ToString()} {itemPicturesTablePrefix} ON {itemPicturesTablePrefix}.ProductID = {itemsTablePrefix}.ProductID AND {itemPicturesTablePrefix}.Sno = 1 " +
                $"LEFT JOIN {TableNamesEnum.Pictures.ToString()} {picturesTablePrefix} ON {picturesTablePrefix}.PictureID = {itemPicturesTablePrefix}.PictureID " +
                $"LEFT JOIN {TableNamesEnum.ListingTemplatesWithAutoListRule.ToString()} {templateProfilesTablePrefix} ON {templateProfilesTablePrefix}.ListingTemplateID = {listingTemplatesTablePrefix}.ListingTemplateID " +
                $"LEFT JOIN {TableNamesEnum.AutoListRule.ToString()} {rulesTablePrefix} ON {rulesTablePrefix}.RuleID = {templateProfilesTablePrefix}.RuleID" +
                (includeItemSpecificsTable
                    ? $" INNER JOIN {TableNamesEnum.ListingTemplateItemSpecifics.ToString()} {itemSpecificsTablePrefix} ON {itemSpecificsTablePrefix}.ListingTemplateID = {listingTemplatesTablePrefix}.ListingTemplateID"
                    : "") +
                $"{SharedNonUIConstantsType.WHERE}1 = 1";
        }

        /// <summary>
        /// Builds the same kind of clause for listings. Listing rules join straight on ListingID,
        /// with no link table, and the optional INNER JOIN uses ListingItemSpecifics. A listing
        /// with several rule rows or item-specific rows comes back once per match.
        /// </summary>
        public static string GetListingsViewSQLFromClause(bool includeItemSpecificsTable = false)
        {
            string listingsTablePrefix = GetTablePrefix(TableNamesEnum.Listing);
            string itemsTablePrefix = GetTablePrefix(TableNamesEnum.Products);
            string profilesTablePrefix = GetTablePrefix(TableNamesEnum.ListingRules);
            string itemPicturesTablePrefix = GetTablePrefix(TableNamesEnum.ProductPictures);
            string picturesTablePrefix = GetTablePrefix(TableNamesEnum.Pictures);
            string itemSpecificsTablePrefix = GetTablePrefix(TableNamesEnum.ListingItemSpecifics);

            // WITH (NOLOCK) lets SQL Server read the Listing table without taking shared locks, so
            // uncommitted changes can show up in the results.
            return $"FROM {TableNamesEnum.Listing.ToString()} {listingsTablePrefix} WITH (NOLOCK) " +
                $"LEFT JOIN {TableNamesEnum.Products.ToString()} {itemsTablePrefix} ON {itemsTablePrefix}.ProductID = {listingsTablePrefix}.ProductID " +
                $"LEFT JOIN {TableNamesEnum.ProductPictures.ToString()} {itemPicturesTablePrefix} ON {itemPicturesTablePrefix}.ProductID = {itemsTablePrefix}.ProductID AND {itemPicturesTablePrefix}.Sno = 1 " +
                $"LEFT JOIN {TableNamesEnum.Pictures.ToString()} {picturesTablePrefix} ON {picturesTablePrefix}.PictureID = {itemPicturesTablePrefix}.PictureID " +
                $"LEFT JOIN {TableNamesEnum.ListingRules.ToString()} {profilesTablePrefix} ON {profilesTablePrefix}.ListingID = {listingsTablePrefix}.ListingID" +
                (includeItemSpecificsTable
                    ? $" INNER JOIN {TableNamesEnum.ListingItemSpecifics.ToString()} {itemSpecificsTablePrefix} ON {itemSpecificsTablePrefix}.ListingID = {listingsTablePrefix}.ListingID"
                    : "") +
                $"{SharedNonUIConstantsType.WHERE}1 = 1";
        }

        /// <summary>
        /// A smaller clause that joins only Products to Listing. It is enough for conditions on
        /// listing and product columns, and it avoids the picture and rule joins, which could
        /// repeat a listing and inflate a count.
        /// </summary>
        public static string GetListingsCountViewSQLFromClause()
        {
            string listingsTablePrefix = GetTablePrefix(TableNamesEnum.Listing);
            string itemsTablePrefix = GetTablePrefix(TableNamesEnum.Products);

            return $"FROM {TableNamesEnum.Listing.ToString()} {listingsTablePrefix} " +
                $"LEFT JOIN {TableNamesEnum.Products.ToString()} {itemsTablePrefix} ON {itemsTablePrefix}.ProductID = {listingsTablePrefix}.ProductID " +
                $"{SharedNonUIConstantsType.WHERE} 1 = 1";
        }

        /// <summary>
        /// Returns the "SELECT <column list> FROM..." SQL string for Listing Templates view
        /// </summary>
        public string GetListingTemplatesViewSQL(string viewName, bool generateColumnListOnlyForPrimaryTable = false, bool includeItemSpecificsTable = false)
        {
            //Get a CSV of columns in this view
            string columnListText = GetViewColumnsAsCSV(ViewTypeEnum.ListingTemplate, viewName, generateColumnListOnlyForPrimaryTable);
            // If no columns are configured for the view, or only whitespace, every column is
            // selected. With "*" none of the replacements below find a match, and CFNamesAndValues
            // is not appended.
            if (string.IsNullOrWhiteSpace(columnListText)) columnListText = "*";

            // The subqueries below refer to the template table as lt and the product table as p,
            // written out literally. They therefore assume that GetTablePrefix returns those
            // aliases for these two tables.
            string listingTemplatesTablePrefix = GetTablePrefix(TableNamesEnum.ListingTemplates);
            string itemsTablePrefix = GetTablePrefix(TableNamesEnum.Products);
            string picturesTablePrefix = GetTablePrefix(TableNamesEnum.Pictures);

            // Both names are matched with the picture-table prefix, so they only hit columns taken
            // from the joined Pictures table.
            string thumbnailColumnName = $"{picturesTablePrefix}.Thumbnail";
            string thumbnailFromLocalPathColumnName = $"{picturesTablePrefix}.Thumbnail_From_LocalPath";

            //Replace visibility settings (if any) with the corresponding subqueries
            string naIV = listingTemplatesTablePrefix + ".InternationalSiteVisibilityNA";
            string ukIV = listingTemplatesTablePrefix + ".InternationalSiteVisibilityUK";
            string auIV = listingTemplatesTablePrefix + ".InternationalSiteVisibilityAU";

            // "Folder IDs" and "Folder Names" are handled by some special code elsewhere; the below code replaces the columns with blank values
            string folderIDs = listingTemplatesTablePrefix + ".Folder IDs";
            // Both names contain a space, so they match only that exact text in the column list.
            // Each is replaced below by an empty value under the same column heading.
            string folderNames = listingTemplatesTablePrefix + ".Folder Names";

            //SiteID and Listing Designer Theme ID, which must be displayed in a combined column
            string siteandThemeID = listingTemplatesTablePrefix + ".SiteIDAndListingDesignerThemeID";

            //eBay User ID and Storefront Category ID (and Storefront Category2 ID), which must be displayed in combined columns
            string ebayUserIDStorefront = listingTemplatesTablePrefix + ".eBayUserIDAndStorefront_StoreCategoryID";
            string ebayUserIDStorefront2 = listingTemplatesTablePrefix + ".eBayUserIDAndStorefront_StoreCategory2ID";

            //Get the height, length, width and weight columns
            string packageHeightCol = string.Format("{0}.Height", itemsTablePrefix);
            string packageLengthCol = string.Format("{0}.Length", itemsTablePrefix);
            string packageWidthCol = string.Format("{0}.Width", itemsTablePrefix);
            string packageWeightMajorCol = string.Format("{0}.WeightMajor", itemsTablePrefix);
            string packageWeightMinorCol = string.Format("{0}.WeightMinor", itemsTablePrefix);

            //NA
            if (columnListText.Contains(naIV))
            {
                // Hands the NA visibility column to SetSQLForIntlSiteVisibility and keeps the
                // column list it returns. The UK and AU checks below do the same for their own
                // columns.
                columnListText = SetSQLForIntlSiteVisibility(TableNamesEnum.ListingTemplates, columnListText, "InternationalSiteVisibilityNA");   //eBay.com
            }

            //UK
            if (columnListText.Contains(ukIV))
            {
                columnListText = SetSQLForIntlSiteVisibility(TableNamesEnum.ListingTemplates, columnListText, "InternationalSiteVisibilityUK");   //ebay.co.uk
            }

            //AU
            if (columnListText.Contains(auIV))
            {
                columnListText = SetSQLForIntlSiteVisibility(TableNamesEnum.ListingTemplates, columnListText, "InternationalSiteVisibilityAU");   //ebay.com.au
            }

            //FolderIDs
            if (columnListText.Contains(folderIDs))
            {
                // Every replacement in this method splices at the first match only: the text
                // before it, the substitute expression, then the text after it. A second copy of
                // the same column is left unchanged. Example, if the prefix were lt: in "lt.Folder
                // IDs,lt.Title" the match is at 0, so lhs2 is "" and rhs2 is ",lt.Title", which
                // gives "(SELECT '') AS [Folder IDs],lt.Title".
                int ifr = columnListText.IndexOf(folderIDs);
                string lhs2 = columnListText.Substring(0, ifr);
                string rhs2 = columnListText.Substring(ifr + folderIDs.Length);

                string subqFolderIDs = "(SELECT '') AS [Folder IDs]";

                columnListText = lhs2 + subqFolderIDs + rhs2;
            }

            //FolderNames
            if (columnListText.Contains(folderNames))
            {
                int ifr = columnListText.IndexOf(folderNames);
                string lhs2 = columnListText.Substring(0, ifr);
                string rhs2 = columnListText.Substring(ifr + folderNames.Length);

                string subqFolderNames = "(SELECT '') AS [Folder Names]";

                columnListText = lhs2 + subqFolderNames + rhs2;
            }

            //SiteIDandListingDesignerThemeID
            if (columnListText.Contains(siteandThemeID))
            {
                // This stored column name has no real column behind it. It is replaced by an
                // expression computed from the row's Site and ListingDesigner_ThemeID.
                int ifr = columnListText.IndexOf(siteandThemeID);
                string lhs2 = columnListText.Substring(0, ifr);
                string rhs2 = columnListText.Substring(ifr + siteandThemeID.Length);

                // Joins the two values with a colon. The theme id is converted to text first so
                // that + joins strings rather than adding numbers.
                string subqSiteandThemeID = "(SELECT (Site + ':' + CONVERT(NVARCHAR(100), ListingDesigner_ThemeID))) AS [SiteIDAndListingDesignerThemeID]";

                columnListText = lhs2 + subqSiteandThemeID + rhs2;
            }

            //Set Category Names based on the stored CategoryIDs
            string colPrimaryCategoryID = listingTemplatesTablePrefix + ".PrimaryCategoryID";
            string colStoreCategory1ID = listingTemplatesTablePrefix + ".Storefront_StoreCategoryID";
            string colStoreCategory2ID = listingTemplatesTablePrefix + ".Storefront_StoreCategory2ID";

            if (columnListText.Contains(colPrimaryCategoryID))
            {
                int ifr = columnListText.IndexOf(colPrimaryCategoryID);
                string lhs2 = columnListText.Substring(0, ifr);
                string rhs2 = columnListText.Substring(ifr + colPrimaryCategoryID.Length);

                // Swaps the stored category id for its name, looked up by both id and the
                // template's site. An id with no match yields NULL. The alias keeps the original
                // column name, so readers get the name under the id's heading. The subquery has to
                // return at most one row, because SQL Server raises an error when a scalar
                // subquery returns more.
                string subqPrimaryCategory = "(SELECT CategoryName FROM eBayCategories WHERE CategoryID = lt.PrimaryCategoryID AND SiteID = lt.Site) AS [PrimaryCategoryID]";

                columnListText = lhs2 + subqPrimaryCategory + rhs2;
            }

            if (columnListText.Contains(colStoreCategory1ID))
            {
                int ifr = columnListText.IndexOf(colStoreCategory1ID);
                string lhs2 = columnListText.Substring(0, ifr);
                string rhs2 = columnListText.Substring(ifr + colStoreCategory1ID.Length);

                // Store categories are looked up per eBay user, since the same category id can
                // belong to different users' stores.
                string subqStoreCategory1 = "(SELECT Name FROM StoreCategories WHERE eBayUserID = lt.eBayUserID AND CategoryID = lt.Storefront_StoreCategoryID) AS [Storefront_StoreCategoryID]";

                columnListText = lhs2 + subqStoreCategory1 + rhs2;
            }

            if (columnListText.Contains(colStoreCategory2ID))
            {
                int ifr = columnListText.IndexOf(colStoreCategory2ID);
                string lhs2 = columnListText.Substring(0, ifr);
                string rhs2 = columnListText.Substring(ifr + colStoreCategory2ID.Length);

                string subqStoreCategory2 = "(SELECT Name FROM StoreCategories WHERE eBayUserID = lt.eBayUserID AND CategoryID = lt.Storefront_StoreCategory2ID) AS [Storefront_StoreCategory2ID]";

                columnListText = lhs2 + subqStoreCategory2 + rhs2;
            }

            //eBayUserIDAndStorefront_StoreCategoryID
            if (columnListText.Contains(ebayUserIDStorefront))
            {
                int ifr = columnListText.IndexOf(ebayUserIDStorefront);
                string lhs2 = columnListText.Substring(0, ifr);
                string rhs2 = columnListText.Substring(ifr + ebayUserIDStorefront.Length);

                // Like the site and theme column, this combined column is built from eBayUserID
                // and the store category id joined with a colon.
                string subqEBayUserIDStorefront = "(SELECT (eBayUserID + ':' + CONVERT(NVARCHAR(100), Storefront_StoreCategoryID))) AS [eBayUserIDAndStorefront_StoreCategoryID]";

                columnListText = lhs2 + subqEBayUserIDStorefront + rhs2;
            }

            //eBayUserIDAndStorefront_StoreCategory2ID
            if (columnListText.Contains(ebayUserIDStorefront2))
            {
                int ifr = columnListText.IndexOf(ebayUserIDStorefront2);
                string lhs2 = columnListText.Substring(0, ifr);
                string rhs2 = columnListText.Substring(ifr + ebayUserIDStorefront2.Length);

                string subqEBayUserIDStorefront2 = "(SELECT (eBayUserID + ':' + CONVERT(NVARCHAR(100), Storefront_StoreCategory2ID))) AS [eBayUserIDAndStorefront_StoreCategory2ID]";

                columnListText = lhs2 + subqEBayUserIDStorefront2 + rhs2;
            }

            //WLPaymentProfileID

            string colWLPaymentProfileID = listingTemplatesTablePrefix + ".WLPaymentProfileID";

            if (columnListText.Contains(colWLPaymentProfileID))
            {
                int ifr = columnListText.IndexOf(colWLPaymentProfileID);
                string lhs2 = columnListText.Substring(0, ifr);
                string rhs2 = columnListText.Substring(ifr + colWLPaymentProfileID.Length);

                // Shows the given name of the linked payment profile instead of its id. The
                // shipping and return profile blocks below work the same way against their own
                // profile tables.
                string subqWLPaymentProfileID = "(SELECT GivenName FROM eBayPaymentProfiles WHERE WLProfileID = lt.WLPaymentProfileID) AS [WLPaymentProfileID]";

                columnListText = lhs2 + subqWLPaymentProfileID + rhs2;
            }

            //WLShippingProfileID

            string colWLShippingProfileID = listingTemplatesTablePrefix + ".WLShippingProfileID";

            if (columnListText.Contains(colWLShippingProfileID))
            {
                int ifr = columnListText.IndexOf(colWLShippingProfileID);
                string lhs2 = columnListText.Substring(0, ifr);
                string rhs2 = columnListText.Substring(ifr + colWLShippingProfileID.Length);

                string subqWLShippingProfileID = "(SELECT GivenName FROM eBayShippingProfiles WHERE WLProfileID = lt.WLShippingProfileID) AS [WLShippingProfileID]";

                columnListText = lhs2 + subqWLShippingProfileID + rhs2;
            }

            //WLReturnProfileID

            string colWLReturnProfileID = listingTemplatesTablePrefix + ".WLReturnProfileID";

            if (columnListText.Contains(colWLReturnProfileID))
            {
                int ifr = columnListText.IndexOf(colWLReturnProfileID);
                string lhs2 = columnListText.Substring(0, ifr);
                string rhs2 = columnListText.Substring(ifr + colWLReturnProfileID.Length);

                string subqWLReturnProfileID = "(SELECT GivenName FROM eBayReturnPolicyProfiles WHERE WLProfileID = lt.WLReturnProfileID) AS [WLReturnProfileID]";

                columnListText = lhs2 + subqWLReturnProfileID + rhs2;
            }

            //CSId
            string colCSId = listingTemplatesTablePrefix + ".CSId";

            if (columnListText.Contains(colCSId))
            {
                var ifr = columnListText.IndexOf(colCSId);
                string lhs2 = columnListText.Substring(0, ifr);
                string rhs2 = columnListText.Substring(ifr + colCSId.Length);

                // Replaces the compatibility set id with that set's name, keeping CSId as the
                // column heading.
                var subqCSId = "(SELECT Name FROM CompatibilitySets WHERE CSId = lt.CSId) AS [CSId]";

                columnListText = lhs2 + subqCSId + rhs2;
            }

            //Height
            if (columnListText.Contains(packageHeightCol))
            {
                int ifr = columnListText.IndexOf(packageHeightCol);
                string lhs2 = columnListText.Substring(0, ifr);
                string rhs2 = columnListText.Substring(ifr + packageHeightCol.Length);

                // Picks the English or metric package height from the product row. Any other
                // MeasurementSystem value, including NULL, falls to the ELSE branch, because NULL
                // = 'English' is not true. Length, width and both weight columns below follow the
                // same rule.
                var measureHt = "(SELECT (CASE WHEN MeasurementSystem = 'English' THEN PackageHeight ELSE MetricPackageHeight END) FROM Products WHERE ProductID = p.ProductID) AS [Height]";

                columnListText = lhs2 + measureHt + rhs2;
            }

            //Length
            if (columnListText.Contains(packageLengthCol))
            {
                int ifr = columnListText.IndexOf(packageLengthCol);
                string lhs2 = columnListText.Substring(0, ifr);
                string rhs2 = columnListText.Substring(ifr + packageLengthCol.Length);

                var measureLength = "(SELECT (CASE WHEN MeasurementSystem = 'English' THEN PackageLength ELSE MetricPackageLength END) FROM Products WHERE ProductID = p.ProductID) AS [Length]";

                columnListText = lhs2 + measureLength + rhs2;
            }

            //Width
            if (columnListText.Contains(packageWidthCol))
            {
                int ifr = columnListText.IndexOf(packageWidthCol);
                string lhs2 = columnListText.Substring(0, ifr);
                string rhs2 = columnListText.Substring(ifr + packageWidthCol.Length);

                var measureWidth = "(SELECT (CASE WHEN MeasurementSystem = 'English' THEN PackageWidth ELSE MetricPackageWidth END) FROM Products WHERE ProductID = p.ProductID) AS [Width]";

                columnListText = lhs2 + measureWidth + rhs2;
            }

            //Weight (Major)
            if (columnListText.Contains(packageWeightMajorCol))
            {
                int ifr = columnListText.IndexOf(packageWeightMajorCol);
                string lhs2 = columnListText.Substring(0, ifr);
                string rhs2 = columnListText.Substring(ifr + packageWeightMajorCol.Length);

                var measureWeightMajor = "(SELECT (CASE WHEN MeasurementSystem = 'English' THEN WeightMajor ELSE MetricWeightMajor END) FROM Products WHERE ProductID = p.ProductID) AS [WeightMajor]";

                columnListText = lhs2 + measureWeightMajor + rhs2;
            }

            //Weight (Minor)
            if (columnListText.Contains(packageWeightMinorCol))
            {
                int ifr = columnListText.IndexOf(packageWeightMinorCol);
                string lhs2 = columnListText.Substring(0, ifr);
                string rhs2 = columnListText.Substring(ifr + packageWeightMinorCol.Length);

                var measureWeightMinor = "(SELECT (CASE WHEN MeasurementSystem = 'English' THEN WeightMinor ELSE MetricWeightMinor END) FROM Products WHERE ProductID = p.ProductID) AS [WeightMinor]";

                columnListText = lhs2 + measureWeightMinor + rhs2;
            }

            //Thumbnail_From_LocalPath
            if (columnListText.Contains(thumbnailFromLocalPathColumnName))
            {
                // This runs before the Thumbnail replacement because prefix.Thumbnail is the
                // opening part of prefix.Thumbnail_From_LocalPath. In the reverse order, the
                // shorter match would split the longer name and leave "_From_LocalPath" dangling.
                int ifr = columnListText.IndexOf(thumbnailFromLocalPathColumnName);
                string lhs2 = columnListText.Substring(0, ifr);
                string rhs2 = columnListText.Substring(ifr + thumbnailFromLocalPathColumnName.Length);

                string thumbnailLocalPath = picturesTablePrefix + ".LocalPath AS Thumbnail_From_LocalPath";

                columnListText = lhs2 + thumbnailLocalPath + rhs2;
            }

            //Thumbnail
            if (columnListText.Contains(thumbnailColumnName))
            {
                int ifr = columnListText.IndexOf(thumbnailColumnName);
                string lhs2 = columnListText.Substring(0, ifr);
                string rhs2 = columnListText.Substring(ifr + thumbnailColumnName.Length);

                // The Thumbnail column is filled from the picture's UploadedPath, while
                // Thumbnail_From_LocalPath above is filled from LocalPath.
                string thumbnail = picturesTablePrefix + ".UploadedPath AS Thumbnail";

                columnListText = lhs2 + thumbnail + rhs2;
            }

            // Counts down from 24 because PictureLoc1 is the opening part of PictureLoc10 through
            // PictureLoc19, and PictureLoc2 is the opening part of PictureLoc20 through
            // PictureLoc24. Replacing the longer names first means that, for example,
            // "PictureLoc12" is never matched as "PictureLoc1" followed by "2".
            for (int i = 24; i >= 1; i--)
            {
                string pictureLocColumnName = picturesTablePrefix + ".PictureLoc" + i;

                if (columnListText.Contains(pictureLocColumnName))
                {
                    int ifr = columnListText.IndexOf(pictureLocColumnName);
                    string lhs2 = columnListText.Substring(0, ifr);
                    string rhs2 = columnListText.Substring(ifr + pictureLocColumnName.Length);

                    // Slot i is the local path of the template's product picture at Sno i.
                    string pictureLoc = "(SELECT LocalPath FROM Pictures WHERE PictureID = (SELECT PictureID FROM ProductPictures WHERE ProductID = " + listingTemplatesTablePrefix + ".ProductID AND Sno = " + i + ")) AS PictureLoc" + i;

                    columnListText = lhs2 + pictureLoc + rhs2;
                }
            }

            // Holds where the next search starts. It moves past each inserted replacement so the
            // inserted text is never scanned again.
            int startIndexOfColMarker = 0;

            //Process one complete placeholder at a time
            while (true)
            {
                // Searches from the current position only, so placeholders already rewritten on
                // earlier passes are not found again.
                startIndexOfColMarker = columnListText.IndexOf($"{SharedNonUIConstantsType.CUSTOM_FIELD_START_MARKER}", startIndexOfColMarker);

                if (startIndexOfColMarker < 0) break;

                int endIndexOfColMarker = columnListText.IndexOf($"{SharedNonUIConstantsType.CUSTOM_FIELD_END_MARKER}", startIndexOfColMarker);

                // A start marker with no end marker after it ends the loop. That placeholder and
                // everything after it stay as they are.
                if (endIndexOfColMarker < 0) break;

                string lhs2 = columnListText.Substring(0, startIndexOfColMarker);
                string rhs2 = columnListText.Substring(endIndexOfColMarker + SharedNonUIConstantsType.CUSTOM_FIELD_END_MARKER.Length);

                // Takes the text between the markers, skipping one character after the start, so
                // this relies on the start marker being a single character. If the start marker
                // were longer, its remaining characters would end up in the name.
                string placeHolderText = columnListText.Substring(startIndexOfColMarker + 1, endIndexOfColMarker - startIndexOfColMarker - 1);
                int indexOfPeriod = placeHolderText.IndexOf(".");
                // Only the part after the first period is passed to
                // GetDBColumnNameForCustomFieldName. If there is no period, IndexOf returns -1 and
                // Substring(0) passes the whole text. For example, an inner text of "lt.Color"
                // passes "Color".
                string customFieldColumnName = BLManagerXXX.GetDBColumnNameForCustomFieldName(placeHolderText.Substring(indexOfPeriod + 1));
                // Custom fields are filled later from CFNamesAndValues, so here each one only
                // reserves an empty column under its database name.
                string placeholderColInfo = "(SELECT '') AS '" + customFieldColumnName + "'";

                //Replace the current occurrence
                columnListText = $"{lhs2}{placeholderColInfo}{rhs2}";

                //Skip over this occurrence
                startIndexOfColMarker = $"{lhs2}{placeholderColInfo}".Length;
            }

            //Do not need to add sub-queries if "*" is specified
            if (!columnListText.Contains("*"))
            {
                //It is necessary to include the CFNamesAndValues column so that custom field mapping works
                columnListText = $"{columnListText},{listingTemplatesTablePrefix}.CFNamesAndValues";
            }

            // Joins the rewritten column list to the listing-template FROM clause, passing on the
            // same includeItemSpecificsTable flag. The result ends in the always-true WHERE, so
            // callers can append "AND ..." conditions. CFNamesAndValues is appended above only
            // when the list contains no "*", and an asterisk anywhere in the list suppresses it.
            return $"SELECT {columnListText} {GetListingTemplatesViewSQLFromClause(includeItemSpecificsTable)}";
        }
    }
}
