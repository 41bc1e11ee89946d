/*
 * Builds, on every call, a fresh tree of built-in listing folders for the grid's folder pane. Each
 * folder pairs a fixed enum id with a where clause from a GetCountOf…WhereClause helper, and that
 * one string serves as both its SQLStatement and its CountSQLStatement. Seven root folders always
 * go into the returned list, and most others hang off a parent's SubFolders. The showAllFolders
 * flag decides whether the optional diagnostic folders are attached. Store and Twitter checks add
 * marketplace and tweet folders only when the user has such an account. The selected site matters
 * only to the SKU and EAN checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Common;

using eBayAPIManager.ebaySvc;

using ShopifyShared;

using DataObject;

using GlobalData;

namespace DatabaseManager
{
    public abstract partial class BaseSQLServerDatabaseManagerType : IDatabaseManager
    {
        /// <summary>
        /// Returns only the root folders; every other folder is reachable through some parent's
        /// SubFolders. When showAllFolders is false, optional folders are still built, but they are
        /// dropped and never linked into the tree. selectedSite may be null, blank or "All", all
        /// meaning no site filter. Any other value must be an exact SiteCodeType member name. With
        /// showAllFolders false and no Twitter account there are 7 roots. A Twitter account adds
        /// Tweeted for 8. Turning showAllFolders on as well adds Not Tweeted and Archived for 10.
        /// </summary>
        public List<FolderDO> BuildListOfSystemFoldersForListings(bool showAllFolders, string selectedSite = null)
        {
            // Holds the roots in the order they are added below. That order is independent of each
            // folder's DisplayOrder value.
            List<FolderDO> folders = new List<FolderDO>();

            // Site selection ...
            SiteCodeType? siteCode = null;
            // A null, whitespace or "All" selection leaves siteCode null, which the SKU and EAN
            // helpers receive as no site restriction.
            if (!String.IsNullOrWhiteSpace(selectedSite) && selectedSite != "All")
            {
                // Enum.Parse here is case-sensitive and throws ArgumentException for a name that
                // is not a SiteCodeType member. A bad site string therefore aborts the whole build
                // before any folder exists. Only the Missing SKU, Duplicate SKUs and Duplicate
                // EANs folders use siteCode.
                siteCode = (SiteCodeType)Enum.Parse(typeof(SiteCodeType), selectedSite);
            }

            // First root. Its where clause comes from GetCountOfListingsWhereClause(true), while
            // the Unarchived child below uses the same helper with false. The boolean is the only
            // thing that separates the two folders' queries. The same call is made twice, once per
            // statement property, so both hold identical text.
            FolderDO folder_AllListings = new FolderDO(FolderTypeEnum.SutoSaveFolder, ViewTypeEnum.SutoSaveFolder)
            {
                FolderId = (Int64)SystemFolderEnum.AllListings,
                Title = "All Listings",
                FolderType = FolderTypeEnum.SutoSaveFolder,
                FolderGroup = FolderGroupEnum.AllListings,
                IsSystem = true,
                DisplayOrder = 1,
                SQLStatement = GetCountOfListingsWhereClause(true),
                CountSQLStatement = GetCountOfListingsWhereClause(true),
                DateCreated = DateTime.UtcNow,
                ToolTip = $"Click to display all your listings (on eBay or just saved in Wonder Lister){SharedNonUIConstantsType.INSERT_ONE_BLANK_LINE}" +
                          "If you have a large number of listings, it may take some time for the listings to get displayed in the grid, so, please be patient"
            };
            // Added first, so it is the first root in the returned list.
            folders.Add(folder_AllListings);

            // Built on every call, but it only becomes visible as a child of All Listings when
            // showAllFolders is true.
            FolderDO folder_Unarchived = new FolderDO(FolderTypeEnum.SutoSaveFolder, ViewTypeEnum.SutoSaveFolder)
            {
                FolderId = (Int64)SystemFolderEnum.Unarchived,
                Title = "Unarchived",
                FolderType = FolderTypeEnum.SutoSaveFolder,
                FolderGroup = FolderGroupEnum.AllListings,
                IsSystem = true,
                DisplayOrder = 2,
                SQLStatement = GetCountOfListingsWhereClause(false),
                CountSQLStatement = GetCountOfListingsWhereClause(false),
                DateCreated = DateTime.UtcNow,
                ToolTip = "Click to display listings that have not yet been archived"
            };
            // Without this flag the Unarchived folder is discarded when the method returns,
            // because nothing else references it.
            if (showAllFolders)
            {
                folder_AllListings.SubFolders.Add(folder_Unarchived);
            }

            // Second root. It has its own FolderGroup, WorkInProgress, unlike All Listings and
            // Unarchived, which share the AllListings group.
            FolderDO folder_SavedListings = new FolderDO(FolderTypeEnum.SutoSaveFolder, ViewTypeEnum.SutoSaveFolder)
            {
                FolderId = (Int64)SystemFolderEnum.WorkInProgress,
                Title = "Work in progress",
                FolderType = FolderTypeEnum.SutoSaveFolder,
                FolderGroup = FolderGroupEnum.WorkInProgress,
                IsSystem = true,
                DisplayOrder = 1,
                SQLStatement = GetCountOfSavedListingsWhereClause(),
                CountSQLStatement = GetCountOfSavedListingsWhereClause(),
                DateCreated = DateTime.UtcNow,
                ToolTip = $"Click to display your work in progress listings that you have saved within Wonder Lister, these are not yet on eBay{SharedNonUIConstantsType.INSERT_ONE_BLANK_LINE}" +
                          "You can submit (or schedule for submission) at any time"
            };
            // Kept in its own variable even though it gets no children here. From this point the
            // shared variable named folder is reused for leaf folders.
            folders.Add(folder_SavedListings);

            // The shared folder variable is reassigned many times below. Each instance must be
            // added to a list or a SubFolders collection before the next assignment, or it is
            // lost.
            FolderDO folder = new FolderDO(FolderTypeEnum.SutoSaveFolder, ViewTypeEnum.SutoSaveFolder)
            {
                FolderId = (Int64)SystemFolderEnum.WaitingToUpload,
                Title = "Waiting to Upload",
                FolderType = FolderTypeEnum.SutoSaveFolder,
                FolderGroup = FolderGroupEnum.PreparedToUpload,
                IsSystem = true,
                DisplayOrder = 1,
                SQLStatement = GetCountOfWaitingToUploadListingsWhereClause(),
                CountSQLStatement = GetCountOfWaitingToUploadListingsWhereClause(),
                DateCreated = DateTime.UtcNow,
                ToolTip = $"Click to display listings that you have saved within Wonder Lister and are ready to be submitted to eBay{SharedNonUIConstantsType.INSERT_ONE_BLANK_LINE}" +
                           "You can submit (or schedule for submission) at any time"
            };
            // Third root. It is added before the next reassignment of folder, so this instance
            // survives.
            folders.Add(folder);

            // A root folder whose FolderGroup is AllListings, the same group as the first root,
            // rather than a group of its own.
            folder = new FolderDO(FolderTypeEnum.SutoSaveFolder, ViewTypeEnum.SutoSaveFolder)
            {
                FolderId = (Int64)SystemFolderEnum.SubmissionErrors,
                Title = "Submission errors",
                FolderType = FolderTypeEnum.SutoSaveFolder,
                FolderGroup = FolderGroupEnum.AllListings,
                IsSystem = true,
                DisplayOrder = 1,
                SQLStatement = GetCountOfSubmissionErrorsWhereClause(),
                CountSQLStatement = GetCountOfSubmissionErrorsWhereClause(),
                DateCreated = DateTime.UtcNow,
                ToolTip = "Click to display those listings that eBay rejected due to one or more errors during submission" + SharedNonUIConstantsType.INSERT_ONE_BLANK_LINE +
                          "Suggest, you either delete them or fix and resubmit them"
            };
            // Fourth root.
            folders.Add(folder);

            // Scheduled parent, built from GetCountOfScheduledListingsWhereClause with one
            // argument, false. Its two children pass a second argument to split the same set.
            // HideFolderIfCountIsZero is set on the parent and on both children.
            FolderDO folder_Scheduled = new FolderDO(FolderTypeEnum.SutoSaveFolder, ViewTypeEnum.SutoSaveFolder)
            {
                FolderId = (Int64)SystemFolderEnum.Scheduled,
                Title = "Scheduled",
                FolderType = FolderTypeEnum.SutoSaveFolder,
                FolderGroup = FolderGroupEnum.Scheduled,
                IsSystem = true,
                DisplayOrder = 1,
                SQLStatement = GetCountOfScheduledListingsWhereClause(false),
                CountSQLStatement = GetCountOfScheduledListingsWhereClause(false),
                DateCreated = DateTime.UtcNow,
                HideFolderIfCountIsZero = true,
                ToolTip = "Click to display those listings that have been scheduled either within Wonder Lister or on eBay"
            };
            // Fifth root. It is added before its children are attached, which does not matter
            // because SubFolders is filled on the same object reference.
            folders.Add(folder_Scheduled);

            // Same helper as the parent, with true as the second argument. The only difference
            // from the On eBay sibling is true versus false in that position.
            folder = new FolderDO(FolderTypeEnum.SutoSaveFolder, ViewTypeEnum.SutoSaveFolder)
            {
                FolderId = (Int64)SystemFolderEnum.ScheduledLocally,
                Title = "On Wonder Lister",
                FolderType = FolderTypeEnum.SutoSaveFolder,
                FolderGroup = FolderGroupEnum.Scheduled,
                IsSystem = true,
                DisplayOrder = 1,
                SQLStatement = GetCountOfScheduledListingsWhereClause(false, true),
                CountSQLStatement = GetCountOfScheduledListingsWhereClause(false, true),
                DateCreated = DateTime.UtcNow,
                HideFolderIfCountIsZero = true,
                ToolTip = "Click to display those listings that have been scheduled within Wonder Lister"
            };
            // First child of Scheduled.
            folder_Scheduled.SubFolders.Add(folder);

            // Second argument false. This child is tagged with the ActiveOneBay group, while its
            // parent and sibling use the Scheduled group.
            folder = new FolderDO(FolderTypeEnum.SutoSaveFolder, ViewTypeEnum.SutoSaveFolder)
            {
                FolderId = (Int64)SystemFolderEnum.ScheduledOneBay,
                Title = "On eBay",
                FolderType = FolderTypeEnum.SutoSaveFolder,
                FolderGroup = FolderGroupEnum.ActiveOneBay,
                IsSystem = true,
                DisplayOrder = 1,
                SQLStatement = GetCountOfScheduledListingsWhereClause(false, false),
                CountSQLStatement = GetCountOfScheduledListingsWhereClause(false, false),
                DateCreated = DateTime.UtcNow,
                HideFolderIfCountIsZero = true,
                ToolTip = "Click to display those listings that have been scheduled on eBay"
            };
            // Second child of Scheduled.
            folder_Scheduled.SubFolders.Add(folder);

            // Active parent. It receives the most children of any folder: four always, and six
            // more when showAllFolders is true.
            FolderDO folder_Active = new FolderDO(FolderTypeEnum.SutoSaveFolder, ViewTypeEnum.SutoSaveFolder)
            {
                FolderId = (Int64)SystemFolderEnum.Active,
                Title = "Active",
                FolderType = FolderTypeEnum.SutoSaveFolder,
                FolderGroup = FolderGroupEnum.ActiveOneBay,
                IsSystem = true,
                DisplayOrder = 2,
                SQLStatement = GetCountOfActiveListingsWhereClause(),
                CountSQLStatement = GetCountOfActiveListingsWhereClause(),
                DateCreated = DateTime.UtcNow,
                ToolTip = "Click to display those listings that are currently Active on eBay"
            };
            // Sixth root.
            folders.Add(folder_Active);

            // Always attached, as the first child of Active.
            folder = new FolderDO(FolderTypeEnum.SutoSaveFolder, ViewTypeEnum.SutoSaveFolder)
            {
                FolderId = (Int64)SystemFolderEnum.ActiveOneBayButNeedsToApplyLocalChanges,
                Title = "Edited Locally - Need to submit to eBay",
                FolderType = FolderTypeEnum.SutoSaveFolder,
                FolderGroup = FolderGroupEnum.ActiveOneBay,
                IsSystem = true,
                DisplayOrder = 1,
                SQLStatement = GetCountOfLocallyEditedListingsWhereClause(),
                CountSQLStatement = GetCountOfLocallyEditedListingsWhereClause(),
                DateCreated = DateTime.UtcNow,
                ToolTip = "Click to display those listings that you edited and saved but did not submit to eBay, so, eBay does not have your changes" +
                          "Suggest, you submit these listings to update eBay"
            };
            // With showAllFolders false, Active ends up with four children: Edited Locally, Fixed
            // Price, Auction and Potential duplicates.
            folder_Active.SubFolders.Add(folder);

            // Fixed Price parent. It filters active listings by
            // ListingTypeCodeType.FixedPriceItem, and the marketplace and sale folders below
            // narrow it further. Its children are added in this order: Shopify pair, Etsy pair,
            // then On Sale and Not On Sale, each only when its own condition holds.
            FolderDO folder_ActiveFixedPrice = new FolderDO(FolderTypeEnum.SutoSaveFolder, ViewTypeEnum.SutoSaveFolder)
            {
                FolderId = (Int64)SystemFolderEnum.ActiveFixedPriceOneBay,
                Title = "Fixed Price",
                FolderType = FolderTypeEnum.SutoSaveFolder,
                FolderGroup = FolderGroupEnum.ActiveOneBay,
                IsSystem = true,
                DisplayOrder = 2,
                SQLStatement = GetCountOfActiveListingsWhereClause(ListingTypeCodeType.FixedPriceItem),
                CountSQLStatement = GetCountOfActiveListingsWhereClause(ListingTypeCodeType.FixedPriceItem),
                DateCreated = DateTime.UtcNow,
                ToolTip = "Click to display only fixed price format listings that are currently active on eBay"
            };
            // Always attached, as the second child of Active.
            folder_Active.SubFolders.Add(folder_ActiveFixedPrice);

            //
            // Shopify folders?
            // These are sub-folders of Active fixed price folder...
            //
            if (HasShopifyStore())
            {
                // Also listed on Shopify ...
                string sql = GetCountOfActiveListingsWhereClause(
                                    ListingTypeCodeType.FixedPriceItem,
                                    null,
                                    null,
                                    null,
                                    null,
                                    true);
                // The where clause just built passes four nulls and then true as the sixth
                // argument. The Not Listed sibling differs only in passing false there. Both
                // folders reuse one string for both statement properties instead of calling the
                // helper twice.
                folder = new FolderDO(FolderTypeEnum.SutoSaveFolder, ViewTypeEnum.SutoSaveFolder)
                {
                    FolderId = (Int64)SystemFolderEnum.ActiveFixedPriceAndAlsoListedOnShopify,
                    Title = "Also Listed On Shopify",
                    FolderType = FolderTypeEnum.SutoSaveFolder,
                    FolderGroup = FolderGroupEnum.ActiveOneBay,
                    IsSystem = true,
                    DisplayOrder = 2,
                    SQLStatement = sql,
                    CountSQLStatement = sql,
                    DateCreated = DateTime.UtcNow,
                    HideFolderIfCountIsZero = true,
                    ToolTip = "Click to display listings that you also exist on Shopify"
                };
                // This folder and its sibling appear only when HasShopifyStore() is true, and they
                // become the first children of Fixed Price.
                folder_ActiveFixedPrice.SubFolders.Add(folder);

                // Not yet listed on Shopify ...
                sql = GetCountOfActiveListingsWhereClause(
                                    ListingTypeCodeType.FixedPriceItem,
                                    null,
                                    null,
                                    null,
                                    null,
                                    false);
                // The sql variable now holds the false variant of the sixth argument. It is
                // reassigned before this folder is built, so the previous folder keeps its own
                // string.
                folder = new FolderDO(FolderTypeEnum.SutoSaveFolder, ViewTypeEnum.SutoSaveFolder)
                {
                    FolderId = (Int64)SystemFolderEnum.ActiveFixedPriceAndNotYetListedOnShopify,
                    Title = "Not Listed On Shopify",
                    FolderType = FolderTypeEnum.SutoSaveFolder,
                    FolderGroup = FolderGroupEnum.ActiveOneBay,
                    IsSystem = true,
                    DisplayOrder = 2,
                    SQLStatement = sql,
                    CountSQLStatement = sql,
                    DateCreated = DateTime.UtcNow,
                    HideFolderIfCountIsZero = true,
                    ToolTip = "Click to display listings that you do not exist on Shopify"
                };
                // Second Shopify child of Fixed Price.
                folder_ActiveFixedPrice.SubFolders.Add(folder);
            }

            //
            // Etsy folders?
            // These are sub-folders of Active fixed price folder...
            //
            if (HasEtsyStore())
            {
                // Also listed on Etsy ...
                string sql = GetCountOfActiveListingsWhereClause(
                                     ListingTypeCodeType.FixedPriceItem,
                                     null,
                                     null,
                                     null,
                                     null,
                                     null,
                                     true);
                // The Etsy where clause differs from the Shopify calls by one extra null: the flag
                // moves to the seventh argument, true here and false for the Not Listed sibling.
                // The sixth position stays null, so these queries do not combine with the Shopify
                // filter.
                folder = new FolderDO(FolderTypeEnum.SutoSaveFolder, ViewTypeEnum.SutoSaveFolder)
                {
                    FolderId = (Int64)SystemFolderEnum.ActiveFixedPriceAndAlsoListedOnEtsy,
                    Title = "Also Listed On Etsy",
                    FolderType = FolderTypeEnum.SutoSaveFolder,
                    FolderGroup = FolderGroupEnum.ActiveOneBay,
                    IsSystem = true,
                    DisplayOrder = 2,
                    SQLStatement = sql,
                    CountSQLStatement = sql,
                    DateCreated = DateTime.UtcNow,
                    HideFolderIfCountIsZero = true,
                    ToolTip = "Click to display listings that also exist on Etsy"
                };
                // Attached after any Shopify folders, so with both stores present Fixed Price
                // starts with the two Shopify children followed by the two Etsy children.
                folder_ActiveFixedPrice.SubFolders.Add(folder);

                // Not yet listed on Etsy ...
                sql = GetCountOfActiveListingsWhereClause(
                                     ListingTypeCodeType.FixedPriceItem,
                                     null,
                                     null,
                                     null,
                                     null,
                                     null,
                                     false);
                // Same helper and arguments as the Etsy folder above, except false in the seventh
                // position.
                folder = new FolderDO(FolderTypeEnum.SutoSaveFolder, ViewTypeEnum.SutoSaveFolder)
                {
                    FolderId = (Int64)SystemFolderEnum.ActiveFixedPriceAndNotYetListedOnEtsy,
                    Title = "Not Listed On Etsy",
                    FolderType = FolderTypeEnum.SutoSaveFolder,
                    FolderGroup = FolderGroupEnum.ActiveOneBay,
                    IsSystem = true,
                    DisplayOrder = 2,
                    SQLStatement = sql,
                    CountSQLStatement = sql,
                    DateCreated = DateTime.UtcNow,
                    HideFolderIfCountIsZero = true,
                    ToolTip = "Click to display listings that do not exist on Etsy"
                };
                // Last of the marketplace children. If neither store check passes, Fixed Price
                // gets only the sale folders, and those only when showAllFolders is true.
                folder_ActiveFixedPrice.SubFolders.Add(folder);
            }

            // Fixed priced on sale or not...
            string sqlActiveFixedPriceOnSale = GetCountOfActiveListingsWhereClause(
                                                ListingTypeCodeType.FixedPriceItem,
                                                null,
                                                null,
                                                true);
            // On Sale passes true as the fourth argument, with the second and third left null. The
            // auction On Sale folder further down passes true in the second position instead.
            folder = new FolderDO(FolderTypeEnum.SutoSaveFolder, ViewTypeEnum.SutoSaveFolder)
            {
                FolderId = (Int64)SystemFolderEnum.ActiveFixedPriceOnSale,
                Title = "On Sale",
                FolderType = FolderTypeEnum.SutoSaveFolder,
                FolderGroup = FolderGroupEnum.ActiveOneBay,
                IsSystem = true,
                DisplayOrder = 2,
                SQLStatement = sqlActiveFixedPriceOnSale,
                CountSQLStatement = sqlActiveFixedPriceOnSale,
                DateCreated = DateTime.UtcNow,
                HideFolderIfCountIsZero = true,
                ToolTip = "Click to display only fixed price format listings that you have put on Sale (Price markdown) on eBay"
            };
            // Without showAllFolders, the On Sale folder is built but never attached.
            if (showAllFolders)
            {
                folder_ActiveFixedPrice.SubFolders.Add(folder);
            }

            // Same call as the On Sale query except false in the fourth position. Between them,
            // the two folders split fixed-price listings by that flag.
            string sqlActiveFixedPriceNotOnSale = GetCountOfActiveListingsWhereClause(
                                                ListingTypeCodeType.FixedPriceItem,
                                                null,
                                                null,
                                                false);
            // Unlike its On Sale sibling, this folder does not set HideFolderIfCountIsZero.
            FolderDO folder_ActiveFixedPriceNotOnSale = new FolderDO(FolderTypeEnum.SutoSaveFolder, ViewTypeEnum.SutoSaveFolder)
            {
                FolderId = (Int64)SystemFolderEnum.ActiveFixedPriceNotOnSale,
                Title = "Not On Sale",
                FolderType = FolderTypeEnum.SutoSaveFolder,
                FolderGroup = FolderGroupEnum.ActiveOneBay,
                IsSystem = true,
                DisplayOrder = 2,
                SQLStatement = sqlActiveFixedPriceNotOnSale,
                CountSQLStatement = sqlActiveFixedPriceNotOnSale,
                DateCreated = DateTime.UtcNow,
                ToolTip = "Click to display only fixed price format listings that you have not put on Sale (no Price markdown) on eBay"
            };
            // Not On Sale is attached only when showAllFolders is true.
            if (showAllFolders)
            {
                folder_ActiveFixedPrice.SubFolders.Add(folder_ActiveFixedPriceNotOnSale);
            }

            // The where clause passes false as the fourth argument and true as a fifth, building
            // on the Not On Sale filter with one more condition.
            string sqlFixedPriceActiveOnSaleButPriceIsMoreThanHistoricalMax = GetCountOfActiveListingsWhereClause(ListingTypeCodeType.FixedPriceItem, null, null, false, true);
            // The folder pairs the where clause above with its own enum id and hides itself when
            // its count is zero.
            FolderDO folderFixedPriceActiveOnSaleButPriceIsMoreThanHistoricalMax = new FolderDO(FolderTypeEnum.SutoSaveFolder, ViewTypeEnum.SutoSaveFolder)
            {
                FolderId = (Int64)SystemFolderEnum.ActiveFixedPriceButCurrentPriceIsLessThanHistoricalMaxPrice,
                Title = "Current Price Less Than Historical Max",
                FolderType = FolderTypeEnum.SutoSaveFolder,
                FolderGroup = FolderGroupEnum.ActiveOneBay,
                IsSystem = true,
                DisplayOrder = 2,
                SQLStatement = sqlFixedPriceActiveOnSaleButPriceIsMoreThanHistoricalMax,
                CountSQLStatement = sqlFixedPriceActiveOnSaleButPriceIsMoreThanHistoricalMax,
                DateCreated = DateTime.UtcNow,
                HideFolderIfCountIsZero = true,
                ToolTip = "Click to display only fixed price format listings that are currently not on Sale but still have their prices less than their hstorical max price"
            };

            // Auction parent. It is built like Fixed Price but with ListingTypeCodeType.Auction,
            // and it gets no marketplace children.
            FolderDO folder_ActiveAuction = new FolderDO(FolderTypeEnum.SutoSaveFolder, ViewTypeEnum.SutoSaveFolder)
            {
                FolderId = (Int64)SystemFolderEnum.ActiveAuctionsOneBay,
                Title = "Auction",
                FolderType = FolderTypeEnum.SutoSaveFolder,
                FolderGroup = FolderGroupEnum.ActiveOneBay,
                IsSystem = true,
                DisplayOrder = 2,
                SQLStatement = GetCountOfActiveListingsWhereClause(ListingTypeCodeType.Auction),
                CountSQLStatement = GetCountOfActiveListingsWhereClause(ListingTypeCodeType.Auction),
                DateCreated = DateTime.UtcNow,
                ToolTip = "Click to display only auction format listings that are currently active on eBay"
            };
            // Always attached, as the third child of Active.
            folder_Active.SubFolders.Add(folder_ActiveAuction);

            // Auction sale queries pass true as the second argument, while the fixed-price ones
            // pass null there. The fourth argument again selects on sale (true) or not on sale
            // (false).
            string sqlActiveAuctionOnSale = GetCountOfActiveListingsWhereClause(
                                                ListingTypeCodeType.Auction,
                                                true,
                                                null,
                                                true);
            // Auction On Sale reuses the title "On Sale", so only its FolderId separates it from
            // the fixed-price folder of the same name.
            folder = new FolderDO(FolderTypeEnum.SutoSaveFolder, ViewTypeEnum.SutoSaveFolder)
            {
                FolderId = (Int64)SystemFolderEnum.ActiveAuctionOnSale,
                Title = "On Sale",
                FolderType = FolderTypeEnum.SutoSaveFolder,
                FolderGroup = FolderGroupEnum.ActiveOneBay,
                IsSystem = true,
                DisplayOrder = 2,
                SQLStatement = sqlActiveAuctionOnSale,
                CountSQLStatement = sqlActiveAuctionOnSale,
                DateCreated = DateTime.UtcNow,
                HideFolderIfCountIsZero = true,
                ToolTip = "Click to display only auction format listings that you have put on Sale (Price markdown) on eBay"
            };
            // Attached under Auction only when showAllFolders is true.
            if (showAllFolders)
            {
                folder_ActiveAuction.SubFolders.Add(folder);
            }

            // Here the helper is called inline for each property, with identical arguments:
            // Auction, true, null, false. This yields the same text twice, as the other folders
            // do.
            FolderDO folder_ActiveAuctionNotOnSale = new FolderDO(FolderTypeEnum.SutoSaveFolder, ViewTypeEnum.SutoSaveFolder)
            {
                FolderId = (Int64)SystemFolderEnum.ActiveAuctionNotOnSale,
                Title = "Not On Sale",
                FolderType = FolderTypeEnum.SutoSaveFolder,
                FolderGroup = FolderGroupEnum.ActiveOneBay,
                IsSystem = true,
                DisplayOrder = 2,
                SQLStatement = GetCountOfActiveListingsWhereClause(
                                    ListingTypeCodeType.Auction,
                                    true,
                                    null,
                                    false),
                CountSQLStatement = GetCountOfActiveListingsWhereClause(
                                        ListingTypeCodeType.Auction,
                                        true,
                                        null,
                                        false),
                DateCreated = DateTime.UtcNow,
                ToolTip = "Click to display only auction format listings that you have not put on Sale (no Price markdown) on eBay"
            };
            // Attached under Auction only when showAllFolders is true.
            if (showAllFolders)
            {
                folder_ActiveAuction.SubFolders.Add(folder_ActiveAuctionNotOnSale);
            }

            // Past End Time uses a dedicated helper for listings whose status is still active
            // after their end time. It is an optional diagnostic child of Active.
            folder = new FolderDO(FolderTypeEnum.SutoSaveFolder, ViewTypeEnum.SutoSaveFolder)
            {
                FolderId = (Int64)SystemFolderEnum.ActivePastEndTime,
                Title = "Past End Time",
                FolderType = FolderTypeEnum.SutoSaveFolder,
                FolderGroup = FolderGroupEnum.ActiveOneBay,
                IsSystem = true,
                DisplayOrder = 1,
                SQLStatement = GetCountOfEndedListingsWithActiveStatusWhereClause(),
                CountSQLStatement = GetCountOfEndedListingsWithActiveStatusWhereClause(),
                DateCreated = DateTime.UtcNow,
                ToolTip = "Click to display those listings that have active status BUT their end time is in the past" +
                          $"{SharedNonUIConstantsType.INSERT_ONE_BLANK_LINE}" +
                          "Ideally, this folder should be empty, but, if you see any listings here, Refresh them from eBay"
            };
            // When attached, it lands after Auction and before Potential duplicates, because
            // children keep the order of their Add calls.
            if (showAllFolders)
            {
                folder_Active.SubFolders.Add(folder);
            }

            // Potential duplicates is one of the few diagnostic folders shown regardless of
            // showAllFolders.
            FolderDO folder_ActivePotentialDuplicates = new FolderDO(FolderTypeEnum.SutoSaveFolder, ViewTypeEnum.SutoSaveFolder)
            {
                FolderId = (Int64)SystemFolderEnum.ActivePotentialDuplicateFoldersOneBay,
                Title = "Potential duplicates",
                FolderType = FolderTypeEnum.SutoSaveFolder,
                FolderGroup = FolderGroupEnum.ActiveOneBay,
                IsSystem = true,
                DisplayOrder = 2,
                SQLStatement = GetCountOfPotentialDuplicatesWhereClause(),
                CountSQLStatement = GetCountOfPotentialDuplicatesWhereClause(),
                DateCreated = DateTime.UtcNow,
                ToolTip = "eBay imposes strict penalties for creating duplicate listings. " +
                          $"{SharedNonUIConstantsType.INSERT_ONE_BLANK_LINE}" +
                          "This folder identifies such potentially duplicate listings." +
                          $"{SharedNonUIConstantsType.INSERT_ONE_BLANK_LINE}" +
                          "If you do see any listings here, you should End all those listings that are causing duplicates"
            };
            // Always attached, so Active has at least four children.
            folder_Active.SubFolders.Add(folder_ActivePotentialDuplicates);

            // Out of Stock, a diagnostic child. It and the four after it carry DisplayOrder values
            // 3 to 7 in the order they are built.
            folder = new FolderDO(FolderTypeEnum.SutoSaveFolder, ViewTypeEnum.SutoSaveFolder)
            {
                FolderId = (Int64)SystemFolderEnum.ActiveButOutOfStock,
                Title = "Out of Stock",
                FolderType = FolderTypeEnum.SutoSaveFolder,
                FolderGroup = FolderGroupEnum.ActiveOneBay,
                IsSystem = true,
                DisplayOrder = 3,
                SQLStatement = GetCountOfActiveButOutOfStockListingsWhereClause(),
                CountSQLStatement = GetCountOfActiveButOutOfStockListingsWhereClause(),
                DateCreated = DateTime.UtcNow,
                ToolTip = "If you have enabled Out-of-stock feature in your MyeBay preferences, " + 
                          "then, this folder lists such listings that are currently out-of-stock (Quantity to sell is zero) BUT these are still considered active on eBay." +
                          $"{SharedNonUIConstantsType.INSERT_ONE_BLANK_LINE}" +
                          "Buyers do not see these listings"
            };
            // Out of Stock is attached only when showAllFolders is true.
            if (showAllFolders)
            {
                folder_Active.SubFolders.Add(folder);
            }

            // Error in Gallery Picture uses its own helper with no parameters.
            folder = new FolderDO(FolderTypeEnum.SutoSaveFolder, ViewTypeEnum.SutoSaveFolder)
            {
                FolderId = (Int64)SystemFolderEnum.ActiveWithErrorInGalleryPicture,
                Title = "Error in Gallery Picture",
                FolderType = FolderTypeEnum.SutoSaveFolder,
                FolderGroup = FolderGroupEnum.ActiveOneBay,
                IsSystem = true,
                DisplayOrder = 4,
                SQLStatement = GetCountOfActiveWithErrorInGalleryPictureWhereClause(),
                CountSQLStatement = GetCountOfActiveWithErrorInGalleryPictureWhereClause(),
                DateCreated = DateTime.UtcNow,
                ToolTip = "Listings that were successfully listed on eBay except that eBay could not generate a gallery picture for these listings. " +
                          $"{SharedNonUIConstantsType.INSERT_ONE_BLANK_LINE}" +
                          "You may want to revise them to see if this error goes away."
            };
            // Error in Gallery Picture is attached only when showAllFolders is true.
            if (showAllFolders)
            {
                folder_Active.SubFolders.Add(folder);
            }

            // This folder and the two after it are the only ones whose where clause depends on the
            // selected site. With selectedSite null or "All", they receive a null siteCode.
            folder = new FolderDO(FolderTypeEnum.SutoSaveFolder, ViewTypeEnum.SutoSaveFolder)
            {
                FolderId = (Int64)SystemFolderEnum.ActiveWithMissingSKU,
                Title = "Missing SKU",
                FolderType = FolderTypeEnum.SutoSaveFolder,
                FolderGroup = FolderGroupEnum.ActiveOneBay,
                IsSystem = true,
                DisplayOrder = 5,
                SQLStatement = GetCountOfActiveWithMissingSKUWhereClause(siteCode),
                CountSQLStatement = GetCountOfActiveWithMissingSKUWhereClause(siteCode),
                DateCreated = DateTime.UtcNow,
                ToolTip = "While eBay does not mandate that Listings must have a SKU, but it is highly recommended to use unique SKUs for all your individual products."
            };
            // Missing SKU is attached only when showAllFolders is true.
            if (showAllFolders)
            {
                folder_Active.SubFolders.Add(folder);
            }

            // Duplicate SKUs uses the same siteCode as Missing SKU, so all three site-aware
            // folders filter by the same site.
            folder = new FolderDO(FolderTypeEnum.SutoSaveFolder, ViewTypeEnum.SutoSaveFolder)
            {
                FolderId = (Int64)SystemFolderEnum.ActiveWithDuplicateSKUs,
                Title = "Duplicate SKUs",
                FolderType = FolderTypeEnum.SutoSaveFolder,
                FolderGroup = FolderGroupEnum.ActiveOneBay,
                IsSystem = true,
                DisplayOrder = 6,
                SQLStatement = GetCountOfActiveWithDuplicateSKUsWhereClause(siteCode),
                CountSQLStatement = GetCountOfActiveWithDuplicateSKUsWhereClause(siteCode),
                DateCreated = DateTime.UtcNow,
                ToolTip = "It is rather a bad idea to have listings with the same SKU." +
                            $"{SharedNonUIConstantsType.INSERT_ONE_BLANK_LINE}" +
                            "Suggest, you edit them so that each listing has a unique SKU."
            };
            // Duplicate SKUs is attached only when showAllFolders is true.
            if (showAllFolders)
            {
                folder_Active.SubFolders.Add(folder);
            }

            // Duplicate EANs is the last child built for Active. With showAllFolders true, Active
            // ends with ten children.
            folder = new FolderDO(FolderTypeEnum.SutoSaveFolder, ViewTypeEnum.SutoSaveFolder)
            {
                FolderId = (Int64)SystemFolderEnum.ActiveWithDuplicateEANs,
                Title = "Duplicate EANs",
                FolderType = FolderTypeEnum.SutoSaveFolder,
                FolderGroup = FolderGroupEnum.ActiveOneBay,
                IsSystem = true,
                DisplayOrder = 7,
                SQLStatement = GetCountOfActiveWithDuplicateEANsWhereClause(siteCode),
                CountSQLStatement = GetCountOfActiveWithDuplicateEANsWhereClause(siteCode),
                DateCreated = DateTime.UtcNow,
                ToolTip = "It is rather a bad idea to have listings with the same EAN." +
                            $"{SharedNonUIConstantsType.INSERT_ONE_BLANK_LINE}" +
                            "Suggest, you edit them so that each listing has a unique EAN."
            };
            // Duplicate EANs is attached only when showAllFolders is true.
            if (showAllFolders)
            {
                folder_Active.SubFolders.Add(folder);
            }

            // Ended/Completed parent. It is the root of a three-level branch: Unsold contains
            // Auctions, which contains Eligible for Relist Fee Credit.
            FolderDO folder_Ended = new FolderDO(FolderTypeEnum.SutoSaveFolder, ViewTypeEnum.SutoSaveFolder)
            {
                FolderId = (Int64)SystemFolderEnum.Ended,
                Title = "Ended/Completed",
                FolderType = FolderTypeEnum.SutoSaveFolder,
                FolderGroup = FolderGroupEnum.EndedOrCompleted,
                IsSystem = true,
                DisplayOrder = 3,
                SQLStatement = GetCountOfEndedListingsWhereClause(),
                CountSQLStatement = GetCountOfEndedListingsWhereClause(),
                DateCreated = DateTime.UtcNow,
                ToolTip = "eBay keeps your ended/completed listings for a limited period of time only but Wonder Lister can keep them for ever until you decide to delete them. " +
                "So, it is possible, that this folder has listings that may or may not exist on eBay as on date." +
                SharedNonUIConstantsType.INSERT_ONE_BLANK_LINE +
                "eBay will give you an error if you try to Relist a listing that no longer exist on eBay, but you can always duplicate such a listing"
            };
            // Seventh and last unconditional root.
            folders.Add(folder_Ended);

            // Sold is always a child of Ended. Its only possible child is Sold Off eBay, and only
            // when showAllFolders is true.
            FolderDO folder_Sold = new FolderDO(FolderTypeEnum.SutoSaveFolder, ViewTypeEnum.SutoSaveFolder)
            {
                FolderId = (Int64)SystemFolderEnum.EndedAndSold,
                Title = "Sold",
                FolderType = FolderTypeEnum.SutoSaveFolder,
                FolderGroup = FolderGroupEnum.EndedOrCompleted,
                IsSystem = true,
                DisplayOrder = 4,
                SQLStatement = GetCountOfSoldListingsWhereClause(),
                CountSQLStatement = GetCountOfSoldListingsWhereClause(),
                DateCreated = DateTime.UtcNow,
                ToolTip = "Listings that resulted in at least one sale transaction"
            };
            // First child of Ended/Completed.
            folder_Ended.SubFolders.Add(folder_Sold);

            // Unsold parent. The Auctions and Fixed Price folders built later split it by listing
            // format.
            FolderDO folder_Unsold = new FolderDO(FolderTypeEnum.SutoSaveFolder, ViewTypeEnum.SutoSaveFolder)
            {
                FolderId = (Int64)SystemFolderEnum.EndedButUnsold,
                Title = "Unsold",
                FolderGroup = FolderGroupEnum.EndedOrCompleted,
                FolderType = FolderTypeEnum.SutoSaveFolder,
                IsSystem = true,
                DisplayOrder = 5,
                SQLStatement = GetCountOfUnsoldListingsWhereClause(),
                CountSQLStatement = GetCountOfUnsoldListingsWhereClause(),
                DateCreated = DateTime.UtcNow,
                ToolTip = "Listings that did not result in any sale transaction"
            };
            // Second child of Ended/Completed. Its own children are attached further down through
            // the same object reference.
            folder_Ended.SubFolders.Add(folder_Unsold);

            // Not Relisted is built from a relistable-listings helper and always sits directly
            // under Ended/Completed, beside Sold and Unsold.
            folder = new FolderDO(FolderTypeEnum.SutoSaveFolder, ViewTypeEnum.SutoSaveFolder)
            {
                FolderId = (Int64)SystemFolderEnum.EndedUnsoldButNotRelisted,
                Title = "Not Relisted",
                FolderGroup = FolderGroupEnum.EndedOrCompleted,
                FolderType = FolderTypeEnum.SutoSaveFolder,
                IsSystem = true,
                DisplayOrder = 9,
                SQLStatement = GetCountOfRelistableListingsWhereClause(),
                CountSQLStatement = GetCountOfRelistableListingsWhereClause(),
                DateCreated = DateTime.UtcNow,
                ToolTip = "Listings that can potentially be relisted"
            };
            // Third and last child of Ended/Completed.
            folder_Ended.SubFolders.Add(folder);

            // Sold Off eBay carries DisplayOrder 0, the lowest value assigned in this method.
            folder = new FolderDO(FolderTypeEnum.SutoSaveFolder, ViewTypeEnum.SutoSaveFolder)
            {
                FolderId = (Int64)SystemFolderEnum.EndedAndSoldOffeBay,
                Title = "Sold Off eBay",
                FolderType = FolderTypeEnum.SutoSaveFolder,
                FolderGroup = FolderGroupEnum.EndedOrCompleted,
                IsSystem = true,
                DisplayOrder = 0,
                SQLStatement = GetCountOfSoldOffeBayListingsWhereClause(),
                CountSQLStatement = GetCountOfSoldOffeBayListingsWhereClause(),
                DateCreated = DateTime.UtcNow,
                ToolTip = "Listings that sold off-eBay"
            };
            // Sold Off eBay is attached under Sold only when showAllFolders is true.
            if (showAllFolders)
            {
                folder_Sold.SubFolders.Add(folder);
            }

            // Queries the Twitter accounts on every call and counts the returned rows. With zero
            // accounts, neither tweet folder is built.
            if (GetAllTwitterAccounts().Rows.Count > 0)
            {
                // Tweeted becomes a root, placed after Ended/Completed, whenever at least one
                // account exists, independent of showAllFolders.
                folder = new FolderDO(FolderTypeEnum.SutoSaveFolder, ViewTypeEnum.SutoSaveFolder)
                {
                    FolderId = (Int64)SystemFolderEnum.Tweeted,
                    Title = "Tweeted",
                    FolderType = FolderTypeEnum.SutoSaveFolder,
                    FolderGroup = FolderGroupEnum.AllListings,
                    IsSystem = true,
                    DisplayOrder = 9,
                    SQLStatement = GetCountOfListingsTweetedWhereClause(),
                    CountSQLStatement = GetCountOfListingsTweetedWhereClause(),
                    DateCreated = DateTime.UtcNow,
                    ToolTip = "Listings that have been sent to your Twitter account (either by you or automatically by Wonder Lister)"
                };
                // With an account present and showAllFolders false, this is the eighth and last
                // root.
                folders.Add(folder);

                // Not Tweeted is built with the same FolderGroup as Tweeted but a different
                // helper.
                folder = new FolderDO(FolderTypeEnum.SutoSaveFolder, ViewTypeEnum.SutoSaveFolder)
                {
                    FolderId = (Int64)SystemFolderEnum.NotTweeted,
                    Title = "Not Tweeted",
                    FolderType = FolderTypeEnum.SutoSaveFolder,
                    FolderGroup = FolderGroupEnum.AllListings,
                    IsSystem = true,
                    DisplayOrder = 10,
                    SQLStatement = GetCountOfListingsNotTweetedWhereClause(),
                    CountSQLStatement = GetCountOfListingsNotTweetedWhereClause(),
                    DateCreated = DateTime.UtcNow,
                    ToolTip = "Listings that have not been sent to your Twitter account (either by you or automatically by Wonder Lister)"
                };
                // Needs both an account and showAllFolders. Otherwise only Tweeted is shown.
                if (showAllFolders)
                {
                    folders.Add(folder);
                }
            }

            // Auctions child of Unsold. Its query comes from the unsold-auction helper, not from
            // the active-listing helper used by the Auction folder under Active.
            FolderDO folder_OneBayEndedEbayAcution = new FolderDO(FolderTypeEnum.SutoSaveFolder, ViewTypeEnum.SutoSaveFolder)
            {
                FolderId = (Int64)SystemFolderEnum.OneBayEndedEbayAuction,
                Title = "Auctions",
                FolderType = FolderTypeEnum.SutoSaveFolder,
                FolderGroup = FolderGroupEnum.EndedOrCompleted,
                IsSystem = true,
                DisplayOrder = 7,
                SQLStatement = GetCountOfUnsoldAuctionListingsWhereClause(),
                CountSQLStatement = GetCountOfUnsoldAuctionListingsWhereClause(),
                DateCreated = DateTime.UtcNow,
                ToolTip = "Auction format listings that did not result in any sale transaction"
            };
            // Auctions is attached first under Unsold, then Fixed Price.
            folder_Unsold.SubFolders.Add(folder_OneBayEndedEbayAcution);

            // Fixed Price under Unsold reuses the title "Fixed Price", so only its FolderId and
            // group separate it from the active Fixed Price folder.
            FolderDO folder_UnsoldFixedPrice = new FolderDO(FolderTypeEnum.SutoSaveFolder, ViewTypeEnum.SutoSaveFolder)
            {
                FolderId = (Int64)SystemFolderEnum.OneBayEndedFixedPrice,
                Title = "Fixed Price",
                FolderType = FolderTypeEnum.SutoSaveFolder,
                FolderGroup = FolderGroupEnum.EndedOrCompleted,
                IsSystem = true,
                DisplayOrder = 8,
                SQLStatement = GetCountOfUnsoldFixedPriceListingsWhereClause(),
                CountSQLStatement = GetCountOfUnsoldFixedPriceListingsWhereClause(),
                DateCreated = DateTime.UtcNow,
                ToolTip = "Fixed price format listings that did not result in any sale transaction"
            };
            // Unsold always ends with exactly these two children.
            folder_Unsold.SubFolders.Add(folder_UnsoldFixedPrice);

            //
            // One bay ...
            // Jan/9/2018, just decided to add both auction and fixed price folders under Unsold
            // and move Eligible for Relist Fee Credit folder under Auction because it applies to auction folder only
            // I realized all these eBay implementations keep getting evolved over time
            //

            // New Jan/8/2018...
            string sqlOneBayEndedEbayAcution = GetCountOfEligibleForRelistFeeCreditListingsWhereClause();
            // Eligible for Relist Fee Credit reads its where clause once into a local variable and
            // shares it between both statement properties. HideFolderIfCountIsZero hides it when
            // nothing qualifies.
            FolderDO folder_OneBayEndedEbayAcutionEligibleForRelistFeeCredit = new FolderDO(FolderTypeEnum.SutoSaveFolder, ViewTypeEnum.SutoSaveFolder)
            {
                FolderId = (Int64)SystemFolderEnum.OneBayEndedEbayAcutionEligibleForRelistFeeCredit,
                Title = "Eligible for Relist Fee Credit",
                FolderType = FolderTypeEnum.SutoSaveFolder,
                FolderGroup = FolderGroupEnum.EndedOrCompleted,
                IsSystem = true,
                DisplayOrder = 9,
                SQLStatement = sqlOneBayEndedEbayAcution,
                CountSQLStatement = sqlOneBayEndedEbayAcution,
                DateCreated = DateTime.UtcNow,
                HideFolderIfCountIsZero = true,
                ToolTip = "If you relist these auction listings, you may be eligible for relist fee credit from eBay"
            };
            // This folder is nested under the Auctions child of Unsold, not under Ended/Completed
            // itself, so it only exists in the auction branch.
            folder_OneBayEndedEbayAcution.SubFolders.Add(folder_OneBayEndedEbayAcutionEligibleForRelistFeeCredit);

            //New Jul/14/2016...
            folder = new FolderDO(FolderTypeEnum.SutoSaveFolder, ViewTypeEnum.SutoSaveFolder)
            {
                FolderId = (Int64)SystemFolderEnum.Archived,
                Title = "Archived",
                FolderType = FolderTypeEnum.SutoSaveFolder,
                FolderGroup = FolderGroupEnum.InStorage,
                IsSystem = true,
                DisplayOrder = 3,
                SQLStatement = GetCountOfArchivedListingsWhereClause(),
                CountSQLStatement = GetCountOfArchivedListingsWhereClause(),
                DateCreated = DateTime.UtcNow,
                ToolTip = "Click to display listings that have been archived"
            };
            // Archived is built on every call but only becomes a root, after any tweet folders,
            // when showAllFolders is true. With an account present it is the tenth root.
            if (showAllFolders)
            {
                folders.Add(folder);
            }

            // Returns the root list. The caller reaches all nested folders through their
            // SubFolders collections.
            return folders;
        }
    }
}
