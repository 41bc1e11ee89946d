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
		/// Recounts every listing-template folder in a fixed order: system folders, Activity
		/// user-managed folders, ListingTemplate user-managed folders, the parent roll-up, then
		/// rule-based folders. Cancelling in one of the first three loops only leaves that loop, so
		/// the next stages still run, including the roll-up. Cancelling in the rule-based loop
		/// returns at once.
		/// </summary>
		public void ComputeCountsForListingTemplates(CancellationToken? cancellationToken = null, String selectedSite = null, String selectedAccount = null,
			Int64? folderId = null, Boolean isSystem = false)
		{
			// Ensure we are considering all sites and this includes All as well
			String[] sites = (GetSettingValue(SettingNameEnum.DefaultSiteCodes.ToString()) + ",All").Split(",".ToCharArray());
			// Ensure we are considering all accounts and this includes all as well
			DataTable dtAccounts = GetAllSellerAccounts(false, false);
			// Adds a pseudo-account "All" so the loops below also produce an all-accounts row. Its
			// NewUserID stays unset and reads as null, so only one query runs for it.
			DataRow dr = dtAccounts.NewRow();
			dr["UserID"] = "All";
			dtAccounts.Rows.Add(dr);

			// Compute counts for system folders in Listing Templates e.g. All, Removed From Ebay, Child Listing Templates etc.
			List<FolderDO> systemFolderList = BuildListOfSystemFoldersForListingTemplates(true);
			foreach (FolderDO systemFolder in systemFolderList)
			{
				// Cancellation is checked only between top-level folders. Once a folder's subtree
				// has started, it is always finished.
				if (cancellationToken != null)
				{
					// If this is a multiple record computation operation from the UI Management screen, we want to honor user's request to cancel this operation as needed
					if (cancellationToken.Value.IsCancellationRequested) { break; /*Cancel requested by the user */ }
				}

				// Throttling applies only when the action is from the UI Management screen when computing counts for all folders in Listing Templates
				if ((folderId == null || isSystem == false || systemFolder.FolderId == folderId))
				{
					// folderId only narrows the loops whose kind matches isSystem. With isSystem
					// false, every system folder is still recounted. With isSystem true, every
					// user-managed and rule-based folder is. A null folderId recounts everything.
					ComputeCountOfListingTemplatesInSystemFolder(systemFolder, sites, dtAccounts, selectedSite, selectedAccount);
					ComputeCountOfListingTemplatesInSystemSubFolders(systemFolder, sites, dtAccounts, selectedSite, selectedAccount);
				}
			}

			// Collects every user-managed folder of both types for the roll-up, whether or not it
			// was recounted or its loop was cancelled. Rule-based folders are never added.
			List<FolderDO> allFolders = new List<FolderDO>();

			// Compute counts for user managed folders for Listing Templates e.g. All, Removed From Ebay, Child Listing Templates etc.
			List<FolderDO> userManagedFolderList = GetAllUserManagedFolders(FolderTypeEnum.Activity, ViewTypeEnum.ListingTemplatesSummary);
			allFolders.AddRange(userManagedFolderList);

			foreach (FolderDO userManagedFolder in userManagedFolderList)
			{
				if (cancellationToken != null)
				{
					// If this is a multiple record computation operation from the UI Management screen, we want to honor user's request to cancel this operation as needed
					if (cancellationToken.Value.IsCancellationRequested) { break; /*Cancel requested by the user */ }
				}

				// Throttling applies only when the action is from the UI Management screen when computing counts for all folders in Listing Templates
				if ((folderId == null || isSystem == true || userManagedFolder.FolderId == (Int64)folderId))
				{
					ComputeCountOfListingTemplatesInUserManagedFolder(userManagedFolder, sites, dtAccounts, selectedSite, selectedAccount);
					ComputeCountOfListingTemplatesInUserManagedSubFolders(userManagedFolder, sites, dtAccounts, selectedSite, selectedAccount);
				}
			}

			// Compute counts for user managed folders for Listing Templates
			userManagedFolderList = GetAllUserManagedFolders(FolderTypeEnum.ListingTemplate, ViewTypeEnum.ListingTemplatesSummary);
			allFolders.AddRange(userManagedFolderList);

			// Same as the Activity loop, over user-managed folders of type ListingTemplate.
			foreach (FolderDO userManagedFolder in userManagedFolderList)
			{
				if (cancellationToken != null)
				{
					// If this is a multiple record computation operation from the UI Management screen, we want to honor user's request to cancel this operation as needed
					if (cancellationToken.Value.IsCancellationRequested) { break; /*Cancel requested by the user */ }
				}

				// Throttling applies only when the action is from the UI Management screen when computing counts for all folders in Listing Templates
				if ((folderId == null || isSystem == true || userManagedFolder.FolderId == (Int64)folderId))
				{
					ComputeCountOfListingTemplatesInUserManagedFolder(userManagedFolder, sites, dtAccounts, selectedSite, selectedAccount);
					ComputeCountOfListingTemplatesInUserManagedSubFolders(userManagedFolder, sites, dtAccounts, selectedSite, selectedAccount);
				}
			}

			// Update the counts for parent folders
			UpdateCountsForParentFolders(FolderTypeEnum.ListingTemplate, allFolders, sites, dtAccounts, selectedSite, selectedAccount);

			// Compute counts for rule based folders for Listing Templates e.g. All, Removed From Ebay, Child Listing Templates etc.
			userManagedFolderList = GetAllRuleBasedFolders(FolderTypeEnum.ListingTemplate, ViewTypeEnum.ListingTemplatesSummary);

			// Despite the variable's name, this list holds rule-based folders. It runs after the
			// parent roll-up, and these folders are not in allFolders.
			foreach (FolderDO userManagedFolder in userManagedFolderList)
			{
				if (cancellationToken != null)
				{
					// If this is a multiple record computation operation from the UI Management screen, we want to honor user's request to cancel this operation as needed
					if (cancellationToken.Value.IsCancellationRequested) { return; /*Cancel requested by the user */ }
				}

				// Throttling applies only when the action is from the UI Management screen when computing counts for all folders in Listing Templates
				if ((folderId == null || isSystem == true || userManagedFolder.FolderId == (Int64)folderId))
				{
					ComputeCountOfListingTemplatesInRuleBasedFolder(userManagedFolder, sites, dtAccounts, selectedSite, selectedAccount);
					ComputeCountOfListingTemplatesInRuleBasedSubFolders(userManagedFolder, sites, dtAccounts, selectedSite, selectedAccount);
				}
			}
		}

		/// <summary>
		/// Recounts one system folder. With both a site and an account given, it stores a single
		/// row through the ForSiteAndAccount path. Otherwise it writes one row per matching site
		/// and account, and a blank or "All" selection matches every site or account. A null sites
		/// or dtAccounts is reloaded here without the "All" entries the callers add.
		/// </summary>
		public void ComputeCountOfListingTemplatesInSystemFolder(FolderDO systemFolder, String[] sites, DataTable dtAccounts, String selectedSite = null, String selectedAccount = null)
		{
			if (!String.IsNullOrWhiteSpace(selectedSite) && !String.IsNullOrWhiteSpace(selectedAccount)) { ComputeCountOfListingTemplatesInSystemFolderForSiteAndAccount(systemFolder, selectedSite, selectedAccount); return; }

			if (sites == null) { sites = GetSettingValue(SettingNameEnum.DefaultSiteCodes.ToString()).Split(",".ToCharArray()); }
			if (dtAccounts == null) { dtAccounts = GetAllSellerAccounts(false, false); }

			// Existing rows for this folder are removed first, so the rows saved below replace
			// them instead of adding duplicates.
			DeleteCountsForFolder(FolderTypeEnum.ListingTemplate, systemFolder.FolderId, true, selectedSite, selectedAccount);
			DataTable dtFilteredCounts = GetEmptyDataTable(TableNamesEnum.FolderCounts, "1 = 2");

			foreach (String siteCode in sites)
			{
				// Annoying but we need to consider any "Active" account for the filter computation
				// as if this were a generic API call that will not have selectedSite or selectedAccount
				if (String.IsNullOrWhiteSpace(selectedSite) || selectedSite == "All" || selectedSite == siteCode)
				{
					foreach (DataRow accountRow in dtAccounts.Rows)
					{
						// An account with a NewUserID is counted under both IDs and stored as one
						// row under the new ID. Example: 12 templates under UserID and 3 under
						// NewUserID give one row with Count 15 keyed by NewUserID.
						String ebayUserId = accountRow["UserID"] as String;
						String newEbayUserId = accountRow["NewUserID"] as String;

						// A selected account matches a row by either its UserID or its NewUserID.
						if (String.IsNullOrWhiteSpace(selectedAccount) || selectedAccount == "All" || selectedAccount == ebayUserId || (!String.IsNullOrWhiteSpace(newEbayUserId) && selectedAccount == newEbayUserId))
						{
							String sql = systemFolder.CountSQLStatement;

							String sql2 = TransformSqlConditionForListingTemplates(sql, siteCode, ebayUserId, null, true);
							DataTable dt = ExecuteSelectSQL(sql2);
							// The count query must return at least one row, and its first column
							// is taken as the count.
							Int32 filterCount = Convert.ToInt32(dt.Rows[0][0]);

							if (!String.IsNullOrWhiteSpace(newEbayUserId))
							{
								ebayUserId = newEbayUserId;

								sql2 = TransformSqlConditionForListingTemplates(sql, siteCode, ebayUserId, null, true);
								dt = ExecuteSelectSQL(sql2);
								filterCount += Convert.ToInt32(dt.Rows[0][0]);
							}

							DataRow drCounts = dtFilteredCounts.NewRow();
							SetFieldValue(drCounts, "SiteCode", siteCode);
							SetFieldValue(drCounts, "eBayUserID", ebayUserId);
							SetFieldValue(drCounts, "FolderType", FolderTypeEnum.ListingTemplate.ToString());
							SetFieldValue(drCounts, "FolderID", systemFolder.FolderId);
							SetFieldValue(drCounts, "IsSystem", true);
							SetFieldValue(drCounts, "Count", filterCount);
							dtFilteredCounts.Rows.Add(drCounts);
						}
					}
				}
			}

			// All rows for this folder are saved in one call, after every query has run.
			SaveChanges(dtFilteredCounts, TableNamesEnum.FolderCounts.ToString());
		}

		/// <summary>
		/// Single-row path: one query for exactly the given site and account, with no NewUserID
		/// merge. The row is keyed by the values passed in.
		/// </summary>
		public void ComputeCountOfListingTemplatesInSystemFolderForSiteAndAccount(FolderDO systemFolder, String selectedSite, String selectedAccount)
		{
			DeleteCountsForFolder(FolderTypeEnum.ListingTemplate, systemFolder.FolderId, true, selectedSite, selectedAccount);
			DataTable dtFilteredCounts = GetEmptyDataTable(TableNamesEnum.FolderCounts, "1 = 2");

			String sql = systemFolder.CountSQLStatement;

			String sql2 = TransformSqlConditionForListingTemplates(sql, selectedSite, selectedAccount, null, true);

			DataTable dt = ExecuteSelectSQL(sql2);
			Int32 templatesCount = Convert.ToInt32(dt.Rows[0][0]);

			DataRow drCounts = dtFilteredCounts.NewRow();
			SetFieldValue(drCounts, "SiteCode", selectedSite);
			SetFieldValue(drCounts, "eBayUserID", selectedAccount);
			SetFieldValue(drCounts, "FolderType", FolderTypeEnum.ListingTemplate.ToString());
			SetFieldValue(drCounts, "FolderID", systemFolder.FolderId);
			SetFieldValue(drCounts, "IsSystem", true);
			SetFieldValue(drCounts, "Count", templatesCount);
			dtFilteredCounts.Rows.Add(drCounts);

			SaveChanges(dtFilteredCounts, TableNamesEnum.FolderCounts.ToString());
		}

		/// <summary>
		/// Depth-first over the whole subtree. Each subfolder deletes and saves its own rows.
		/// </summary>
		private void ComputeCountOfListingTemplatesInSystemSubFolders(FolderDO systemFolder, String[] sites, DataTable dtAccounts, String selectedSite = null, String selectedAccount = null)
		{
			foreach (FolderDO systemSubFolder in systemFolder.SubFolders)
			{
				ComputeCountOfListingTemplatesInSystemFolder(systemSubFolder, sites, dtAccounts, selectedSite, selectedAccount);
				ComputeCountOfListingTemplatesInSystemSubFolders(systemSubFolder, sites, dtAccounts, selectedSite, selectedAccount);
			}
		}

		/// <summary>
		/// Same per-site, per-account scheme as the system version. Membership comes from
		/// FolderContents rather than a stored count statement, and rows are stored with IsSystem
		/// false.
		/// </summary>
		public void ComputeCountOfListingTemplatesInUserManagedFolder(FolderDO userManagedFolder, String[] sites, DataTable dtAccounts, String selectedSite = null, String selectedAccount = null)
		{
			if (!String.IsNullOrWhiteSpace(selectedSite) && !String.IsNullOrWhiteSpace(selectedAccount)) { ComputeCountOfListingTemplatesInUserManagedFolderForSiteAndAccount(userManagedFolder, selectedSite, selectedAccount); return; }

			if (sites == null) { sites = GetSettingValue(SettingNameEnum.DefaultSiteCodes.ToString()).Split(",".ToCharArray()); }
			if (dtAccounts == null) { dtAccounts = GetAllSellerAccounts(false, false); }

			DeleteCountsForFolder(FolderTypeEnum.ListingTemplate, userManagedFolder.FolderId, false, selectedSite, selectedAccount);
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
							// Folder membership is the FolderContents rows of content type
							// ListingTemplate for this folder, matched against
							// lt.ListingTemplateID, counting only rows whose ContentID is numeric.
							// Archived templates are not counted.
							String sql = $@"lt.IsArchived = 'false' AND lt.ListingTemplateID IN (SELECT ContentID FROM {TableNamesEnum.FolderContents} WHERE ContentType = '{ContentTypeEnum.ListingTemplate}' AND FolderID = {userManagedFolder.FolderId} AND IsNumeric(ContentID) = 1)";

							String sql2 = TransformSqlConditionForListingTemplates(sql, siteCode, ebayUserId, null, true);

							DataTable dt = ExecuteSelectSQL(sql2);
							Int32 filterCount = Convert.ToInt32(dt.Rows[0][0]);

							if (!String.IsNullOrWhiteSpace(newEbayUserId))
							{
								ebayUserId = newEbayUserId;

								sql2 = TransformSqlConditionForListingTemplates(sql, siteCode, ebayUserId, null, true);

								dt = ExecuteSelectSQL(sql2);
								filterCount += Convert.ToInt32(dt.Rows[0][0]);
							}

							DataRow drCounts = dtFilteredCounts.NewRow();
							SetFieldValue(drCounts, "SiteCode", siteCode);
							SetFieldValue(drCounts, "eBayUserID", ebayUserId);
							SetFieldValue(drCounts, "FolderType", FolderTypeEnum.ListingTemplate.ToString());
							SetFieldValue(drCounts, "FolderID", userManagedFolder.FolderId);
							SetFieldValue(drCounts, "IsSystem", false);
							SetFieldValue(drCounts, "Count", filterCount);
							dtFilteredCounts.Rows.Add(drCounts);
						}
					}
				}
			}

			SaveChanges(dtFilteredCounts, TableNamesEnum.FolderCounts.ToString());
		}

		/// <summary>
		/// Single-row path for one site and account, with no NewUserID merge.
		/// </summary>
		public void ComputeCountOfListingTemplatesInUserManagedFolderForSiteAndAccount(FolderDO userManagedFolder, String selectedSite, String selectedAccount)
		{
			DeleteCountsForFolder(FolderTypeEnum.ListingTemplate, userManagedFolder.FolderId, false, selectedSite, selectedAccount);
			DataTable dtFilteredCounts = GetEmptyDataTable(TableNamesEnum.FolderCounts, "1 = 2");

			String sql = $@"lt.IsArchived = 'false' AND lt.ListingTemplateID IN (SELECT ContentID FROM {TableNamesEnum.FolderContents} WHERE ContentType = '{ContentTypeEnum.ListingTemplate}' AND FolderID = {userManagedFolder.FolderId} AND IsNumeric(ContentID) = 1)";

			String sql2 = TransformSqlConditionForListingTemplates(sql, selectedSite, selectedAccount, null, true);

			DataTable dt = ExecuteSelectSQL(sql2);
			Int32 templatesCount = Convert.ToInt32(dt.Rows[0][0]);

			DataRow drCounts = dtFilteredCounts.NewRow();
			SetFieldValue(drCounts, "SiteCode", selectedSite);
			SetFieldValue(drCounts, "eBayUserID", selectedAccount);
			SetFieldValue(drCounts, "FolderType", FolderTypeEnum.ListingTemplate.ToString());
			SetFieldValue(drCounts, "FolderID", userManagedFolder.FolderId);
			SetFieldValue(drCounts, "IsSystem", false);
			SetFieldValue(drCounts, "Count", templatesCount);
			dtFilteredCounts.Rows.Add(drCounts);

			SaveChanges(dtFilteredCounts, TableNamesEnum.FolderCounts.ToString());
		}

		/// <summary>
		/// Depth-first: each subfolder is counted before its own children.
		/// </summary>
		private void ComputeCountOfListingTemplatesInUserManagedSubFolders(FolderDO userManagedFolder, String[] sites, DataTable dtAccounts, String selectedSite = null, String selectedAccount = null)
		{
			foreach (FolderDO userManagedSubFolder in userManagedFolder.SubFolders)
			{
				ComputeCountOfListingTemplatesInUserManagedFolder(userManagedSubFolder, sites, dtAccounts, selectedSite, selectedAccount);
				ComputeCountOfListingTemplatesInUserManagedSubFolders(userManagedSubFolder, sites, dtAccounts, selectedSite, selectedAccount);
			}
		}

		/// <summary>
		/// Rule-based version. The condition is the CountSQLStatement held on the FolderDO, run
		/// once per matching site and account with the same NewUserID merge.
		/// </summary>
		public void ComputeCountOfListingTemplatesInRuleBasedFolder(FolderDO ruleBasedFolder, String[] sites, DataTable dtAccounts, String selectedSite = null, String selectedAccount = null)
		{
			if (!String.IsNullOrWhiteSpace(selectedSite) && !String.IsNullOrWhiteSpace(selectedAccount)) { ComputeCountOfListingTemplatesInRuleBasedFolderForSiteAndAccount(ruleBasedFolder, selectedSite, selectedAccount); return; }

			if (sites == null) { sites = GetSettingValue(SettingNameEnum.DefaultSiteCodes.ToString()).Split(",".ToCharArray()); }
			if (dtAccounts == null) { dtAccounts = GetAllSellerAccounts(false, false); }

			DeleteCountsForFolder(FolderTypeEnum.ListingTemplate, ruleBasedFolder.FolderId, false, selectedSite, selectedAccount);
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
							String sql = ruleBasedFolder.CountSQLStatement;
							String sql2 = TransformSqlConditionForListingTemplates(sql, siteCode, ebayUserId, null, true);

							DataTable dt = ExecuteSelectSQL(sql2);
							Int32 filterCount = Convert.ToInt32(dt.Rows[0][0]);

							if (!String.IsNullOrWhiteSpace(newEbayUserId))
							{
								ebayUserId = newEbayUserId;

								sql2 = TransformSqlConditionForListingTemplates(sql, siteCode, ebayUserId, null, true);

								dt = ExecuteSelectSQL(sql2);
								filterCount += Convert.ToInt32(dt.Rows[0][0]);
							}

							DataRow drCounts = dtFilteredCounts.NewRow();
							SetFieldValue(drCounts, "SiteCode", siteCode);
							SetFieldValue(drCounts, "eBayUserID", ebayUserId);
							SetFieldValue(drCounts, "FolderType", FolderTypeEnum.ListingTemplate.ToString());
							SetFieldValue(drCounts, "FolderID", ruleBasedFolder.FolderId);
							SetFieldValue(drCounts, "IsSystem", false);
							SetFieldValue(drCounts, "Count", filterCount);
							dtFilteredCounts.Rows.Add(drCounts);
						}
					}
				}
			}

			SaveChanges(dtFilteredCounts, TableNamesEnum.FolderCounts.ToString());
		}

		/// <summary>
		/// Single-row path: runs CountSQLStatement once for the given site and account and stores
		/// the row under those values.
		/// </summary>
		public void ComputeCountOfListingTemplatesInRuleBasedFolderForSiteAndAccount(FolderDO ruleBasedFolder, String selectedSite, String selectedAccount)
		{
			DeleteCountsForFolder(FolderTypeEnum.ListingTemplate, ruleBasedFolder.FolderId, false, selectedSite, selectedAccount);
			DataTable dtFilteredCounts = GetEmptyDataTable(TableNamesEnum.FolderCounts, "1 = 2");

			String sql2 = ruleBasedFolder.CountSQLStatement;

			String sql3 = TransformSqlConditionForListingTemplates(sql2, selectedSite, selectedAccount, null, true);

			DataTable dt2 = ExecuteSelectSQL(sql3);
			Int32 lt_Count = Convert.ToInt32(dt2.Rows[0][0]);

			DataRow drCounts = dtFilteredCounts.NewRow();
			SetFieldValue(drCounts, "SiteCode", selectedSite);
			SetFieldValue(drCounts, "eBayUserID", selectedAccount);
			SetFieldValue(drCounts, "FolderType", FolderTypeEnum.ListingTemplate.ToString());
			SetFieldValue(drCounts, "FolderID", ruleBasedFolder.FolderId);
			SetFieldValue(drCounts, "IsSystem", false);
			SetFieldValue(drCounts, "Count", lt_Count);
			dtFilteredCounts.Rows.Add(drCounts);

			SaveChanges(dtFilteredCounts, TableNamesEnum.FolderCounts.ToString());
		}

		/// <summary>
		/// Depth-first over the rule-based subtree.
		/// </summary>
		private void ComputeCountOfListingTemplatesInRuleBasedSubFolders(FolderDO folder, String[] sites, DataTable dtAccounts, String selectedSite = null, String selectedAccount = null)
		{
			foreach (FolderDO ruleBasedSubFolder in folder.SubFolders)
			{
				ComputeCountOfListingTemplatesInRuleBasedFolder(ruleBasedSubFolder, sites, dtAccounts, selectedSite, selectedAccount);
				ComputeCountOfListingTemplatesInRuleBasedSubFolders(ruleBasedSubFolder, sites, dtAccounts, selectedSite, selectedAccount);
			}
		}
		#endregion
	}
}
