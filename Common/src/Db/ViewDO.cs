/*
 * Each Create* factory chooses a view type and a name, turns lists of column names into columns
 * tagged with their source table through Columns, chains those lists with Concat, and passes the
 * result to CreateSystemView. CreateSystemView fixes the display order and applies the system
 * settings. Because the name arrays below are shared, every variant of a view type begins with the
 * same overview columns in the same order.
 */
using System.Collections.Generic;
using System.Linq;
using Common;

namespace DataObject
{
    /// <summary>
    /// A saved view of a grid (a row of Views and its ViewColumns). The Create* methods give the
    /// system views that a new database starts with.
    /// </summary>
    public class ViewDO
    {
        /// <summary>
        /// Seven columns that open every listing-template view; the extended variants add their own
        /// columns after these.
        /// </summary>
        private static readonly string[] ListingTemplateOverviewColumns = { "ListingTemplateID", "Title", "Site", "ListingType", "StartPrice", "Quantity", "eBayUserID" };
        /// <summary>
        /// Nine columns that open every listing view; its variants share them in the same way.
        /// </summary>
        private static readonly string[] ListingOverviewColumns = { "ListingID", "eBayItemID", "Title", "Site", "ListingStatus", "CurrentPrice", "QuantityAvailable", "StartTime", "EndTime" };
        /// <summary>
        /// Always tagged with the Products table, whichever view adds them.
        /// </summary>
        private static readonly string[] ProductIdentifierColumns = { "SKU", "UPC", "EAN", "ISBN", "MPN", "Brand" };
        /// <summary>
        /// These are concatenated onto the overview names before Columns runs, so they take the
        /// overview's own table, ListingTemplates or Listing, and not a table of their own.
        /// </summary>
        private static readonly string[] OptionColumns = { "ListingDuration", "ConditionDisplayName", "BestOfferEnabled", "PrivateListing" };

        public ViewTypeEnum ViewType { get; set; }

        public string ViewName { get; set; }

        public bool IsSystem { get; set; }

        public bool IsPublic { get; set; }

        public string CreatedBy { get; set; }

        /// <summary>
        /// How many of the first columns stay in place when the grid scrolls sideways.
        /// </summary>
        public int NumOfFrozenColumns { get; set; }

        /// <summary>
        /// The columns, in display order.
        /// </summary>
        public List<ViewColumnDO> ViewColumns { get; set; } = new List<ViewColumnDO>();

        public static ViewDO CreateListingTemplatesView_Overview()
        {
            return CreateSystemView(ViewTypeEnum.ListingTemplate, "Overview", Columns(TableNamesEnum.ListingTemplates, ListingTemplateOverviewColumns));
        }

        public static ViewDO CreateListingTemplatesView_OverviewWithProductIdentifiers()
        {
            // Seven template columns come first, then six product identifiers, so CreateSystemView
            // gives them display indexes 0 to 12 in that order.
            return CreateSystemView(ViewTypeEnum.ListingTemplate, "Overview with product identifiers",
                Columns(TableNamesEnum.ListingTemplates, ListingTemplateOverviewColumns).Concat(Columns(TableNamesEnum.Products, ProductIdentifierColumns)));
        }

        public static ViewDO CreateListingTemplatesView_OverviewWithOptions()
        {
            return CreateSystemView(ViewTypeEnum.ListingTemplate, "Overview with options",
                Columns(TableNamesEnum.ListingTemplates, ListingTemplateOverviewColumns.Concat(OptionColumns)));
        }

        public static ViewDO CreateListingTemplatesView_OverviewWithAutoListRuleDetails()
        {
            // The four rule columns are tagged with ListingTemplatesWithAutoListRule, not
            // ListingTemplates; display indexes run from 0 to 10.
            return CreateSystemView(ViewTypeEnum.ListingTemplate, "Overview with auto-list rule details",
                Columns(TableNamesEnum.ListingTemplates, ListingTemplateOverviewColumns).Concat(Columns(TableNamesEnum.ListingTemplatesWithAutoListRule,
                    new[] { "RuleID", "LastSuccessfulListingIDCreated", "LastDateOfExecution", "LastSubmissionError" })));
        }

        public static ViewDO CreateListingView_Overview()
        {
            return CreateSystemView(ViewTypeEnum.Listing, "Overview", Columns(TableNamesEnum.Listing, ListingOverviewColumns));
        }

        public static ViewDO CreateListingView_OverviewWithProductIdentifiers()
        {
            return CreateSystemView(ViewTypeEnum.Listing, "Overview with product identifiers",
                Columns(TableNamesEnum.Listing, ListingOverviewColumns).Concat(Columns(TableNamesEnum.Products, ProductIdentifierColumns)));
        }

        public static ViewDO CreateListingView_OverviewWithOptions()
        {
            return CreateSystemView(ViewTypeEnum.Listing, "Overview with options",
                Columns(TableNamesEnum.Listing, ListingOverviewColumns.Concat(OptionColumns)));
        }

        public static ViewDO CreateListingView_OverviewWithRuleDetails()
        {
            // Nine listing columns come first, then three from ListingRules, giving indexes 0 to
            // 11.
            return CreateSystemView(ViewTypeEnum.Listing, "Overview with rule details",
                Columns(TableNamesEnum.Listing, ListingOverviewColumns).Concat(Columns(TableNamesEnum.ListingRules, new[] { "RuleID", "ExecutionTime", "ExecutionStatus" })));
        }

        public static ViewDO CreateTransactionView_Overview()
        {
            // Seven Transactions columns come first, then BuyerUserID and PaidTime from Orders,
            // giving display indexes 0 to 8.
            return CreateSystemView(ViewTypeEnum.Transaction, "Overview",
                Columns(TableNamesEnum.Transactions, new[] { "OrderLineItemID", "ItemID", "TransactionID", "OrderID", "CreatedDate", "QuantityPurchased", "TransactionPrice" })
                .Concat(Columns(TableNamesEnum.Orders, new[] { "BuyerUserID", "PaidTime" })));
        }

        public static ViewDO CreateAmznTransactionView_Overview()
        {
            // Filed under ViewTypeEnum.AmznListing: one AmznListing column, then SellerId and
            // MarketplaceId from AmznOrder.
            return CreateSystemView(ViewTypeEnum.AmznListing, "Overview",
                Columns(TableNamesEnum.AmznListing, new[] { "AmznOrderItemId" }).Concat(Columns(TableNamesEnum.AmznOrder, new[] { "SellerId", "MarketplaceId" })));
        }

        /// <summary>
        /// Select is deferred, so each enumeration makes new ViewColumnDO objects; DisplayIndex
        /// stays unset until CreateSystemView turns the sequence into a list.
        /// </summary>
        private static IEnumerable<ViewColumnDO> Columns(TableNamesEnum table, IEnumerable<string> columnNames)
        {
            return columnNames.Select(columnName => new ViewColumnDO { TableName = table, ColumnName = columnName });
        }

        private static ViewDO CreateSystemView(ViewTypeEnum viewType, string viewName, IEnumerable<ViewColumnDO> columns)
        {
            // ToList runs the deferred sequence once, so the indexes below are written into the
            // very objects the view keeps. Enumerating the original sequence again would make
            // fresh, unnumbered columns.
            List<ViewColumnDO> viewColumns = columns.ToList();
            for (int i = 0; i < viewColumns.Count; i++)
            {
                viewColumns[i].DisplayIndex = i;
            }

            // Every view built here is system and public, created by System, with
            // NumOfFrozenColumns 1, even when the column list is empty.
            return new ViewDO
            {
                ViewType = viewType,
                ViewName = viewName,
                IsSystem = true,
                IsPublic = true,
                CreatedBy = "System",
                NumOfFrozenColumns = 1,
                ViewColumns = viewColumns
            };
        }
    }
}
