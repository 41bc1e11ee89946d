/*
 * Computes and stores per-folder listing counts for every site and seller account, and rebuilds
 * folder trees from flat rows in the Folders table. CreateFolderDOsFromDataTable nests rows under
 * their parents. ComputeCountsForListingsAsync walks the system, user-managed, mixed and
 * rule-based trees in that order and writes one FolderCounts row per folder, site and account.
 * After the managed and mixed passes, UpdateCountsForParentFolders reads the stored leaf counts
 * back and rolls them up into every ancestor, so it must run after the leaf counts have been
 * saved. AddSubFoldersOfPaidNotShipped builds fixed age-band children for an orders folder in
 * memory only.
 */
using Common;
using DataObject;
using eBayAPIManager.ebaySvc;
using Microsoft.Azure.Cosmos;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Threading;

namespace DatabaseManager
{
    public abstract partial class BaseSQLServerDatabaseManagerType : IDatabaseManager
    {
        /// <summary>
        /// Adds five in-memory system children to the given orders folder, one per age band, each
        /// filtering unarchived, paid, unshipped orders. Nothing is saved here; the caller owns the
        /// parent and its SubFolders list.
        /// </summary>
        private void AddSubFoldersOfPaidNotShipped(FolderDO PaidNotShippedFolderDO)
        {
            // Prefix used to qualify the IsArchived column so the appended filter binds to the
            // orders table inside the generated WHERE clause.
            string TableName = GetTablePrefix(TableNamesEnum.Orders);
           
            // Child ids are derived as parent id times 1000 plus the band number, so parent 12
            // gets children 12001 to 12005; two parents can only collide if a parent id itself
            // reaches the thousands range of another. The day arguments 0–6, 7–13, 14–20 and 21–27
            // match the week titles, and the last band passes 28 with a null upper bound, so it is
            // open-ended. SQLStatement and CountSQLStatement are built from the same clause.
            FolderDO PaidNotShippedBetweenZeroAndOneWeekFolder = new FolderDO(FolderTypeEnum.SYSTEM, ViewTypeEnum.ORDERS)
            {
                FolderId = PaidNotShippedFolderDO.FolderId * 1000 + 1,
                ParentFolderID = PaidNotShippedFolderDO.FolderId,
                Title = "Less than a week",
                FolderType = FolderTypeEnum.SYSTEM,
                IsSystem = true,
                DisplayOrder = 1,
                SQLStatement = GetCountOfAllPaidUnShippedOrdersWhereClause(null, false, false, 0, 6) + " AND " + TableName + ".IsArchived = 'false'",
                CountSQLStatement = GetCountOfAllPaidUnShippedOrdersWhereClause(null, false, false, 0, 6) + " AND " + TableName + ".IsArchived = 'false'",
                DateCreated = DateTime.UtcNow,
            };
            PaidNotShippedFolderDO.SubFolders.Add(PaidNotShippedBetweenZeroAndOneWeekFolder);

            FolderDO PaidNotShippedBetweenOneAndTwoWeeksFolder = new FolderDO(FolderTypeEnum.SYSTEM, ViewTypeEnum.ORDERS)
            {
                FolderId = PaidNotShippedFolderDO.FolderId * 1000 + 2,
                ParentFolderID = PaidNotShippedFolderDO.FolderId,
                Title = "Between one and two weeks",
                FolderType = FolderTypeEnum.SYSTEM,
                IsSystem = true,
                DisplayOrder = 2,
                SQLStatement = GetCountOfAllPaidUnShippedOrdersWhereClause(null, false, false, 7, 13) + " AND " + TableName + ".IsArchived = 'false'",
                CountSQLStatement = GetCountOfAllPaidUnShippedOrdersWhereClause(null, false, false, 7, 13) + " AND " + TableName + ".IsArchived = 'false'",
                DateCreated = DateTime.UtcNow,
            };
            PaidNotShippedFolderDO.SubFolders.Add(PaidNotShippedBetweenOneAndTwoWeeksFolder);

            FolderDO PaidNotShippedBetweenTwoAndThreeWeeksFolder = new FolderDO(FolderTypeEnum.SYSTEM, ViewTypeEnum.ORDERS)
            {
                FolderId = PaidNotShippedFolderDO.FolderId * 1000 + 3,
                ParentFolderID = PaidNotShippedFolderDO.FolderId,
                Title = "Between two and three weeks",
                FolderType = FolderTypeEnum.SYSTEM,
                IsSystem = true,
                DisplayOrder = 3,
                SQLStatement = GetCountOfAllPaidUnShippedOrdersWhereClause(null, false, false, 14, 20) + " AND " + TableName + ".IsArchived = 'false'",
                CountSQLStatement = GetCountOfAllPaidUnShippedOrdersWhereClause(null, false, false, 14, 20) + " AND " + TableName + ".IsArchived = 'false'",
                DateCreated = DateTime.UtcNow,
            };
            PaidNotShippedFolderDO.SubFolders.Add(PaidNotShippedBetweenTwoAndThreeWeeksFolder);

            FolderDO PaidNotShippedBetweenThreeAndFourWeeksFolder = new FolderDO(FolderTypeEnum.SYSTEM, ViewTypeEnum.ORDERS)
            {
                FolderId = PaidNotShippedFolderDO.FolderId * 1000 + 4,
                ParentFolderID = PaidNotShippedFolderDO.FolderId,
                Title = "Between three and four weeks",
                FolderType = FolderTypeEnum.SYSTEM,
                IsSystem = true,
                DisplayOrder = 4,
                SQLStatement = GetCountOfAllPaidUnShippedOrdersWhereClause(null, false, false, 21, 27) + " AND " + TableName + ".IsArchived = 'false'",
                CountSQLStatement = GetCountOfAllPaidUnShippedOrdersWhereClause(null, false, false, 21, 27) + " AND " + TableName + ".IsArchived = 'false'",
                DateCreated = DateTime.UtcNow,
            };
            PaidNotShippedFolderDO.SubFolders.Add(PaidNotShippedBetweenThreeAndFourWeeksFolder);

            FolderDO PaidNotShippedMoreThanFourWeeksFolder = new FolderDO(FolderTypeEnum.SYSTEM, ViewTypeEnum.ORDERS)
            {
                FolderId = PaidNotShippedFolderDO.FolderId * 1000 + 5,
                ParentFolderID = PaidNotShippedFolderDO.FolderId,
                Title = "More than four weeks",
                FolderType = FolderTypeEnum.SYSTEM,
                IsSystem = true,
                DisplayOrder = 5,
                SQLStatement = GetCountOfAllPaidUnShippedOrdersWhereClause(null, false, false, 28, null) + " AND " + TableName + ".IsArchived = 'false'",
                CountSQLStatement = GetCountOfAllPaidUnShippedOrdersWhereClause(null, false, false, 28, null) + " AND " + TableName + ".IsArchived = 'false'",
                DateCreated = DateTime.UtcNow,
            };
            PaidNotShippedFolderDO.SubFolders.Add(PaidNotShippedMoreThanFourWeeksFolder);
        }
        /// <summary>
        /// Returns folder trees whose rows have IsRuleBased = false, with children nested under
        /// their parents.
        /// </summary>
        public List<FolderDO> GetAllUserManagedFolders(FolderTypeEnum folderType, ViewTypeEnum viewType)
        {
            return GetAllUserFolders(folderType, viewType, false);
        }
        /// <summary>
        /// Returns folder trees whose rows have IsRuleBased = true; the same query as the managed
        /// variant with the flag flipped.
        /// </summary>
        public List<FolderDO> GetAllRuleBasedFolders(FolderTypeEnum folderType, ViewTypeEnum viewType)
        {
            return GetAllUserFolders(folderType, viewType, true);
        }
        /// <summary>
        /// The flag is an exact match on IsRuleBased, so false returns only non-rule-based folders
        /// rather than all of them.
        /// </summary>
        private List<FolderDO> GetAllUserFolders(FolderTypeEnum folderType, ViewTypeEnum viewType, bool ruleBasedOnly)
        {
            // Both values are bound as parameters; the folder type is compared by its enum name,
            // so the stored FolderType text must equal FolderTypeEnum.ToString().
            string strSQl = @"SELECT * FROM Folders WHERE FolderType = @p1 AND IsRuleBased = @p2";
            var parameters = GetDbParameters(2);
            parameters[0].Value = folderType.ToString();
            parameters[1].Value = ruleBasedOnly;

            DataTable dt = ExecuteSelectSQL(strSQl, parameters);
            // A null table is turned into a generic server error for the caller; an empty table
            // still goes through and yields an empty list.
            if (dt == null)
            {
                throw new ApplicationException("Server error, please try again later");
            }
            return CreateFolderDOsFromDataTable(dt, viewType);
        }

        /// <summary>
        /// Builds a forest in two passes: the first creates every FolderDO keyed by id, and the
        /// second attaches each one to its parent when that parent is in the same table. The second
        /// pass needs the full map, because a child row may come before its parent. Example: rows 5
        /// (no parent), 7 (parent 5) and 9 (parent 42, not loaded) give roots 5 and 9, with 7 under
        /// 5.
        /// </summary>
        public List<FolderDO> CreateFolderDOsFromDataTable(DataTable dt, ViewTypeEnum viewType)
        {
            List<FolderDO> folders = new List<FolderDO>();
            // Keyed by FolderID; Dictionary.Add throws ArgumentException if the table holds the
            // same id twice.
            Dictionary<long, FolderDO> allSubFoldersMap = new Dictionary<long, FolderDO>(); 
            foreach (DataRow drFolder in dt.Rows)
            {
                var subFolderDO = CreateFolderDOFromDataRow(drFolder, viewType);
                allSubFoldersMap.Add(subFolderDO.FolderId, subFolderDO);
            }
            foreach (long subFolderId in allSubFoldersMap.Keys)
            {
                FolderDO subFolderDO = allSubFoldersMap[subFolderId];
                // A null or non-positive ParentFolderID marks a root. A parent id that is not in
                // this table also leaves the folder at the top level instead of dropping it.
                if ((subFolderDO.ParentFolderID != null)
                    &&
                    ((long)subFolderDO.ParentFolderID > 0)
                    &&
                    (allSubFoldersMap.ContainsKey((long)subFolderDO.ParentFolderID)))
                {
                    allSubFoldersMap[(long)subFolderDO.ParentFolderID].SubFolders.Add(subFolderDO);
                }
                else
                {
                    // Only roots are returned; every other folder is reachable solely through its
                    // parent's SubFolders.
                    folders.Add(subFolderDO);
                }
            }
            return folders;
        }

        /// <summary>
        /// Maps one Folders row onto a FolderDO. The view type is not read from the row; it comes
        /// from the caller. ParentFolderID is read as long? so a database null stays null.
        /// </summary>
        public FolderDO CreateFolderDOFromDataRow(DataRow drFolder, ViewTypeEnum viewType)
        {
            // Enum.Parse throws if the FolderType text is not a FolderTypeEnum name, which aborts
            // the whole list built by CreateFolderDOsFromDataTable.
            FolderDO folderDO = new FolderDO(
                    (FolderTypeEnum)Enum.Parse(typeof(FolderTypeEnum), GetValue<string>(drFolder, "FolderType")),
                    viewType
                    )
            {
                FolderId = GetValue<long>(drFolder, "FolderID"),
                Title = GetValue<string>(drFolder, "Title"),
                FolderType = (FolderTypeEnum)Enum.Parse(typeof(FolderTypeEnum), GetValue<string>(drFolder, "FolderType")),
                ParentFolderID = GetValue<long?>(drFolder, "ParentFolderID"),
                IsSystem = GetValue<bool>(drFolder, "IsSystem"),
                IsRuleBased = GetValue<bool>(drFolder, "IsRuleBased"),
                DisplayOrder = GetValue<int>(drFolder, "DisplayOrder"),
                SQLStatement = GetValue<string>(drFolder, "SQLStatement"),
                CountSQLStatement = GetValue<string>(drFolder, "CountSQLStatement"),
                DateCreated = GetValue<DateTime>(drFolder, "DateCreated"),
            };
            return folderDO;
        }
        /// <summary>
        /// Recomputes stored listing counts in a fixed order: system folders, MANAGED trees, MIXED
        /// trees, the parent roll-up for both, then rule-based folders. When folderId is given,
        /// isSystem decides which group the filter applies to: true limits only the system pass,
        /// and false limits only the user and rule-based passes. The other group is then computed
        /// in full.
        /// </summary>
        public void ComputeCountsForListingsAsync(CancellationToken? cancellationToken = null, string selectedSite = null, string selectedAccount = null, long? folderId = null, bool isSystem = false)
        {
            try
            {
                // The extra "All" entry makes every folder also get a row for the combined site.
                string[] sites = (GetSettingValue(SettingNameEnum.AllSitesSupportedByApplication.ToString()) + ",All").Split(",".ToCharArray());
                DataTable dtAccounts = GetAllSellerAccounts(false, false);
                // Appends a synthetic account row with UserID "All". Its other columns keep their
                // defaults, so its NewUserID reads as null below and no second query runs for it.
                DataRow drAccount = dtAccounts.NewRow();
                drAccount["UserID"] = "All";
                dtAccounts.Rows.Add(drAccount);
                // System folders come from code rather than the Folders table, with their
                // subfolders already attached; the children are handled by the recursive call
                // below.
                List<FolderDO> systemFolders = BuildListOfSystemFoldersForListings(true);

                // Compute Counts for System Folders
                foreach (FolderDO systemFolder in systemFolders)
                {
                    // The token is checked only between top-level folders, so a folder and its
                    // whole subtree always finish once started. break leaves just this loop, but
                    // each later loop checks the token on its first folder and stops at once. The
                    // parent roll-up is not guarded by the token.
                    if (cancellationToken != null)
                    {
                        if (((CancellationToken)cancellationToken).IsCancellationRequested)
                        {
                            break;
                        }
                    }
                    // With isSystem true and a matching id, only that system folder and its
                    // descendants are recomputed. A subfolder id never matches here because only
                    // top-level folders are compared.
                    if (folderId != null && isSystem == true && systemFolder.FolderId != (long)folderId)
                    {
                        continue;
                    }
                    ComputeCountOfListingsInSystemFolder(systemFolder, sites, dtAccounts, selectedSite, selectedAccount);
                    ComputeCountOfListingsInSystemSubFolders(systemFolder, sites, dtAccounts, selectedSite, selectedAccount);
                }
                // Compute Counts for User Managed Folders
                List<FolderDO> userManagedFolders = new List<FolderDO>();
                // MANAGED and MIXED roots are both collected into userManagedFolders so the
                // roll-up below sees every user tree. Each folder's own count is saved first,
                // because the roll-up reads those stored values back.
                List<FolderDO> allUserManagedFolders = GetAllUserManagedFolders(FolderTypeEnum.MANAGED, ViewTypeEnum.LISTINGS);
                userManagedFolders.AddRange(allUserManagedFolders);
                foreach (FolderDO userManagedFolder in allUserManagedFolders)
                {
                    if (cancellationToken != null)
                    {
                        if (((CancellationToken)cancellationToken).IsCancellationRequested)
                        {
                            break;
                        }
                    }
                    if (folderId != null && isSystem == false && userManagedFolder.FolderId != (long)folderId)
                    {
                        continue;
                    }
                    ComputeCountOfListingsInUserManagedFolder(userManagedFolder, sites, dtAccounts, selectedSite, selectedAccount);
                    ComputeCountOfListingsInUserManagedSubFolders(userManagedFolder, sites, dtAccounts, selectedSite, selectedAccount);

                }
                // Same pass for MIXED folders. Its roots are appended to the same list; a folder
                // id present in both lists would make the roll-up's map throw on the duplicate.
                allUserManagedFolders = GetAllUserManagedFolders(FolderTypeEnum.MIXED, ViewTypeEnum.LISTINGS);
                userManagedFolders.AddRange(allUserManagedFolders);
                foreach (FolderDO userManagedFolder in allUserManagedFolders)
                {
                    if (cancellationToken != null)
                    {
                        if (((CancellationToken)cancellationToken).IsCancellationRequested)
                        {
                            break;
                        }
                    }
                    if (folderId != null && isSystem == false && userManagedFolder.FolderId != (long)folderId)
                    {
                        continue;
                    }
                    ComputeCountOfListingsInUserManagedFolder(userManagedFolder, sites, dtAccounts, selectedSite, selectedAccount);
                    ComputeCountOfListingsInUserManagedSubFolders(userManagedFolder, sites, dtAccounts, selectedSite, selectedAccount);
                }

                // Runs after both user passes so the leaf counts it reads are current. It writes
                // parent totals under the MIXED type, which is also the type every leaf row above
                // was written with.
                UpdateCountsForParentFolders(FolderTypeEnum.MIXED, userManagedFolders, sites, dtAccounts, selectedSite, selectedAccount);

                // Compute Counts for Rule Based Folders
                allUserManagedFolders = GetAllRuleBasedFolders(FolderTypeEnum.MIXED, ViewTypeEnum.LISTINGS);
                // Rule-based folders are kept out of userManagedFolders, so their parents get no
                // rolled-up totals.
                foreach (FolderDO ruleBasedFolder in allUserManagedFolders)
                {
                    if (cancellationToken != null)
                    {
                        if (((CancellationToken)cancellationToken).IsCancellationRequested)
                        {
                            break;
                        }
                    }
                    if (folderId != null && isSystem == false && ruleBasedFolder.FolderId != (long)folderId)
                    {
                        continue;
                    }
                    ComputeCountOfListingsInRuleBasedFolder(ruleBasedFolder, sites, dtAccounts, selectedSite, selectedAccount);
                    ComputeCountOfListingsInRuleBasedSubFolders(ruleBasedFolder, sites, dtAccounts, selectedSite, selectedAccount);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// For each selected site and account, adds every leaf folder's stored count to each of its
        /// ancestors and rewrites those ancestor rows. Example: A(1) contains B(2), which holds
        /// leaves C(3, count 4) and D(5, count 6); B gets 4+6=10 and A also gets 10. A parent's
        /// total is the sum of its leaf descendants only, because non-leaf folders are skipped as
        /// sources.
        /// </summary>
        private void UpdateCountsForParentFolders(FolderTypeEnum folderType, List<FolderDO> allUserManagedFolders, string[] sites, DataTable dtAccounts, string selectedSite = null, string selectedAccount = null)
        {
            //Create Map of FolderId and FolderDO
            Dictionary<long, FolderDO> mapOfFolderDObyId = new Dictionary<long, FolderDO>();
            // Flattens every tree into one id-to-folder map so the ancestor walk can look up any
            // parent by id. Every ancestor of a leaf must be present here, or the lookup in the
            // walk throws.
            foreach (var folderDO in allUserManagedFolders)
            {
                mapOfFolderDObyId.Add(folderDO.FolderId, folderDO);
                AddSubFoldersToMap(folderDO, mapOfFolderDObyId);
            }
            foreach (string site in sites)
            {
                // Unlike the count methods, this filter has no "All" shortcut: a selectedSite of
                // "All" matches only the literal "All" entry that the caller appended to sites.
                if (string.IsNullOrWhiteSpace(selectedSite) || selectedSite == site)
                {
                    foreach (DataRow drAccount in dtAccounts.Rows)
                    {
                        string account = drAccount["UserID"] as string;
                        string newAccount = drAccount["NewUserID"] as string;
                        // An account is selected by its UserID or by its NewUserID. Counts are
                        // still read and written under UserID here.
                        if (string.IsNullOrWhiteSpace(selectedAccount) || selectedAccount == account || (!string.IsNullOrWhiteSpace(newAccount) && selectedAccount == newAccount))
                        {
                            // Current stored counts for this site and account, keyed by folder id;
                            // entries are added to it for parents as the walk goes.
                            Dictionary<long, long> dictCounts = GetFolderCountsForFolder(site, account, folderType.ToString(), false);
                            Dictionary<long, long> dictCountsForParentFolders = new Dictionary<long, long>(); // Key is Parent Folder Id, Value is Count
                            foreach (long folderId in mapOfFolderDObyId.Keys)
                            {
                                FolderDO folderDO = mapOfFolderDObyId[folderId];
                                // Folders with children are never used as a source; their totals
                                // come only from the leaves beneath them.
                                if (folderDO.SubFolders != null && folderDO.SubFolders.Count > 0)  // Means that it has subfolders, so skip it
                                {
                                    continue;
                                }
                                if ((folderDO.ParentFolderID != null) && ((long)folderDO.ParentFolderID > 0)) //Means it has a parent folder
                                {
                                    long parentFolderId = (long)folderDO.ParentFolderID;
                                    long currentFolderId = folderId;
                                    // A leaf with no stored count adds nothing, and neither do its
                                    // ancestors from that leaf.
                                    if (dictCounts.ContainsKey(currentFolderId))
                                    {
                                        long currentFolderCount = dictCounts[currentFolderId];
                                        // Climbs until the parent id is zero. A root's null
                                        // ParentFolderID becomes 0 through GetValueOrDefault,
                                        // which ends the walk.
                                        while (parentFolderId > 0)
                                        {
                                            // Add to the dictionary
                                            // Note that only the Parent Folders are updated in the Counts table, the Folders own counts are updated elsewhere
                                            if (!dictCountsForParentFolders.ContainsKey(parentFolderId))
                                            {
                                                dictCountsForParentFolders.Add(parentFolderId, 0);
                                            }
                                            if (!dictCounts.ContainsKey(parentFolderId))
                                            {
                                                dictCounts.Add(parentFolderId, 0);
                                            }
                                            // The running total is kept separately from
                                            // dictCounts, so each ancestor's original stored value
                                            // is replaced by the leaf sum rather than added to.
                                            // Only leaves are read from dictCounts, so overwriting
                                            // the parent entries does not change later sums.
                                            dictCountsForParentFolders[parentFolderId] += currentFolderCount;
                                            dictCounts[parentFolderId] = dictCountsForParentFolders[parentFolderId];

                                            currentFolderId = parentFolderId;
                                            parentFolderId = mapOfFolderDObyId[currentFolderId].ParentFolderID.GetValueOrDefault();
                                        }
                                    }
                                }
                            }
                            // The "1=2" condition returns no rows, giving an empty table with the
                            // FolderCounts schema to fill.
                            DataTable dt = GetEmptyDataTable(TableNamesEnum.FolderCounts, "1=2");
                            foreach (long folderId in dictCountsForParentFolders.Keys)
                            {
                                // The old row for each parent is deleted before a new one is
                                // queued, so a parent ends with one row per site and account.
                                // Parents with no counted leaves are not in the dictionary, so
                                // their old rows are left as they are.
                                DeleteCountsForFolder(folderType, folderId, false, site, account);
                                DataRow drNewRow = dt.NewRow();
                                SetFieldValue(drNewRow, "SiteCode", site);
                                SetFieldValue(drNewRow, "eBayUserID", account);
                                SetFieldValue(drNewRow, "FolderType", folderType.ToString());
                                SetFieldValue(drNewRow, "FolderID", folderId);
                                SetFieldValue(drNewRow, "IsSystem", false);
                                SetFieldValue(drNewRow, "Count", dictCountsForParentFolders[folderId]);
                                dt.Rows.Add(drNewRow);
                            }
                            // One save per site and account pair, after every parent for that pair
                            // has been queued.
                            SaveChanges(dt, TableNamesEnum.FolderCounts.ToString());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Depth-first recursion that adds every descendant to the map. Dictionary.Add throws if an
        /// id appears twice anywhere in the trees.
        /// </summary>
        private void AddSubFoldersToMap(FolderDO folderDO, Dictionary<long, FolderDO> mapOfFolderDObyId)
        {
            foreach (var subFolder in folderDO.SubFolders)
            {
                mapOfFolderDObyId.Add(subFolder.FolderId, subFolder);
                AddSubFoldersToMap(subFolder, mapOfFolderDObyId);
            }
        }

        /// <summary>
        /// Writes one count row per selected site and account for a system folder, using the
        /// folder's CountSQLStatement. Only this folder is counted; children are handled by
        /// ComputeCountOfListingsInSystemSubFolders.
        /// </summary>
        public void ComputeCountOfListingsInSystemFolder(FolderDO systemFolder, string[] sites, DataTable dtAccounts, string selectedSite = null, string selectedAccount = null)
        {
            try
            {
                // When both a site and an account are named, even "All", only that single pair is
                // counted by the dedicated method and the loops are skipped.
                if (!string.IsNullOrWhiteSpace(selectedSite) && !string.IsNullOrWhiteSpace(selectedAccount))
                {
                    ComputeCountOfListingsInSystemFolderForSiteAndAccount(systemFolder, selectedSite, selectedAccount);
                    return;
                }
                // Null inputs are loaded fresh. The fallback site list and account table do not
                // get the extra "All" entries the top-level caller adds.
                if (sites == null)
                {
                    sites = GetSettingValue(SettingNameEnum.AllSitesSupportedByApplication.ToString()).Split(",".ToCharArray());
                }
                if (dtAccounts == null)
                {
                    dtAccounts = GetAllSellerAccounts();
                }
                // Existing rows for this folder are removed before any count is computed, so the
                // folder has no stored counts until SaveChanges below runs.
                DeleteCountsForFolder(FolderTypeEnum.MIXED, systemFolder.FolderId, true, selectedSite, selectedAccount);
                DataTable dt = GetEmptyDataTable(TableNamesEnum.FolderCounts, "1 = 2");
                foreach (string site in sites)
                {
                    // "All" or an empty selection matches every site; otherwise only the named
                    // site is counted.
                    if (string.IsNullOrWhiteSpace(selectedSite) || (selectedSite == "All") || (selectedSite == site))
                    {
                        foreach (DataRow drAccount in dtAccounts.Rows)
                        {
                            string account = drAccount["UserID"] as string;
                            string newAccount =  drAccount["NewUserID"] as string;
                            // An account matches on either its UserID or its NewUserID, so
                            // selecting the new id still finds the row that carries the old one.
                            if (string.IsNullOrWhiteSpace(selectedAccount) || (selectedAccount == "All") || (selectedAccount == account) || (!string.IsNullOrWhiteSpace(newAccount) && selectedAccount == newAccount))
                            {
                                string strSql = systemFolder.CountSQLStatement;
                                strSql = TransformSqlConditionForListings(strSql, site, account, null, true, false);
                                DataTable dtCountOfListingsPerSiteAndUser = ExecuteSelectSQL(strSql);
                                // The count query returns a single scalar; the value is taken from
                                // the first column of the first row.
                                int count = Convert.ToInt32(dtCountOfListingsPerSiteAndUser.Rows[0][0]);
                                // An account that has a NewUserID is counted under both ids and
                                // stored once, under the new id. Example: UserID "a" with 3
                                // listings and NewUserID "b" with 5 gives one row for "b" with
                                // count 8.
                                if (!string.IsNullOrWhiteSpace(newAccount))
                                {
                                    account = newAccount;
                                    strSql = systemFolder.CountSQLStatement;
                                    strSql = TransformSqlConditionForListings(strSql, site, account, null, true, false);
                                    dtCountOfListingsPerSiteAndUser = ExecuteSelectSQL(strSql);
                                    count += Convert.ToInt32(dtCountOfListingsPerSiteAndUser.Rows[0][0]);
                                }
                                
                                DataRow drNewRow = dt.NewRow();
                                SetFieldValue(drNewRow, "SiteCode", site);
                                SetFieldValue(drNewRow, "eBayUserID", account);
                                SetFieldValue(drNewRow, "FolderType", FolderTypeEnum.MIXED.ToString());
                                SetFieldValue(drNewRow, "FolderID", systemFolder.FolderId);
                                SetFieldValue(drNewRow, "IsSystem", true);
                                SetFieldValue(drNewRow, "Count", count);
                                dt.Rows.Add(drNewRow);
                            }
                        }
                    }
                }
                // All rows for this folder are saved in one call after every site and account has
                // been counted.
                SaveChanges(dt, TableNamesEnum.FolderCounts.ToString());
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Single-pair version of the system count: delete the folder's row for this site and
        /// account, run one count query, and save one row. No fallback to NewUserID is made here,
        /// so the count uses only the account id as given.
        /// </summary>
        public void ComputeCountOfListingsInSystemFolderForSiteAndAccount(FolderDO systemFolder, string selectedSite, string selectedAccount)
        {
            DeleteCountsForFolder(FolderTypeEnum.MIXED, systemFolder.FolderId, true, selectedSite, selectedAccount);
            DataTable dt = GetEmptyDataTable(TableNamesEnum.FolderCounts, "1 = 2");
            string strSql = systemFolder.CountSQLStatement;
            // Adds a BaseListingID IS NULL filter to the stored count condition before the site
            // and account filters are applied.
            strSql += " AND (BaseListingID IS NULL)";
            strSql = TransformSqlConditionForListings(strSql, selectedSite, selectedAccount, null, true, false);
            DataTable dtCountOfListingsPerSiteAndUser = ExecuteSelectSQL(strSql);
            int count = Convert.ToInt32(dtCountOfListingsPerSiteAndUser.Rows[0][0]);
            DataRow drNewRow = dt.NewRow();
            SetFieldValue(drNewRow, "SiteCode", selectedSite);
            SetFieldValue(drNewRow, "eBayUserID", selectedAccount);
            SetFieldValue(drNewRow, "FolderType", FolderTypeEnum.MIXED.ToString());
            SetFieldValue(drNewRow, "FolderID", systemFolder.FolderId);
            SetFieldValue(drNewRow, "IsSystem", true);
            SetFieldValue(drNewRow, "Count", count);
            dt.Rows.Add(drNewRow);
            SaveChanges(dt, TableNamesEnum.FolderCounts.ToString());
        }
        /// <summary>
        /// Pre-order recursion over the in-memory subtree: each child's own count is written before
        /// its children are visited.
        /// </summary>
        private void ComputeCountOfListingsInSystemSubFolders(FolderDO systemFolder, string[] sites, DataTable dtAccounts, string selectedSite = null, string selectedAccount = null)
        {
            foreach (FolderDO subFolder in systemFolder.SubFolders)
            {
                ComputeCountOfListingsInSystemFolder(subFolder, sites, dtAccounts, selectedSite, selectedAccount);
                ComputeCountOfListingsInSystemSubFolders(subFolder, sites, dtAccounts, selectedSite, selectedAccount);
            }
        }
        /// <summary>
        /// Counts listings placed in a user-managed folder: unarchived, with a null BaseListingID,
        /// and whose ListingID appears among the folder's Listing entries in FolderContents. It
        /// follows the same site, account, NewUserID and save rules as the system-folder method.
        /// Exceptions are not caught here.
        /// </summary>
        public void ComputeCountOfListingsInUserManagedFolder(FolderDO userManagedFolder, string[] sites, DataTable dtAccounts, string selectedSite = null, string selectedAccount = null)
        {
            if (!string.IsNullOrWhiteSpace(selectedSite) && !string.IsNullOrWhiteSpace(selectedAccount))
            {
                ComputeCountOfListingsInUserManagedFolderForSiteAndAccount(userManagedFolder, selectedSite, selectedAccount);
                return;
            }
            if (sites == null)
            {
                sites = GetSettingValue(SettingNameEnum.AllSitesSupportedByApplication.ToString()).Split(",".ToCharArray());
            }
            if (dtAccounts == null)
            {
                dtAccounts = GetAllSellerAccounts();
            }
            // The delete uses the MIXED type for every folder, including MANAGED ones, matching
            // the type written on the new rows.
            DeleteCountsForFolder(FolderTypeEnum.MIXED, userManagedFolder.FolderId, false, selectedSite, selectedAccount);
            DataTable dt = GetEmptyDataTable(TableNamesEnum.FolderCounts, "1 = 2");
            foreach (string site in sites)
            {
                if (string.IsNullOrWhiteSpace(selectedSite) || (selectedSite == "All") || (selectedSite == site))
                {
                    foreach (DataRow drAccount in dtAccounts.Rows)
                    {
                        string account = drAccount["UserID"] as string;
                        string newAccount =  drAccount["NewUserID"] as string;
                        if (string.IsNullOrWhiteSpace(selectedAccount) || (selectedAccount == "All") || (selectedAccount == account) || (!string.IsNullOrWhiteSpace(newAccount) && selectedAccount == newAccount))
                        {
                            // The IsNumeric guard keeps ContentID values that are not numeric out
                            // of the comparison with the numeric ListingID.
                            string strCondition = string.Format("l.IsArchived = 'false' AND (l.BaseListingID IS NULL) AND l.ListingID IN (SELECT ContentID FROM {0} WHERE ContentType = '{1}' AND FolderID = {2} AND IsNumeric(ContentID) = 1)", TableNamesEnum.FolderContents, ContentTypeEnum.Listing, userManagedFolder.FolderId);
                            string strSql = TransformSqlConditionForListings(strCondition, site, account, null, true);
                            DataTable dtCountOfListingsPerSiteAndUser = ExecuteSelectSQL(strSql);
                            int count = Convert.ToInt32(dtCountOfListingsPerSiteAndUser.Rows[0][0]);
                            // As in the system pass, both the old and the new id are counted, and
                            // the row is stored under the new id.
                            if (!string.IsNullOrWhiteSpace(newAccount))
                            {
                                account = newAccount;
                                strSql = TransformSqlConditionForListings(strCondition, site, account, null, true);
                                dtCountOfListingsPerSiteAndUser = ExecuteSelectSQL(strSql);
                                count += Convert.ToInt32(dtCountOfListingsPerSiteAndUser.Rows[0][0]);
                            }
                            DataRow drNewRow = dt.NewRow();
                            SetFieldValue(drNewRow, "SiteCode", site);
                            SetFieldValue(drNewRow, "eBayUserID", account);
                            SetFieldValue(drNewRow, "FolderType", FolderTypeEnum.MIXED.ToString());
                            SetFieldValue(drNewRow, "FolderID", userManagedFolder.FolderId);
                            SetFieldValue(drNewRow, "IsSystem", false);
                            SetFieldValue(drNewRow, "Count", count);
                            dt.Rows.Add(drNewRow);
                        }
                    }
                }
            }
            SaveChanges(dt, TableNamesEnum.FolderCounts.ToString());
        }
        /// <summary>
        /// Single-pair version of the user-managed count. It writes exactly one row keyed by the
        /// given site and account, without looking up a NewUserID.
        /// </summary>
        public void ComputeCountOfListingsInUserManagedFolderForSiteAndAccount(FolderDO userManagedFolder, string selectedSite = null, string selectedAccount = null)
        {
            DeleteCountsForFolder(FolderTypeEnum.MIXED, userManagedFolder.FolderId, false, selectedSite, selectedAccount);
            DataTable dt = GetEmptyDataTable(TableNamesEnum.FolderCounts, "1 = 2");
            // Same membership condition as the multi-site method, built directly from the folder
            // id.
            string strSql = string.Format("l.IsArchived = 'false' AND (l.BaseListingID IS NULL) AND l.ListingID IN (SELECT ContentID FROM {0} WHERE ContentType = '{1}' AND FolderID = {2} AND IsNumeric(ContentID) = 1)", TableNamesEnum.FolderContents, ContentTypeEnum.Listing, userManagedFolder.FolderId);
            strSql = TransformSqlConditionForListings(strSql, selectedSite, selectedAccount, null, true);
            DataTable dtCountOfListingsPerSiteAndUser = ExecuteSelectSQL(strSql);
            int count = Convert.ToInt32(dtCountOfListingsPerSiteAndUser.Rows[0][0]);
            DataRow drNewRow = dt.NewRow();
            SetFieldValue(drNewRow, "SiteCode", selectedSite);
            SetFieldValue(drNewRow, "eBayUserID", selectedAccount);
            SetFieldValue(drNewRow, "FolderType", FolderTypeEnum.MIXED.ToString());
            SetFieldValue(drNewRow, "FolderID", userManagedFolder.FolderId);
            SetFieldValue(drNewRow, "IsSystem", false);
            SetFieldValue(drNewRow, "Count", count);
            dt.Rows.Add(drNewRow);
            SaveChanges(dt, TableNamesEnum.FolderCounts.ToString());
        }
        /// <summary>
        /// Pre-order recursion over the in-memory subtree, counting each child folder's contents on
        /// its own; parent totals are added later by UpdateCountsForParentFolders.
        /// </summary>
        private void ComputeCountOfListingsInUserManagedSubFolders(FolderDO userManagedFolder, string[] sites, DataTable dtAccounts, string selectedSite = null, string selectedAccount = null)
        {
            foreach (FolderDO subFolder in userManagedFolder.SubFolders)
            {
                ComputeCountOfListingsInUserManagedFolder(subFolder, sites, dtAccounts, selectedSite, selectedAccount);
                ComputeCountOfListingsInUserManagedSubFolders(subFolder, sites, dtAccounts, selectedSite, selectedAccount);
            }
        }

        /// <summary>
        /// Counts listings matching a rule-based folder's stored condition with a BaseListingID IS
        /// NULL filter added. It follows the same selection, NewUserID and delete-then-save rules
        /// as the other count methods.
        /// </summary>
        public void ComputeCountOfListingsInRuleBasedFolder(FolderDO ruleBasedFolder, string[] sites, DataTable dtAccounts, string selectedSite = null, string selectedAccount = null)
        {
            if (!string.IsNullOrWhiteSpace(selectedSite) && !string.IsNullOrWhiteSpace(selectedAccount))
            {
                ComputeCountOfListingsInRuleBasedFolderForSiteAndAccount(ruleBasedFolder, selectedSite, selectedAccount);
                return;
            }
            if (sites == null)
            {
                sites = GetSettingValue(SettingNameEnum.AllSitesSupportedByApplication.ToString()).Split(",".ToCharArray());
            }
            if (dtAccounts == null)
            {
                dtAccounts = GetAllSellerAccounts();
            }
            DeleteCountsForFolder(FolderTypeEnum.MIXED, ruleBasedFolder.FolderId, false, selectedSite, selectedAccount);
            DataTable dt = GetEmptyDataTable(TableNamesEnum.FolderCounts, "1 = 2");
            foreach (string site in sites)
            {
                if (string.IsNullOrWhiteSpace(selectedSite) || (selectedSite == "All") || (selectedSite == site))
                {
                    foreach (DataRow drAccount in dtAccounts.Rows)
                    {
                        string account = drAccount["UserID"] as string;
                        string newAccount = drAccount["NewUserID"] as string;
                        if (string.IsNullOrWhiteSpace(selectedAccount) || (selectedAccount == "All") || (selectedAccount == account) || (!string.IsNullOrWhiteSpace(newAccount) && selectedAccount == newAccount))
                        {
                            // The condition is reloaded from the Folders table for every site and
                            // account pair instead of taken from the passed FolderDO. It throws if
                            // the folder row no longer exists.
                            string strCondition = GetValue<string>(GetFolderByID(ruleBasedFolder.FolderId).Rows[0], "CountSQLStatement");
                            // Appended before the site and account filters are applied, so it is
                            // part of both the old-id and the new-id queries below.
                            strCondition += " AND (BaseListingID IS NULL)";
                            string strSql = TransformSqlConditionForListings(strCondition, site, account, null, true);
                            DataTable dtCountOfListingsPerSiteAndUser = ExecuteSelectSQL(strSql);
                            int count = Convert.ToInt32(dtCountOfListingsPerSiteAndUser.Rows[0][0]);
                            if (!string.IsNullOrWhiteSpace(newAccount))
                            {
                                account = newAccount;
                                strSql = TransformSqlConditionForListings(strCondition, site, account, null, true);
                                dtCountOfListingsPerSiteAndUser = ExecuteSelectSQL(strSql);
                                count += Convert.ToInt32(dtCountOfListingsPerSiteAndUser.Rows[0][0]);
                            }
                            DataRow drNewRow = dt.NewRow();
                            SetFieldValue(drNewRow, "SiteCode", site);
                            SetFieldValue(drNewRow, "eBayUserID", account);
                            SetFieldValue(drNewRow, "FolderType", FolderTypeEnum.MIXED.ToString());
                            SetFieldValue(drNewRow, "FolderID", ruleBasedFolder.FolderId);
                            SetFieldValue(drNewRow, "IsSystem", false);
                            SetFieldValue(drNewRow, "Count", count);
                            dt.Rows.Add(drNewRow);
                        }
                    }
                }
            }
            SaveChanges(dt, TableNamesEnum.FolderCounts.ToString());

        }

    }
}
