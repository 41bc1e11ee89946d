/*
 * Builds the trees of system folders that the UI shows for listing templates and for sales, held
 * in memory as FolderDO objects linked through their SubFolders lists. Each folder carries an ID,
 * title, display order and a where clause from the class's where-clause builders, with the same
 * text stored in both SQLStatement and CountSQLStatement so a folder's list and its count filter
 * the same way. The sales tree is built top-down: each private helper receives the parent it must
 * fill, adds its children with ParentFolderID pointing back, and some then call the helper for the
 * next level, so the call chain follows the tree's depth. Under sales, every clause below the root
 * also gets a test on the orders table's IsArchived column, qualified by the prefix from
 * GetTablePrefix. The buyer helper is the one place here that runs a query and turns its rows into
 * folders.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;

using Common;
using DataObject;
using GlobalData;
using eBayAPIManager.ebaySvc;

namespace DatabaseManager
{
    //---------------------------------------
    //	Methods that service Folder code
    //---------------------------------------
    public abstract partial class BaseSQLServerDatabaseManagerType : IDatabaseManager
    {
        #region API methods that service UI

        /// <summary>
        /// Returns a list whose only item is the "All Listing Templates" root with ID 1; every
        /// other folder hangs below it. The listing-template IDs are literal numbers rather than
        /// shared constants. When showAllFolders is false the root comes back with no subfolders,
        /// because both the un-archived and the archived branches are linked in only under that
        /// flag.
        /// </summary>
        public List<FolderDO> BuildListOfSystemFoldersForListingTemplates(bool showAllFolders)
        {
            List<FolderDO> folders = new List<FolderDO>();

            //add folder for All Listing Templates
            FolderDO AllListingTemplates = new FolderDO(FolderTypeEnum.ListingTemplates, ViewTypeEnum.ListingTemplates)
            {
                FolderId = 1,
                Title = "All Listing Templates",
                FolderType = FolderTypeEnum.ListingTemplates,
                IsSystem = true,
                DisplayOrder = 1,
                SQLStatement = GetCountOfListingTemplatesWhereClause(),
                CountSQLStatement = GetCountOfListingTemplatesWhereClause(),
                DateCreated = DateTime.UtcNow,
                ToolTip = "Click to display all listing templates"
            };

            //add folder for Un Archived Listing Templates
            FolderDO unArchivedListingTemplates = new FolderDO(FolderTypeEnum.ListingTemplates, ViewTypeEnum.ListingTemplates)
            {
                FolderId = 2,
                Title = "Un Archived",
                FolderType = FolderTypeEnum.ListingTemplates,
                IsSystem = true,
                DisplayOrder = 2,
                SQLStatement = GetCountOfUnArchivedListingTemplatesWhereClause(),
                CountSQLStatement = GetCountOfUnArchivedListingTemplatesWhereClause(),
                DateCreated = DateTime.UtcNow,
                ToolTip = "Click to display listing templates that have not been archived"
            };
            // Only this link places the un-archived folder in the returned tree. Its children
            // below are still built and added to it either way, but without this link the caller
            // never reaches them.
            if (showAllFolders)
            {
                AllListingTemplates.SubFolders.Add(unArchivedListingTemplates);
            }

            //add folder for Work in progress Listing Templates
            FolderDO workInProgressListingTemplates = new FolderDO(FolderTypeEnum.ListingTemplates, ViewTypeEnum.ListingTemplates)
            {
                FolderId = 8,
                Title = "Work in progress",
                FolderType = FolderTypeEnum.ListingTemplates,
                IsSystem = true,
                DisplayOrder = 3,
                SQLStatement = GetCountOfWorkInProgressTemplatesWhereClause(),
                CountSQLStatement = GetCountOfWorkInProgressTemplatesWhereClause(),
                DateCreated = DateTime.UtcNow,
                ToolTip = "Click to display listing templates that are still work in progress"
            };
            // Children of the un-archived folder go into SubFolders in this order: work in
            // progress, waiting to upload, submitted, submission errors, potential duplicates.
            unArchivedListingTemplates.SubFolders.Add(workInProgressListingTemplates);

            //add folder for Waiting to Upload Listing Templates
            FolderDO waitingToUploadListingTemplates = new FolderDO(FolderTypeEnum.ListingTemplates, ViewTypeEnum.ListingTemplates)
            {
                FolderId = 6,
                Title = "Waiting to Upload",
                FolderType = FolderTypeEnum.ListingTemplates,
                IsSystem = true,
                DisplayOrder = 3,
                SQLStatement = GetCountOfWaitingToUploadTemplatesWhereClause(),
                CountSQLStatement = GetCountOfWaitingToUploadTemplatesWhereClause(),
                DateCreated = DateTime.UtcNow,
                ToolTip = "Click to display listing templates waiting to upload"
            };
            unArchivedListingTemplates.SubFolders.Add(waitingToUploadListingTemplates);

            //add folder for Submitted Listing Templates
            FolderDO submittedListingTemplates = new FolderDO(FolderTypeEnum.ListingTemplates, ViewTypeEnum.ListingTemplates)
            {
                FolderId = 7,
                Title = "Submitted",
                FolderType = FolderTypeEnum.ListingTemplates,
                IsSystem = true,
                DisplayOrder = 4,
                SQLStatement = GetCountOfSubmittedTemplatesWhereClause(),
                CountSQLStatement = GetCountOfSubmittedTemplatesWhereClause(),
                DateCreated = DateTime.UtcNow,
                ToolTip = "Click to display listing templates that have already been submitted"
            };
            unArchivedListingTemplates.SubFolders.Add(submittedListingTemplates);

            //add folder for Submission Errors Listing Templates
            FolderDO submissionErrorsListingTemplates = new FolderDO(FolderTypeEnum.ListingTemplates, ViewTypeEnum.ListingTemplates)
            {
                FolderId = 10,
                Title = "Submission errors",
                FolderType = FolderTypeEnum.ListingTemplates,
                IsSystem = true,
                DisplayOrder = 5,
                SQLStatement = GetCountOfTemplatesHavingSubmissionErrorsWhereClause(),
                CountSQLStatement = GetCountOfTemplatesHavingSubmissionErrorsWhereClause(),
                DateCreated = DateTime.UtcNow,
                ToolTip = "Click to display those listing templates that eBay rejected due to one or more errors during submission" + SharedNonUIConstantsType.INSERT_ONE_BLANK_LINE + "Suggest, you either delete them or fix and resubmit them"
            };
            // The submission-errors tooltip is two sentences joined by INSERT_ONE_BLANK_LINE. It
            // is the only tooltip in this method built from a shared constant.
            unArchivedListingTemplates.SubFolders.Add(submissionErrorsListingTemplates);

            //add folder for Potential Duplicate Listing Templates
            FolderDO potentialDuplicateListingTemplates = new FolderDO(FolderTypeEnum.ListingTemplates, ViewTypeEnum.ListingTemplates)
            {
                FolderId = 5,
                Title = "Potential duplicates",
                FolderType = FolderTypeEnum.ListingTemplates,
                IsSystem = true,
                DisplayOrder = 2,
                SQLStatement = GetCountOfPotentialDuplicateTemplatesWhereClause(),
                CountSQLStatement = GetCountOfPotentialDuplicateTemplatesWhereClause(),
                DateCreated = DateTime.UtcNow,
                ToolTip = "Click to display listing templates that seem to be duplicates"
            };
            unArchivedListingTemplates.SubFolders.Add( potentialDuplicateListingTemplates);

            //add folder for Archived Listing Templates
            FolderDO archivedListingTemplates = new FolderDO(FolderTypeEnum.ListingTemplates, ViewTypeEnum.ListingTemplates)
            {
                FolderId = 4,
                Title = "Archived",
                FolderType = FolderTypeEnum.ListingTemplates,
                IsSystem = true,
                DisplayOrder = 3,
                SQLStatement = GetCountOfArchivedListingTemplatesWhereClause(),
                CountSQLStatement = GetCountOfArchivedListingTemplatesWhereClause(),
                DateCreated = DateTime.UtcNow,
                ToolTip = "Click to display listing templates that you have archived"
            };
            // The archived folder sits beside the un-archived folder directly under the root, not
            // inside it, and is also added only when showAllFolders is true. Example: with the
            // flag true, root 1 has children 2 and 4, and folder 2 holds 8, 6, 7, 10 and 5 in that
            // order.
            if (showAllFolders)
            {
                AllListingTemplates.SubFolders.Add(archivedListingTemplates);
            }

            // Only the root is placed in the list, so callers must walk SubFolders to reach any
            // other folder.
            folders.Add(AllListingTemplates);


            return folders;
        }

        /// <summary>
        /// Builds the sales tree. The root takes its ID from SYS_FOLDER_SL_ALL_SALES and uses the
        /// plain transactions clause with no archive test, so it covers archived and un-archived
        /// orders alike. Unlike the listing-template root, it has no tooltip.
        /// </summary>
        public List<FolderDO> BuildListOfSystemFoldersForSales(bool showAllFolders)
        {
            List<FolderDO> folders = new List<FolderDO>();

            //add folder for All Sales
            FolderDO allSales = new FolderDO(FolderTypeEnum.Sales, ViewTypeEnum.Sales)
            {
                FolderId = SharedNonUIConstantsType.SYS_FOLDER_SL_ALL_SALES,
                Title = "All Sales",
                FolderType = FolderTypeEnum.Sales,
                IsSystem = true,
                DisplayOrder = 1,
                SQLStatement = GetCountOfTransactionsWhereClause(),
                CountSQLStatement = GetCountOfTransactionsWhereClause(),
                DateCreated = DateTime.UtcNow
            };
            // The root goes into the list before its children are added. The list holds the same
            // object, so children added through the next call still appear under it.
            folders.Add(allSales);

            AddSubFoldersOfAllSales(allSales);

            return folders;
        }

        #endregion

        #region Private API methods

        /// <summary>
        /// Adds the un-archived and archived folders under the sales root, with ParentFolderID
        /// copied from the root's FolderId. It then expands only the un-archived branch, so the
        /// archived folder stays a leaf.
        /// </summary>
        private void AddSubFoldersOfAllSales(FolderDO allSales)
        {
            // The prefix names the Orders table in the IsArchived test appended below. Because
            // that test is joined with " AND ", each builder's clause must end in a condition that
            // can take another term.
            string tablePrefix = GetTablePrefix(TableNamesEnum.Orders);

            //add folder for Un Archived Orders
            FolderDO unArchivedSales = new FolderDO(FolderTypeEnum.Sales, ViewTypeEnum.Sales)
            {
                FolderId = SharedNonUIConstantsType.SYS_FOLDER_SL_ALL_UNARCHIVED_SALES,
                ParentFolderID = allSales.FolderId,
                Title = "Un-archived",
                FolderType = FolderTypeEnum.Sales,
                IsSystem = true,
                DisplayOrder = 1,
                SQLStatement = GetCountOfTransactionsWhereClause() + " AND " + tablePrefix + ".IsArchived = 'false'",
                CountSQLStatement = GetCountOfTransactionsWhereClause() + " AND " + tablePrefix + ".IsArchived = 'false'",
                DateCreated = DateTime.UtcNow
            };
            allSales.SubFolders.Add(unArchivedSales);

            // The archived folder starts from its own archived-orders clause rather than the
            // transactions clause used by its sibling. It then also requires IsArchived = 'true',
            // so an order appears here only when both conditions hold.
            FolderDO archivedSales = new FolderDO(FolderTypeEnum.Sales, ViewTypeEnum.Sales)
            {
                FolderId = SharedNonUIConstantsType.SYS_FOLDER_SL_ALL_ARCHIVED_SALES,
                ParentFolderID = allSales.FolderId,
                Title = "Archived",
                FolderType = FolderTypeEnum.Sales,
                IsSystem = true,
                DisplayOrder = 2,
                SQLStatement = GetCountOfArchivedOrdersWhereClause() + " AND " + tablePrefix + ".IsArchived = 'true'",
                CountSQLStatement = GetCountOfArchivedOrdersWhereClause() + " AND " + tablePrefix + ".IsArchived = 'true'",
                DateCreated = DateTime.UtcNow
            };
            allSales.SubFolders.Add(archivedSales);

            // The un-archived folder must already be in allSales.SubFolders, because its FolderId
            // is read as the children's ParentFolderID.
            AddSubFoldersOfUnArchivedSales(unArchivedSales);
        }

        /// <summary>
        /// Adds four status folders under un-archived sales with display orders 1 to 4: not paid
        /// and not shipped, paid and not shipped, paid and shipped, and reimbursed. Each clause
        /// repeats the IsArchived = 'false' test, because each folder stores its complete clause
        /// and nothing is taken from its parent's clause.
        /// </summary>
        private void AddSubFoldersOfUnArchivedSales(FolderDO UnArchivedFolderDO)
        {
            string tablePrefix = GetTablePrefix(TableNamesEnum.Orders);

            // Without arguments, the unpaid-unshipped builder returns the clause for all such
            // orders. The age and buyer folders further down call it with bounds or a buyer to
            // narrow it.
            FolderDO notPaidNotShippedSales = new FolderDO(FolderTypeEnum.Sales, ViewTypeEnum.Sales)
            {
                FolderId = SharedNonUIConstantsType.SYS_FOLDER_SL_NOT_PAID_NOT_SHIPPED,
                ParentFolderID = UnArchivedFolderDO.FolderId,
                Title = "Not Paid, Not Shipped",
                FolderType = FolderTypeEnum.Sales,
                IsSystem = true,
                DisplayOrder = 1,
                SQLStatement = GetCountOfAllUnPaidUnShippedOrdersWhereClause() + " AND " + tablePrefix + ".IsArchived = 'false'",
                CountSQLStatement = GetCountOfAllUnPaidUnShippedOrdersWhereClause() + " AND " + tablePrefix + ".IsArchived = 'false'",
                DateCreated = DateTime.UtcNow
            };
            UnArchivedFolderDO.SubFolders.Add(notPaidNotShippedSales);

            FolderDO paidNotShippedSales = new FolderDO(FolderTypeEnum.Sales, ViewTypeEnum.Sales)
            {
                FolderId = SharedNonUIConstantsType.SYS_FOLDER_SL_PAID_NOT_SHIPPED,
                ParentFolderID = UnArchivedFolderDO.FolderId,
                Title = "Paid, Not Shipped",
                FolderType = FolderTypeEnum.Sales,
                IsSystem = true,
                DisplayOrder = 2,
                SQLStatement = GetCountOfAllPaidUnShippedOrdersWhereClause() + " AND " + tablePrefix + ".IsArchived = 'false'",
                CountSQLStatement = GetCountOfAllPaidUnShippedOrdersWhereClause() + " AND " + tablePrefix + ".IsArchived = 'false'",
                DateCreated = DateTime.UtcNow
            };
            UnArchivedFolderDO.SubFolders.Add(paidNotShippedSales);

            FolderDO paidAndShippedSales = new FolderDO(FolderTypeEnum.Sales, ViewTypeEnum.Sales)
            {
                FolderId = SharedNonUIConstantsType.SYS_FOLDER_SL_PAID_AND_SHIPPED,
                ParentFolderID = UnArchivedFolderDO.FolderId,
                Title = "Paid & Shipped",
                FolderType = FolderTypeEnum.Sales,
                IsSystem = true,
                DisplayOrder = 3,
                SQLStatement = GetCountOfAllPaidAndShippedOrdersWhereClause() + " AND " + tablePrefix + ".IsArchived = 'false'",
                CountSQLStatement = GetCountOfAllPaidAndShippedOrdersWhereClause() + " AND " + tablePrefix + ".IsArchived = 'false'",
                DateCreated = DateTime.UtcNow
            };
            UnArchivedFolderDO.SubFolders.Add(paidAndShippedSales);

            FolderDO reimbursedSales = new FolderDO(FolderTypeEnum.Sales, ViewTypeEnum.Sales)
            {
                FolderId = SharedNonUIConstantsType.SYS_FOLDER_SL_REIMBURSED,
                ParentFolderID = UnArchivedFolderDO.FolderId,
                Title = "Reimbursed",
                FolderType = FolderTypeEnum.Sales,
                IsSystem = true,
                DisplayOrder = 4,
                SQLStatement = GetCountOfReimbursedOrdersWhereClause() + " AND " + tablePrefix + ".IsArchived = 'false'",
                CountSQLStatement = GetCountOfReimbursedOrdersWhereClause() + " AND " + tablePrefix + ".IsArchived = 'false'",
                DateCreated = DateTime.UtcNow
            };
            UnArchivedFolderDO.SubFolders.Add(reimbursedSales);

            // Only the two not-shipped folders are expanded further. Paid-and-shipped and
            // reimbursed stay leaves. The first call adds the age breakdown.
            AddSubFoldersOfNotPaidNotShipped(notPaidNotShippedSales);
            AddSubFoldersOfPaidNotShipped(paidNotShippedSales);
        }

        /// <summary>
        /// Adds a single "By Age" folder under not paid and not shipped. It uses exactly the same
        /// clause as its parent, so opening it lists the same orders, and the split by age lives
        /// only in its children.
        /// </summary>
        private void AddSubFoldersOfNotPaidNotShipped(FolderDO NotPaidNotShippedFolderDO)
        {
            string tablePrefix = GetTablePrefix(TableNamesEnum.Orders);

            FolderDO notPaidNotShippedSalesByAge = new FolderDO(FolderTypeEnum.Sales, ViewTypeEnum.Sales)
            {
                FolderId = SharedNonUIConstantsType.SYS_FOLDER_SL_BY_AGE,
                ParentFolderID = NotPaidNotShippedFolderDO.FolderId,
                Title = "By Age",
                FolderType = FolderTypeEnum.Sales,
                IsSystem = true,
                DisplayOrder = 1,
                SQLStatement = GetCountOfAllUnPaidUnShippedOrdersWhereClause() + " AND " + tablePrefix + ".IsArchived = 'false'",
                CountSQLStatement = GetCountOfAllUnPaidUnShippedOrdersWhereClause() + " AND " + tablePrefix + ".IsArchived = 'false'",
                DateCreated = DateTime.UtcNow
            };
            NotPaidNotShippedFolderDO.SubFolders.Add(notPaidNotShippedSalesByAge);

            // The By Age folder is already linked before its buckets are added, and its FolderId
            // becomes their ParentFolderID.
            AddSubFoldersOfNotPaidNotShippedByAge(notPaidNotShippedSalesByAge);
        }

        /// <summary>
        /// Splits un-archived, unpaid, unshipped orders into five age buckets. The last two
        /// arguments passed to the where-clause builder step by seven: 0-6, 7-13, 14-20 and 21-27,
        /// matching the week titles. The final bucket passes 28 with null as the second bound for
        /// "More than four weeks". Example: an age of 10 lies between 7 and 13, the "Between one
        /// and two weeks" pair.
        /// </summary>
        private void AddSubFoldersOfNotPaidNotShippedByAge(FolderDO NotPaidNotShippedByAgeFolderDO)
        {
            string tablePrefix = GetTablePrefix(TableNamesEnum.Orders);

            // The first three arguments (null, false, false) stay the same for every bucket; only
            // the two bounds change from one bucket to the next.
            FolderDO notPaidNotShippedSales1 = new FolderDO(FolderTypeEnum.Sales, ViewTypeEnum.Sales)
            {
                FolderId = SharedNonUIConstantsType.SYS_FOLDER_SL_BY_AGE_LT_WEEK,
                ParentFolderID = NotPaidNotShippedByAgeFolderDO.FolderId,
                Title = "Less than a week",
                FolderType = FolderTypeEnum.Sales,
                IsSystem = true,
                DisplayOrder = 1,
                SQLStatement = GetCountOfAllUnPaidUnShippedOrdersWhereClause(null, false, false, 0, 6) + " AND " + tablePrefix + ".IsArchived = 'false'",
                CountSQLStatement = GetCountOfAllUnPaidUnShippedOrdersWhereClause(null, false, false, 0, 6) + " AND " + tablePrefix + ".IsArchived = 'false'",
                DateCreated = DateTime.UtcNow
            };
            NotPaidNotShippedByAgeFolderDO.SubFolders.Add(notPaidNotShippedSales1);

            // Reusing the variable is harmless. The previous folder is already held by SubFolders,
            // and this assignment only points the name at a new object.
            notPaidNotShippedSales1 = new FolderDO(FolderTypeEnum.Sales, ViewTypeEnum.Sales)
            {
   
                FolderId = SharedNonUIConstantsType.SYS_FOLDER_SL_BY_AGE_BW_ONE_AND_TWO_WEEKS,
                ParentFolderID = NotPaidNotShippedByAgeFolderDO.FolderId,
                Title = "Between one and two weeks",
                FolderType = FolderTypeEnum.Sales,
                IsSystem = true,
                DisplayOrder = 2,
                SQLStatement = GetCountOfAllUnPaidUnShippedOrdersWhereClause(null, false, false, 7, 13) + " AND " + tablePrefix + ".IsArchived = 'false'",
                CountSQLStatement = GetCountOfAllUnPaidUnShippedOrdersWhereClause(null, false, false, 7, 13) + " AND " + tablePrefix + ".IsArchived = 'false'",
                DateCreated = DateTime.UtcNow
            };
            NotPaidNotShippedByAgeFolderDO.SubFolders.Add(notPaidNotShippedSales1);

            notPaidNotShippedSales1 = new FolderDO(FolderTypeEnum.Sales, ViewTypeEnum.Sales)
            {
                FolderId = SharedNonUIConstantsType.SYS_FOLDER_SL_BY_AGE_BW_TWO_AND_THREE_WEEKS,
                ParentFolderID = NotPaidNotShippedByAgeFolderDO.FolderId,
                Title = "Between two and three weeks",
                FolderType = FolderTypeEnum.Sales,
                IsSystem = true,
                DisplayOrder = 3,
                SQLStatement = GetCountOfAllUnPaidUnShippedOrdersWhereClause(null, false, false, 14, 20) + " AND " + tablePrefix + ".IsArchived = 'false'",
                CountSQLStatement = GetCountOfAllUnPaidUnShippedOrdersWhereClause(null, false, false, 14, 20) + " AND " + tablePrefix + ".IsArchived = 'false'",
                DateCreated = DateTime.UtcNow
            };
            NotPaidNotShippedByAgeFolderDO.SubFolders.Add(notPaidNotShippedSales1);

            notPaidNotShippedSales1 = new FolderDO(FolderTypeEnum.Sales, ViewTypeEnum.Sales)
            {
                FolderId = SharedNonUIConstantsType.SYS_FOLDER_SL_BY_AGE_BW_THREE_AND_FOUR_WEEKS,
                ParentFolderID = NotPaidNotShippedByAgeFolderDO.FolderId,
                Title = "Between three and four weeks",
                FolderType = FolderTypeEnum.Sales,
                IsSystem = true,
                DisplayOrder = 4,
                SQLStatement = GetCountOfAllUnPaidUnShippedOrdersWhereClause(null, false, false, 21, 27) + " AND " + tablePrefix + ".IsArchived = 'false'",
                CountSQLStatement = GetCountOfAllUnPaidUnShippedOrdersWhereClause(null, false, false, 21, 27) + " AND " + tablePrefix + ".IsArchived = 'false'",
                DateCreated = DateTime.UtcNow
            };
            NotPaidNotShippedByAgeFolderDO.SubFolders.Add(notPaidNotShippedSales1);

            // The null second bound leaves this bucket without an upper limit, so it picks up
            // every order from 28 onward.
            notPaidNotShippedSales1 = new FolderDO(FolderTypeEnum.Sales, ViewTypeEnum.Sales)
            {
                FolderId = SharedNonUIConstantsType.SYS_FOLDER_SL_BY_AGE_MORE_THAN_FOUR_WEEKS,
                ParentFolderID = NotPaidNotShippedByAgeFolderDO.FolderId,
                Title = "More than four weeks",
                FolderType = FolderTypeEnum.Sales,
                IsSystem = true,
                DisplayOrder = 5,
                SQLStatement = GetCountOfAllUnPaidUnShippedOrdersWhereClause(null, false, false, 28, null) + " AND " + tablePrefix + ".IsArchived = 'false'",
                CountSQLStatement = GetCountOfAllUnPaidUnShippedOrdersWhereClause(null, false, false, 28, null) + " AND " + tablePrefix + ".IsArchived = 'false'",
                DateCreated = DateTime.UtcNow
            };
            NotPaidNotShippedByAgeFolderDO.SubFolders.Add(notPaidNotShippedSales1);
        }

        /// <summary>
        /// Builds one child folder for each row returned by a buyer-grouped query. The set of
        /// children therefore reflects the data at the time of the call, and no children are added
        /// when the query returns no rows.
        /// </summary>
        private void AddSubFoldersOfNotPaidNotShippedByBuyer(FolderDO NotPaidNotShippedByBuyerFolderDO)
        {
            string tablePrefix = GetTablePrefix(TableNamesEnum.Orders);
            // The lookup query is grouped by buyer, so it spans unpaid, unshipped
            // orders of every buyer. Each returned row must carry a BuyerUserID column, and each
            // row becomes one folder.
            string executableSelectSQL = GetTransactionsViewCountSQL(null, true) + " AND " + GetCountOfAllUnPaidUnShippedOrdersWhereClause(groupByBuyerUserID: true);

            // Rows are processed in the order ExecuteSelectSQL returns them, and that order sets
            // both each child's DisplayOrder and its FolderId.
            DataTable buyerNamesDataTable = ExecuteSelectSQL(executableSelectSQL);
            // The counter starts at 0 and is incremented before use, so the first buyer gets 1 as
            // both display order and ID offset.
            int orderNumber = 0;

            // for each buyer, add a folder for orders
            foreach (DataRow row in buyerNamesDataTable.Rows)
            {
                ++orderNumber;

                // The as operator yields null instead of throwing when the cell is DBNull or not a
                // string. That null then becomes the folder title and is passed as buyerUserID.
                string aBuyerID = row["BuyerUserID"] as string;

                // Child IDs are the parent's ID times 1000 plus the row number; for example,
                // parent 12 gives 12001, 12002 and so on. IDs stay inside this parent's block only
                // up to 999 rows, since row 1000 would give (parent + 1) * 1000. Each child's
                // clause filters by its buyer and un-archived state without grouping.
                FolderDO notPaidNotShippedSales1 = new FolderDO(FolderTypeEnum.Sales, ViewTypeEnum.Sales)
                {
                    FolderId = (NotPaidNotShippedByBuyerFolderDO.FolderId * 1000) + orderNumber,
                    ParentFolderID = NotPaidNotShippedByBuyerFolderDO.FolderId,
                    Title = aBuyerID,
                    FolderType = FolderTypeEnum.Sales,
                    IsSystem = true,
                    DisplayOrder = orderNumber,
                    SQLStatement = GetCountOfAllUnPaidUnShippedOrdersWhereClause(buyerUserID: aBuyerID) + " AND " + tablePrefix + ".IsArchived = 'false'",
                    CountSQLStatement = GetCountOfAllUnPaidUnShippedOrdersWhereClause(buyerUserID: aBuyerID) + " AND " + tablePrefix + ".IsArchived = 'false'",
                    DateCreated = DateTime.UtcNow
                };
                // Each iteration builds a new FolderDO, so every buyer gets its own object in
                // SubFolders.
                NotPaidNotShippedByBuyerFolderDO.SubFolders.Add(notPaidNotShippedSales1);
            }
        }


        #endregion
    }
}
