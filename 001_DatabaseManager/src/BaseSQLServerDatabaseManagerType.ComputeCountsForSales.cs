#region Using Directives

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Threading;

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

		/// <summary>
		/// Same stage order and cancellation behaviour as ComputeCountsForListingTemplates, over
		/// Sales folders: system, Activity user-managed, Sales user-managed, parent roll-up, then
		/// rule-based. Only the rule-based loop returns on cancel. The earlier loops break, and the
		/// later stages still run.
		/// </summary>
		public void ComputeCountsForSales(CancellationToken? cancellationToken = null, String selectedSite = null, String selectedAccount = null,
			Int64? folderId = null, Boolean isSystem = false)
		{
			// Ensure we are considering all sites and this includes All as well
			String[] sites = (GetSettingValue(SettingNameEnum.DefaultSiteCodes.ToString()) + ",All").Split(",".ToCharArray());
			// Ensure we are considering all accounts and this includes all as well
			DataTable dtAccounts = GetAllSellerAccounts(false, false);
			// Pseudo-account "All" with no NewUserID, giving one all-accounts row per site.
			DataRow dr = dtAccounts.NewRow();
			dr["UserID"] = "All";
			dtAccounts.Rows.Add(dr);

			// Compute counts for system folders in Sales Management e.g. All, Removed From Ebay, Child Listing Templates etc.
			List<FolderDO> systemFolderList = BuildListOfSystemFoldersForSales(true);
			foreach (FolderDO systemFolder in systemFolderList)
			{
				if (cancellationToken != null)
				{
					// If this is a multiple record computation operation from the UI Management screen, we want to honor user's request to cancel this operation as needed
					if (cancellationToken.Value.IsCancellationRequested) { break; /*Cancel requested by the user */ }
				}

				// Throttling applies only when the action is from the UI Management screen when computing counts for all folders in Sales Management
				if ((folderId == null || isSystem == false || systemFolder.FolderId == folderId))
				{
					// With isSystem false, every system folder is recounted. folderId narrows only
					// the loops whose kind matches isSystem.
					ComputeCountOfSalesInSystemFolder(systemFolder, sites, dtAccounts, selectedSite, selectedAccount);
					ComputeCountOfSalesInSystemSubFolders(systemFolder, sites, dtAccounts, selectedSite, selectedAccount);
				}
			}

			List<FolderDO> allFolders = new List<FolderDO>();

			// Compute counts for user managed folders for Sales Management e.g. All, Removed From Ebay, Child Listing Templates etc.
			List<FolderDO> userManagedFolderList = GetAllUserManagedFolders(FolderTypeEnum.Activity, ViewTypeEnum.Sales);
			// allFolders takes every user-managed folder for the roll-up, filtered or not.
			// Rule-based folders are left out.
			allFolders.AddRange(userManagedFolderList);

			foreach (FolderDO userManagedFolder in userManagedFolderList)
			{
				if (cancellationToken != null)
				{
					// If this is a multiple record computation operation from the UI Management screen, we want to honor user's request to cancel this operation as needed
					if (cancellationToken.Value.IsCancellationRequested) { break; /*Cancel requested by the user */ }
				}

				// Throttling applies only when the action is from the UI Management screen when computing counts for all folders in Sales Management
				if ((folderId == null || isSystem == true || userManagedFolder.FolderId == folderId))
				{
					ComputeCountOfSalesInUserManagedFolder(userManagedFolder, sites, dtAccounts, selectedSite, selectedAccount);
					ComputeCountOfSalesInUserManagedSubFolders(userManagedFolder, sites, dtAccounts, selectedSite, selectedAccount);
				}
			}

			// Compute counts for user managed folders for Sales Management e.g. All, Removed From Ebay, Child Listing Templates etc.
			userManagedFolderList = GetAllUserManagedFolders(FolderTypeEnum.Sales, ViewTypeEnum.Sales);
			allFolders.AddRange(userManagedFolderList);

			foreach (FolderDO userManagedFolder in userManagedFolderList)
			{
				if (cancellationToken != null)
				{
					// If this is a multiple record computation operation from the UI Management screen, we want to honor user's request to cancel this operation as needed
					if (cancellationToken.Value.IsCancellationRequested) { break; /*Cancel requested by the user */ }
				}

				// Throttling applies only when the action is from the UI Management screen when computing counts for all folders in Sales Management
				if ((folderId == null || isSystem == true || userManagedFolder.FolderId == folderId))
				{
					ComputeCountOfSalesInUserManagedFolder(userManagedFolder, sites, dtAccounts, selectedSite, selectedAccount);
					ComputeCountOfSalesInUserManagedSubFolders(userManagedFolder, sites, dtAccounts, selectedSite, selectedAccount);
				}
			}

			// Update the counts for parent folders
			UpdateCountsForParentFolders(FolderTypeEnum.Order, allFolders, sites, dtAccounts, selectedSite, selectedAccount);

			// Compute counts for rule based folders for Sales Management e.g. All, Removed From Ebay, Child Listing Templates etc.
			userManagedFolderList = GetAllRuleBasedFolders(FolderTypeEnum.Sales, ViewTypeEnum.Sales);
			// Runs after the roll-up, over rule-based Sales folders.
			foreach (FolderDO userManagedFolder in userManagedFolderList)
			{
				if (cancellationToken != null)
				{
					// If this is a multiple record computation operation from the UI Management screen, we want to honor user's request to cancel this operation as needed
					if (cancellationToken.Value.IsCancellationRequested) { return; /*Cancel requested by the user */ }
				}

				// Throttling applies only when the action is from the UI Management screen when computing counts for all folders in Sales Management
				if ((folderId == null || isSystem == true || userManagedFolder.FolderId == folderId))
				{
					ComputeCountOfSalesInRuleBasedFolder(userManagedFolder, sites, dtAccounts, selectedSite, selectedAccount);
					ComputeCountOfSalesInRuleBasedSubFolders(userManagedFolder, sites, dtAccounts, selectedSite, selectedAccount);
				}
			}
		}

		/// <summary>
		/// Recounts one Sales system folder. With both site and account set, it takes the
		/// single-row path. A null sites or dtAccounts is reloaded without the "All" entries.
		/// </summary>
		public void ComputeCountOfSalesInSystemFolder(FolderDO systemFolder, String[] sites, DataTable dtAccounts, String selectedSite = null, String selectedAccount = null)
		{
			if (!String.IsNullOrWhiteSpace(selectedSite) && !String.IsNullOrWhiteSpace(selectedAccount)) { ComputeCountOfSalesInSystemFolderForSiteAndAccount(systemFolder, selectedSite, selectedAccount); return; }

			if (sites == null) { sites = GetSettingValue(SettingNameEnum.DefaultSiteCodes.ToString()).Split(",".ToCharArray()); }
			if (dtAccounts == null) { dtAccounts = GetAllSellerAccounts(false, false); }

			// Removed first, so the rows saved at the end replace the old ones.
			DeleteCountsForFolder(FolderTypeEnum.Sales, systemFolder.FolderId, true, selectedSite, selectedAccount);
			DataTable dtFilteredCounts = GetEmptyDataTable(TableNamesEnum.FolderCounts, "1 = 2");

			foreach (String siteCode in sites)
			{
				// Annoying but we need to consider any "Active" account for the filter computation
				// as if this were a generic API call that will not have selectedSite or selectedAccount
				if (String.IsNullOrWhiteSpace(selectedSite) || selectedSite == "All" || selectedSite == siteCode)
				{
					foreach (DataRow accountRow in dtAccounts.Rows)
					{
						String ebayUserId = accountRow["UserID"] as String;
						String newEbayUserId = accountRow["NewUserID"] as String;

						if (String.IsNullOrWhiteSpace(selectedAccount) || selectedAccount == "All" || selectedAccount == ebayUserId || (!String.IsNullOrWhiteSpace(newEbayUserId) && selectedAccount == newEbayUserId))
						{
							String sql = systemFolder.CountSQLStatement;

							String sql2 = TransformSqlConditionForSales(sql, siteCode, ebayUserId, null, true);
							DataTable dt = ExecuteSelectSQL(sql2);
							Int32 filterCount = Convert.ToInt32(dt.Rows[0][0]);

							// When the account also has a NewUserID, its count is added and the
							// row is stored under the new ID only. Example: 7 sales under UserID
							// plus 2 under NewUserID store Count 9 for NewUserID.
							if (!String.IsNullOrWhiteSpace(newEbayUserId))
							{
								ebayUserId = newEbayUserId;

								sql2 = TransformSqlConditionForSales(sql, siteCode, ebayUserId, null, true);
								dt = ExecuteSelectSQL(sql2);
								filterCount += Convert.ToInt32(dt.Rows[0][0]);
							}

							DataRow drCounts = dtFilteredCounts.NewRow();
							SetFieldValue(drCounts, "SiteCode", siteCode);
							SetFieldValue(drCounts, "eBayUserID", ebayUserId);
							SetFieldValue(drCounts, "FolderType", FolderTypeEnum.Sales.ToString());
							SetFieldValue(drCounts, "FolderID", systemFolder.FolderId);
							SetFieldValue(drCounts, "IsSystem", true);
							SetFieldValue(drCounts, "Count", filterCount);
							dtFilteredCounts.Rows.Add(drCounts);
						}
					}
				}
			}

			// One save per folder, after all site and account queries.
			SaveChanges(dtFilteredCounts, TableNamesEnum.FolderCounts.ToString());
		}

		/// <summary>
		/// Single-row path: one query, no NewUserID merge, and the row is keyed by the given site
		/// and account.
		/// </summary>
		public void ComputeCountOfSalesInSystemFolderForSiteAndAccount(FolderDO systemFolder, String selectedSite, String selectedAccount)
		{
			DeleteCountsForFolder(FolderTypeEnum.Sales, systemFolder.FolderId, true, selectedSite, selectedAccount);
			DataTable dtFilteredCounts = GetEmptyDataTable(TableNamesEnum.FolderCounts, "1 = 2");

			String sql = systemFolder.CountSQLStatement;

			String sql2 = TransformSqlConditionForSales(sql, selectedSite, selectedAccount, null, true);
			DataTable dt = ExecuteSelectSQL(sql2);
			Int32 filterCount = Convert.ToInt32(dt.Rows[0][0]);

			DataRow drCounts = dtFilteredCounts.NewRow();
			SetFieldValue(drCounts, "SiteCode", selectedSite);
			SetFieldValue(drCounts, "eBayUserID", selectedAccount);
			SetFieldValue(drCounts, "FolderType", FolderTypeEnum.Sales.ToString());
			SetFieldValue(drCounts, "FolderID", systemFolder.FolderId);
			SetFieldValue(drCounts, "IsSystem", true);
			SetFieldValue(drCounts, "Count", filterCount);
			dtFilteredCounts.Rows.Add(drCounts);

			SaveChanges(dtFilteredCounts, TableNamesEnum.FolderCounts.ToString());
		}

		private void ComputeCountOfSalesInSystemSubFolders(FolderDO systemFolder, String[] sites, DataTable dtAccounts, String selectedSite = null, String selectedAccount = null)
		{
			foreach (FolderDO systemSubFolder in systemFolder.SubFolders)
			{
				// Unlike the other subfolder walks here, this one checks ShutdownInitiated.
				// Returning skips the remaining siblings, and each outer level returns at its own
				// check, so the rest of the walk is skipped.
				if (ShutdownInitiated) { return; }

				ComputeCountOfSalesInSystemFolder(systemSubFolder, sites, dtAccounts, selectedSite, selectedAccount);
				ComputeCountOfSalesInSystemSubFolders(systemSubFolder, sites, dtAccounts, selectedSite, selectedAccount);
			}
		}
		#endregion
	}
}
