/*
 * Recomputes the stored count of one rule-based folder for a given site and account. It deletes
 * that folder's MIXED count rows, runs the folder's stored count query limited to rows without a
 * BaseListingID, and saves one new FolderCounts row. A private helper walks the subfolder tree.
 */
#region Using Directives

using System;
using System.Collections.Concurrent;
using System.Data;

using Common;
using DataObject;
using GlobalData;

using static GlobalData.MainWindowViewModel;

#endregion

namespace DatabaseManager
{
	public abstract partial class BaseSQLServerDatabaseManagerType
	{
		#region Public Methods

		public void ComputeCountOfListingsInRuleBasedFolderForSiteAndAccount(FolderDO ruleBasedFolder, String selectedSite, String selectedAccount)
		{
			// The old rows are deleted first so the saved row replaces the folder's existing count
			// instead of adding another.
			DeleteCountsForFolder(FolderTypeEnum.MIXED, ruleBasedFolder.FolderId, false, selectedSite, selectedAccount);
			// The always-false filter "1 = 2" returns no rows but keeps the FolderCounts schema,
			// so new rows can be built and saved.
			DataTable dtFilteredCounts = GetEmptyDataTable(TableNamesEnum.FolderCounts, "1 = 2");

			String sql2 = GetValue<String>(GetFolderByID(ruleBasedFolder.FolderId).Rows[0], "CountSQLStatement");
			sql2 += " AND (BaseListingID IS NULL)";

			String sql3 = TransformSqlConditionForListings(sql2, selectedSite, selectedAccount, null, true);

			DataTable dt2 = ExecuteSelectSQL(sql3);
			// The first column of the first result row is the count; a query that returns no rows
			// makes Rows[0] throw.
			Int32 vpAllersCount = Convert.ToInt32(dt2.Rows[0][0]);

			DataRow drCounts = dtFilteredCounts.NewRow();
			SetFieldValue(drCounts, "SiteCode", selectedSite);
			SetFieldValue(drCounts, "eBayUserID", selectedAccount);
			SetFieldValue(drCounts, "FolderType", FolderTypeEnum.MIXED.ToString());
			SetFieldValue(drCounts, "FolderID", ruleBasedFolder.FolderId);
			SetFieldValue(drCounts, "IsSystem", false);
			SetFieldValue(drCounts, "Count", vpAllersCount);
			dtFilteredCounts.Rows.Add(drCounts);

			SaveChanges(dtFilteredCounts, TableNamesEnum.FolderCounts.ToString());
		}

		#endregion

		#region Private Methods

		private void ComputeCountOfListingsInRuleBasedSubFolders(FolderDO ruleBasedFolder, String[] sites, DataTable dtAccounts, String selectedSite = null, String selectedAccount = null)
		{
			foreach (FolderDO ruleBasedSubFolder in ruleBasedFolder.SubFolders)
			{
				// Each subfolder is counted, then its own subfolders, so the whole tree is covered
				// depth-first.
				ComputeCountOfListingsInRuleBasedFolder(ruleBasedSubFolder, sites, dtAccounts, selectedSite, selectedAccount);
				ComputeCountOfListingsInRuleBasedSubFolders(ruleBasedSubFolder, sites, dtAccounts, selectedSite, selectedAccount);
			}
		}
		#endregion
	}
}
