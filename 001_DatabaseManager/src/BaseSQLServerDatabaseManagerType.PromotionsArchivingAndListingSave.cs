/*
 * Answers feature-usage questions by counting rows, reads listings, pictures, promotions and
 * promoted listings with parameterized SQL, archives ended listings that an equal-titled or
 * equal-SKU newer listing supersedes, deletes a product after relinking its revisions, and saves
 * an eBay item into the product, listing and related tables. Every query goes through the shared
 * helpers ExecuteCountSQL, ExecuteSelectSQL, ExecuteSQL, GetDbParameters and SaveChanges, with
 * parameters named @p1, @p2 and so on in array order. Each archive method calls its Find
 * counterpart first, so the IDs it returns are read before the UPDATE runs. Saving runs in a fixed
 * order: SaveListing builds data objects from the item and patches item specifics, then
 * SaveListingDataObjectAsync writes the product first so its ProductID can be copied to the
 * listing, then the listing, then the child rows keyed by the listing's ID. Each later step runs
 * only while the earlier ones succeeded.
 */
using System.Collections.Generic;
using DataObject;

namespace DatabaseManager
{    
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using eBayAPIManager.ebaySvc;
    using ng = global::DataObject;

    using Common;
    using EntityNameEnum = Common.DataObject.EntityNameEnum;
    public abstract partial class BaseSQLServerDatabaseManagerType 
    {
        /// <summary>
        /// True when at least one product row has any of UPC, ISBN, ISBN_13, EAN, Brand or MPN set.
        /// nameof turns the enum member into the literal table name, so the SQL uses the member
        /// name exactly as written.
        /// </summary>
        public bool IsUsingUniqueIDs()
        {
            var sql = @"SELECT COALESCE(COUNT(*),0) FROM " + nameof(TableNamesEnum.Products) + " WHERE UPC IS NOT NULL OR ISBN IS NOT NULL OR ISBN_13 IS NOT NULL OR EAN IS NOT NULL OR Brand IS NOT NULL OR MPN IS NOT NULL";
            int recordCounts = ExecuteCountSQL(sql);
            return (recordCounts > 0);
        }

        /// <summary>
        /// True as soon as the Consignors table holds any row at all, whatever its contents.
        /// </summary>
        public bool IsUsingConsignor()
        {
            var sql = @"SELECT COALESCE(COUNT(*),0) FROM " + nameof(TableNamesEnum.Consignors);
            int recordCounts = ExecuteCountSQL(sql);
            return (recordCounts > 0);
        }

        /// <summary>
        /// Counts listings whose CharityID is neither NULL nor an empty string, so a blank ID does
        /// not count as using a charity.
        /// </summary>
        public bool IsUsingCharity()
        {
            var sql = @"SELECT COALESCE(COUNT(*),0) FROM " + nameof(TableNamesEnum.Listing) + " WHERE CharityID IS NOT NULL AND CharityID != ''";
            int recordCounts = ExecuteCountSQL(sql);
            return (recordCounts > 0);
        }

        /// <summary>
        /// Same rule as for charities: only a non-NULL, non-empty secondary category ID counts.
        /// </summary>
        public bool IsUsingSecondCategory()
        {
            var sql = @"SELECT COALESCE(COUNT(*),0) FROM " + nameof(TableNamesEnum.Listing) + " WHERE SecondaryCategory_CategoryID IS NOT NULL AND SecondaryCategory_CategoryID != ''";
            int recordCounts = ExecuteCountSQL(sql);
            return (recordCounts > 0);
        }

        /// <summary>
        /// The flag is stored as text and compared with the string 'true'.
        /// </summary>
        public bool IsUsingBestOffer()
        {
            var sql = @"SELECT COALESCE(COUNT(*),0) FROM " + nameof(TableNamesEnum.Listing) + " WHERE BestOfferEnabled = 'true'";
            int recordCounts = ExecuteCountSQL(sql);
            return (recordCounts > 0);
        }

        /// <summary>
        /// Any row in ListingVariations, for any listing, makes this true.
        /// </summary>
        public bool IsUsingVariations()
        {
            var sql = @"SELECT COALESCE(COUNT(*),0) FROM " + nameof(TableNamesEnum.ListingVariations);
            int recordCounts = ExecuteCountSQL(sql);
            return (recordCounts > 0);
        }

        /// <summary>
        /// Joins each listing to its product so the filter can use the product's SKU, and keeps
        /// only listings whose status text equals the Active name.
        /// </summary>
        public DataTable GetAllActiveListingsWithSKU(string sku)
        {
            var retTable = new DataTable();
            string sql = @"SELECT l.* FROM Listing l INNER JOIN Products p ON p.ProductID = l.ProductID WHERE l.ListingStatus = @p1 AND p.SKU = @p2";
            var parms = GetDbParameters(2);
            // Enum.GetName yields the member name "Active", which is the text form that
            // ListingStatus holds.
            parms[0].Value = Enum.GetName(typeof(ListingStatusCodeType), (ListingStatusCodeType)ListingStatusCodeType.Active);
            parms[1].Value = sku;
            retTable = ExecuteSelectSQL(sql, parms);
            return retTable;            
        }

        /// <summary>
        /// Aliases come from GetTablePrefix. The inner join drops template picture rows whose
        /// PictureID has no match in Pictures, and SELECT * returns the columns of both tables.
        /// </summary>
        public DataTable GetAllVariationPicturesForListingTemplateID(long listingTemplateID)
        {
            DataTable retTable = new DataTable();
            var tablePrefix = GetTablePrefix(TableNamesEnum.ListingTemplateVariationPictures);
            var tablePrefix2 = GetTablePrefix(TableNamesEnum.Pictures);
            var sql = @"SELECT * FROM " + nameof(TableNamesEnum.ListingTemplateVariationPictures) + " " + tablePrefix + " INNER JOIN " + nameof(TableNamesEnum.Pictures) + " " + tablePrefix2 + " ON " + tablePrefix2 + ".PictureID = " + tablePrefix + ".PictureID WHERE " + tablePrefix + ".ListingTemplateID = @p1";
            var parms = GetDbParameters(1);
            parms[0].Value = listingTemplateID;
            retTable = ExecuteSelectSQL(sql, parms);

            return retTable;
        }

        /// <summary>
        /// Same join as the template version, but keyed on ListingID in ListingVariationPictures.
        /// </summary>
        public DataTable GetAllVariationPicturesForListingID(long listingID)
        {
            DataTable retTable = new DataTable();
            var tablePrefix = GetTablePrefix(TableNamesEnum.ListingVariationPictures);
            var tablePrefix2 = GetTablePrefix(TableNamesEnum.Pictures);
            var sql = @"SELECT * FROM " + nameof(TableNamesEnum.ListingVariationPictures) + " " + tablePrefix + " INNER JOIN " + nameof(TableNamesEnum.Pictures) + " " + tablePrefix2 + " ON " + tablePrefix2 + ".PictureID = " + tablePrefix + ".PictureID WHERE " + tablePrefix + ".ListingID = @p1";
            var parms = GetDbParameters(1);
            parms[0].Value = listingID;
            retTable = ExecuteSelectSQL(sql, parms);

            return retTable;
        }

        /// <summary>
        /// Both the user ID and the sale ID must match, so the same sale ID stored under another
        /// user is not returned.
        /// </summary>
        public DataTable GetPromotionsByID(string eBayUserID, long promotionalSaleID)
        {
            DataTable retTable = new DataTable();
            var sql = @"SELECT * FROM " + nameof(TableNamesEnum.Promotions) + " WHERE eBayUserID = @p1 AND PromotionalSaleID = @p2";
            var parms = GetDbParameters(2);
            parms[0].Value = eBayUserID;
            parms[1].Value = promotionalSaleID;
            retTable = ExecuteSelectSQL(sql, parms);
            return retTable;
        }

        public DataTable GetAllPromotions(string eBayUserID, bool includeDeleted = true)
        {
            var retTable = new DataTable();
            string sql = @"SELECT * FROM " + nameof(TableNamesEnum.Promotions) + " WHERE";
            // The filters are counted first so GetDbParameters creates an array of exactly that
            // size before any value is set.
            int numParms = 0;
            if (!string.IsNullOrWhiteSpace(eBayUserID))
            {
                numParms++;
            }
            if (!includeDeleted)
            {
                numParms++;
            }
            var parms = GetDbParameters(numParms);
            if (numParms > 0)
            {
                int count = 0;
                if (!string.IsNullOrWhiteSpace(eBayUserID))
                {
                    // The name uses count + 1 because parameter names start at @p1 while the array
                    // index starts at 0.
                    sql = sql + " eBayUserID = @p" + (count + 1);
                    parms[count++].Value = eBayUserID;
                }
                // The parameter counted for !includeDeleted: eBay marks a deleted sale with the
                // status Deleted.
                if (!includeDeleted)
                {
                    // Status IS NULL keeps promotions with no status, because in SQL a comparison
                    // with NULL using <> is never true.
                    sql = sql + (count > 0 ? " AND" : "") + " (Status IS NULL OR Status <> @p" + (count + 1) + ")";
                    parms[count++].Value = "Deleted";
                }
            }
            else
            {
                // With no filters the statement already ends in WHERE, and 1 = 1 keeps it valid.
                // The parameter array here has zero entries.
                sql = sql + " 1 = 1";                
            }
            sql = sql + " ORDER BY PromotionalSaleName";
            retTable = ExecuteSelectSQL(sql, parms);

            return retTable;
        }

        /// <summary>
        /// Returns every promoted-listing row of one sale for one user.
        /// </summary>
        public DataTable GetAllPromotedListingsByID(string eBayUserID, long promotionalSaleID)
        {
            DataTable retTable = new DataTable();
            var sql = @"SELECT * FROM " + nameof(TableNamesEnum.PromotedListings) + " WHERE eBayUserID = @p1 AND PromotionalSaleID = @p2";
            var parms = GetDbParameters(2);
            parms[0].Value = eBayUserID;
            parms[1].Value = promotionalSaleID;
            retTable = ExecuteSelectSQL(sql, parms);
            return retTable;
        }

        /// <summary>
        /// Removes all promoted-listing rows of one sale for one user and returns whatever count
        /// ExecuteSQL reports.
        /// </summary>
        public int DeleteAllPromotedListingsByID(string eBayUserID, long promotionalSaleID)
        {
            var sql = @"DELETE FROM " + nameof(TableNamesEnum.PromotedListings) + " WHERE eBayUserID = @p1 AND PromotionalSaleID = @p2";
            var parms = GetDbParameters(2);
            parms[0].Value = eBayUserID;
            parms[1].Value = promotionalSaleID;
            int retVal= ExecuteSQL(sql, parms);
            return retVal;
        }

        /// <summary>
        /// Matches on eBayItemID only, with no user filter, so rows from several sales or users can
        /// come back.
        /// </summary>
        public DataTable GetPromotionalSaleForItemID(string eBayItemID)
        {
            DataTable retTable = new DataTable();
            var sql = @"SELECT * FROM " + nameof(TableNamesEnum.PromotedListings) + " WHERE eBayItemID = @p1";
            var parms = GetDbParameters(1);
            parms[0].Value = eBayItemID;
            retTable = ExecuteSelectSQL(sql, parms);

            return retTable;
        }

        public DataTable GetPromotionalSaleForItemIDs(List<string> eBayItemIDs)
        {
            DataTable retTable = new DataTable();
            var itemIDList = eBayItemIDs ?? new List<string>();
            if (itemIDList.Count == 0)
            {
                return retTable;
            }
            var parms = GetDbParameters(itemIDList.Count);
            var parmNames = new List<string>();
            for (int i = 0; i < itemIDList.Count; i++)
            {
                parmNames.Add("@p" + (i + 1));
                parms[i].Value = itemIDList[i];
            }
            var itemIDs = string.Join(",", parmNames);
            string sql = @"SELECT * FROM " + nameof(TableNamesEnum.PromotedListings) + " WHERE eBayItemID IN (" + itemIDs + @")";
            retTable = ExecuteSelectSQL(sql, parms);

            return retTable;
        }

        /// <summary>
        /// A listing qualifies when its Title equals the given title, its EndTime is strictly
        /// earlier than the latest EndTime among all listings with that title, and it is not
        /// Active. Example: ended listings with the same title ending at times 1, 2 and 3 return
        /// the first two. Every listing that shares the latest EndTime is kept. A blank title
        /// returns an empty list without querying.
        /// </summary>
        public List<long> FindAllListingIDsThatWillBeArchivedBasedOnMatchingTitle(string title)
        {
            var retVal = new List<long>();
            if(string.IsNullOrWhiteSpace(title))
            {
                return retVal;
            }
            // The title is passed twice because the outer query and the subquery each need their
            // own parameter. The Active status is inlined as a literal built from the enum name,
            // not from input.
            var sql = @"SELECT DISTINCT l.ListingID FROM Listing l WHERE l.Title = @p1 AND l.EndTime < (SELECT MAX(l.EndTime) FROM Listing l WHERE l.Title = @p2) AND l.ListingStatus != '" + Enum.GetName(typeof(ListingStatusCodeType), (ListingStatusCodeType)ListingStatusCodeType.Active) + @"'";
            var parms = GetDbParameters(2);
            parms[0].Value = title;
            parms[1].Value = title;
            var tbl = ExecuteSelectSQL(sql, parms);
            foreach (DataRow row in tbl.Rows)
            {
                // Column 0 is the DISTINCT ListingID, converted to long.
                retVal.Add(Convert.ToInt64(row[0]));
            }
            return retVal;
        }

        /// <summary>
        /// Reads the matching IDs first, then marks the same rows with the same conditions, so the
        /// list names the rows the UPDATE touches if nothing changes in between. Already archived
        /// listings are not excluded and can appear again. This variant has no blank-title return:
        /// Find returns an empty list, but the UPDATE still runs and matches only listings whose
        /// Title equals the given value.
        /// </summary>
        public List<long> ArchiveAllListingsMatchingTitle(string title)
        {
            var retVal = this.FindAllListingIDsThatWillBeArchivedBasedOnMatchingTitle(title);
            var sql = @"UPDATE l SET l.IsArchived = 'true' FROM Listing l WHERE l.Title = @p1 AND l.EndTime < (SELECT MAX(l.EndTime) FROM Listing l WHERE l.Title = @p2) AND l.ListingStatus != '" + Enum.GetName(typeof(ListingStatusCodeType), (ListingStatusCodeType)ListingStatusCodeType.Active) + @"'";
            var parms = GetDbParameters(2);
            parms[0].Value = title;
            parms[1].Value = title;
            this.ExecuteSQL(sql, parms);
            return retVal;
        }

        /// <summary>
        /// Same rule as the title version, but listings are grouped through their product's SKU.
        /// Listings of different products that share a SKU are compared against one latest EndTime.
        /// A blank SKU returns an empty list without querying.
        /// </summary>
        public List<long> FindAllListingIDsThatWillBeArchivedBasedOnMatchingSKU(string sku)
        {
            var retVal = new List<long>();
            if (string.IsNullOrWhiteSpace(sku))
            {
                return retVal;
            }
            var sql = @"SELECT DISTINCT l.ListingID FROM Listing l INNER JOIN Products p ON p.ProductID = l.ProductID WHERE p.SKU = @p1 AND l.EndTime < (SELECT MAX(l.EndTime) FROM Listing l INNER JOIN Products p ON p.ProductID = l.ProductID WHERE p.SKU = @p2) AND l.ListingStatus != '" + Enum.GetName(typeof(ListingStatusCodeType), (ListingStatusCodeType)ListingStatusCodeType.Active) + @"'";
            var parms = GetDbParameters(2);
            parms[0].Value = sku;
            parms[1].Value = sku;
            var tbl = ExecuteSelectSQL(sql, parms);
            foreach (DataRow row in tbl.Rows)
            {
                retVal.Add(Convert.ToInt64(row[0]));
            }
            return retVal;
        }

        /// <summary>
        /// Unlike the title version, a blank SKU returns before the UPDATE, so nothing is marked.
        /// </summary>
        public List<long> ArchiveAllListingsMatchingSKU(string sku)
        {
            var retVal = this.FindAllListingIDsThatWillBeArchivedBasedOnMatchingSKU(sku);
            if (string.IsNullOrWhiteSpace(sku))
            {
                return retVal;
            }
            // IsArchived is written as the text 'true'. The join makes the UPDATE reach only
            // listings that have a product row.
            var sql = @"UPDATE l SET l.IsArchived = 'true' FROM Listing l INNER JOIN Products p ON p.ProductID = l.ProductID WHERE p.SKU = @p1 AND l.EndTime < (SELECT MAX(l.EndTime) FROM Listing l INNER JOIN Products p ON p.ProductID = l.ProductID WHERE p.SKU = @p2) AND l.ListingStatus != '" + Enum.GetName(typeof(ListingStatusCodeType), (ListingStatusCodeType)ListingStatusCodeType.Active) + @"'";
            var parms = GetDbParameters(2);
            parms[0].Value = sku;
            parms[1].Value = sku;
            this.ExecuteSQL(sql, parms);
            return retVal;
        }

        /// <summary>
        /// Requires both the title and the SKU to match. A null, empty or whitespace SKU is treated
        /// as no SKU and matches only products whose SKU is NULL, so a product storing an
        /// empty-string SKU matches neither branch. A blank title returns an empty list.
        /// </summary>
        public List<long> FindAllListingIDsThatWillBeArchivedBasedOnMatchingTitleAndSKU(string title, string sku)
        {
            var retVal = new List<long>();
            if (string.IsNullOrWhiteSpace(title))
            {
                return retVal;
            }
            string sql;
            DbParameter[] parms;
            if (string.IsNullOrWhiteSpace(sku))
            {
                sql = @"SELECT DISTINCT l.ListingID FROM Listing l INNER JOIN Products p ON p.ProductID = l.ProductID WHERE l.Title = @p1 AND p.SKU IS NULL AND l.EndTime < (SELECT MAX(l.EndTime) FROM Listing l INNER JOIN Products p ON p.ProductID = l.ProductID WHERE l.Title = @p2 AND p.SKU IS NULL) AND l.ListingStatus != '" + Enum.GetName(typeof(ListingStatusCodeType), (ListingStatusCodeType)ListingStatusCodeType.Active) + @"'";
                parms = GetDbParameters(2);
                parms[0].Value = title;
                parms[1].Value = title;
            }
            else
            {
                // The outer query and the subquery each need a title and a SKU, hence four
                // parameters in the order title, sku, title, sku.
                sql = @"SELECT DISTINCT l.ListingID FROM Listing l INNER JOIN Products p ON p.ProductID = l.ProductID WHERE l.Title = @p1 AND p.SKU = @p2 AND l.EndTime < (SELECT MAX(l.EndTime) FROM Listing l INNER JOIN Products p ON p.ProductID = l.ProductID WHERE l.Title = @p3 AND p.SKU = @p4) AND l.ListingStatus != '" + Enum.GetName(typeof(ListingStatusCodeType), (ListingStatusCodeType)ListingStatusCodeType.Active) + @"'";
                parms = GetDbParameters(4);
                parms[0].Value = title;
                parms[1].Value = sku;
                parms[2].Value = title;
                parms[3].Value = sku;
            }
            var tbl = ExecuteSelectSQL(sql, parms);
            foreach (DataRow row in tbl.Rows)
            {
                retVal.Add(Convert.ToInt64(row[0]));
            }
            return retVal;
        }

        /// <summary>
        /// Reads the IDs through the Find method, then runs the UPDATE with the same branch choice
        /// on the SKU. A blank title returns before any update.
        /// </summary>
        public List<long> ArchiveAllListingsMatchingTitleAndSKU(string title, string sku)
        {
            var retVal = this.FindAllListingIDsThatWillBeArchivedBasedOnMatchingTitleAndSKU(title, sku);
            if (string.IsNullOrWhiteSpace(title))
            {
                return retVal;
            }
            string sql;
            DbParameter[] parms;
            if (string.IsNullOrWhiteSpace(sku))
            {
                sql = @"UPDATE l SET l.IsArchived = 'true' FROM Listing l INNER JOIN Products p ON p.ProductID = l.ProductID WHERE l.Title = @p1 AND p.SKU IS NULL AND l.EndTime < (SELECT MAX(l.EndTime) FROM Listing l INNER JOIN Products p ON p.ProductID = l.ProductID WHERE l.Title = @p2 AND p.SKU IS NULL) AND l.ListingStatus != '" + Enum.GetName(typeof(ListingStatusCodeType), (ListingStatusCodeType)ListingStatusCodeType.Active) + @"'";
                parms = GetDbParameters(2);
                parms[0].Value = title;
                parms[1].Value = title;
            }
            else
            {
                sql = @"UPDATE l SET l.IsArchived = 'true' FROM Listing l INNER JOIN Products p ON p.ProductID = l.ProductID WHERE l.Title = @p1 AND p.SKU = @p2 AND l.EndTime < (SELECT MAX(l.EndTime) FROM Listing l INNER JOIN Products p ON p.ProductID = l.ProductID WHERE l.Title = @p3 AND p.SKU = @p4) AND l.ListingStatus != '" + Enum.GetName(typeof(ListingStatusCodeType), (ListingStatusCodeType)ListingStatusCodeType.Active) + @"'";
                parms = GetDbParameters(4);
                parms[0].Value = title;
                parms[1].Value = sku;
                parms[2].Value = title;
                parms[3].Value = sku;
            }
            this.ExecuteSQL(sql, parms);
            return retVal;
        }

        /// <summary>
        /// Returns eBayItemID for every listing whose title occurs on more than one listing row,
        /// whatever its status or archive flag.
        /// </summary>
        public DataTable GetAllListingsWithRepeatingTitle()
        {
            string sql = @"SELECT eBayItemID FROM " + nameof(TableNamesEnum.Listing) + " WHERE Title IN (SELECT Title FROM " + nameof(TableNamesEnum.Listing) + " GROUP BY Title HAVING COUNT(*) > 1)";
            var retTable = ExecuteSelectSQL(sql);
            return retTable;
        }

        /// <summary>
        /// The table name is put in with string.Format. The parameter formats the Active member
        /// with "{0}", which gives the same "Active" text as Enum.GetName. Only a NULL
        /// CFNamesAndValues counts as missing; an empty string counts as present.
        /// </summary>
        public DataTable GetAllActiveListingsMissingCustomFields()
        {
            string sqlx1 = @"SELECT * FROM {0} WHERE ListingStatus = @p1 AND CFNamesAndValues IS NULL";
            string sql = string.Format(sqlx1, Enum.GetName(typeof(TableNamesEnum), TableNamesEnum.Listing));
            var parms = GetDbParameters(1);            
            parms[0].Value = string.Format("{0}",((ListingStatusCodeType)ListingStatusCodeType.Active));
            DataTable retTable = ExecuteSelectSQL(sql, parms);
            return retTable;
        }

        public DataTable GetLatestListingsMatchingTitleAndHavingCustomFields(string title)
        {
            // TOP 1 with ORDER BY ListingId DESC returns at most one row, the matching listing
            // with the highest ListingId that has custom fields.
            string sqlx1 = @"SELECT TOP 1 * FROM {0} WHERE Title = @p1 AND CFNamesAndValues IS NOT NULL ORDER BY ListingId DESC";
            string sql = string.Format(sqlx1, Enum.GetName(typeof(TableNamesEnum), TableNamesEnum.Listing));
            var parms = GetDbParameters(1);
            parms[0].Value = title;
            DataTable retTable = ExecuteSelectSQL(sql, parms);
            return retTable;
        }

        /// <summary>
        /// The innermost query finds SKUs that occur on more than one listing row, counting a
        /// product listed twice. The middle query takes every product with such a SKU, and the
        /// outer query returns all their listings. A NULL SKU never satisfies IN, so listings
        /// without a SKU never appear.
        /// </summary>
        public DataTable GetAllListingsRepeatingSKU()
        {
            string sql = @"SELECT eBayItemID FROM " + nameof(TableNamesEnum.Listing) + " WHERE ProductID IN (SELECT ProductID FROM " + nameof(TableNamesEnum.Products) + " WHERE SKU IN (SELECT p.SKU FROM " + nameof(TableNamesEnum.Listing) + " l INNER JOIN " + nameof(TableNamesEnum.Products) + " p ON p.ProductID = l.ProductID GROUP BY p.SKU HAVING COUNT(*) > 1))";
            var retTable = ExecuteSelectSQL(sql);
            return retTable;
        }

        public DataTable GetAllListingsRepeatingTitleAndSKU()
        {
            // Two halves joined by UNION, which also removes duplicate item IDs. The first returns
            // listings with a SKU when another listing has the same title and the same SKU. The
            // second returns SKU-less listings when another SKU-less listing has the same title.
            // The WHERE in each EXISTS already fixes title and SKU, so its group count is the
            // number of matching rows.
            string sql = @"SELECT l.eBayItemID FROM Listing l INNER JOIN Products p ON p.ProductID = l.ProductID WHERE EXISTS (SELECT 1 FROM Listing l1 INNER JOIN Products p1 ON p1.ProductID = l1.ProductID WHERE l1.Title = l.Title AND p1.SKU = p.SKU GROUP BY l1.Title, p1.SKU HAVING COUNT(*) > 1) AND p.SKU IS NOT NULL UNION SELECT l.eBayItemID FROM Listing l INNER JOIN Products p ON p.ProductID = l.ProductID WHERE EXISTS (SELECT 1 FROM Listing l1 INNER JOIN Products p1 ON p1.ProductID = l1.ProductID WHERE l1.Title = l.Title AND p1.SKU IS NULL GROUP BY l1.Title HAVING COUNT(*) > 1) AND p.SKU IS NULL";
            var retTable = ExecuteSelectSQL(sql);
            return retTable;
        }

        /// <summary>
        /// A missing product, a null table or no rows ends the call with nothing changed.
        /// </summary>
        public void DeleteProduct(long productID)
        {
            var product = this.GetProductById(productID);
            if(product == null)
            {
                return;
            }
            if(product.Rows.Count == 0)
            {
                return;
            }
            var productRow = product.Rows[0];
            // Zero stands for "no parent": a NULL column leaves it at 0.
            long revisedFromProductID = 0;

            if(productRow["RevisedFromProductID"] != System.DBNull.Value)
            {
                revisedFromProductID = Convert.ToInt64(productRow["RevisedFromProductID"]);
            }

            // Products revised from the one being deleted are re-pointed to its own parent, so the
            // revision chain skips the deleted link. Example: C revised from B revised from A;
            // deleting B sets C's RevisedFromProductID to A. If B had no parent, C's becomes NULL.
            var revisedProducts = this.GetAllProductsRevisedFromThisProduct(productID);
            foreach (DataRow row in revisedProducts.Rows)
            {
                if(revisedFromProductID > 0)
                {
                    row["RevisedFromProductID"] = revisedFromProductID;   
                }
                else
                {
                    row["RevisedFromProductID"] = System.DBNull.Value;
                }
            }
            // These rows are saved before the delete, so no remaining product still points at the
            // deleted ID.
            this.SaveChanges(revisedProducts, nameof(TableNamesEnum.Products));
            this.DeleteProductAndAssociatedDataByID(productID);
        }
        
        /// <summary>
        /// Returns a two-element array. Element 0 is the response, carrying errors and timing.
        /// Element 1 is the listing's flaggedCount, or 0 when the item is null or building fails
        /// before that value is read. A null item returns at once, with no inputs or time recorded.
        /// </summary>
        public object[] SaveListing(ItemType item, bool? forceEndListingBeforeAutoRenewal, DateTime timeRequestProcessed, long? productId)
        {
            var retVal = new object[2];
            retVal[0] = null;
            retVal[1] = 0;
            MySqlResponseType response = new MySqlResponseType();
            retVal[0] = response;
            response.PerformanceDataObject.EntityName = EntityNameEnum.SaveListingAsync;
            if (item == null)
            {
                return retVal;
            }

            response.PerformanceDataObject.AddInput("Item Id", item.ItemID);
            response.PerformanceDataObject.AddInput("Product Id", Convert.ToString(productId));
            // The finally block records the elapsed milliseconds even when an exception was
            // caught.
            var start = DateTime.UtcNow;
            try
            {
                // The builders split the API item into separate data objects, one per group of
                // tables. productId is handed on so the product built can refer to an existing
                // product.
                ProductDOType productDO = EBayListingProductBuilderType.CreateListingProductDO(item, productId, this, LogManager);
                eBayListingDOType listingDO = EBayListingBuilderType.CreateListingDO(item, timeRequestProcessed, productId, this);
                listingDO.ForceEndListingBeforeAutoRenewal = forceEndListingBeforeAutoRenewal;
                EBayListingBRDDOType listingBRDDO = EBayListingBRDBuilderType.CreateListingBRDDO(item);
                ng.eBayCharityProfileDOType listingCharityProfileDO = EBayListingCharityProfileBuilderType.CreateListingCharityProfileDO(item);
                List<ng.EBayListingItemSpecificsDOType> listingItemSpecificDO = EBayListingItemSpecificsBuilderType.CreateListingItemSpecificDO(item);


                // There can be an issue with itemspecifics where ConditionDescriptors does not show all values correctly. Repace / replenish itemspecics 
                // with the correct values
                if(!string.IsNullOrWhiteSpace(listingDO.ConditionDescriptors))
                {
                    // For each decoded descriptor, the first item specific with the same Name gets
                    // the descriptor's first value, and an unmatched descriptor is appended as a
                    // new specific. Only the first value is kept, and a descriptor with no values
                    // gives null. When decoding returns null this loop is skipped, but the Graded
                    // step below still runs.
                    var nvType = DatabaseManager.BLManagerXXX.DecodeConditionDescriptors(listingDO.ConditionDescriptors);
                    if(nvType != null)
                    {
                        foreach(var descriptor in nvType)
                        {
                            var name = descriptor.Name;
                            bool found = false;
                            foreach(var itemSpec in listingItemSpecificDO)
                            {
                                if(itemSpec.Name == name)
                                {
                                    found = true;
                                    itemSpec.Value = (descriptor.Value != null && descriptor.Value.Length > 0) ? descriptor.Value[0] : null;
                                    break;
                                }
                            }
                            if(!found)
                            {
                                var itemSpec = new ng.EBayListingItemSpecificsDOType()
                                {
                                    EBayItemID = item.ItemID,
                                    Name = descriptor.Name,
                                    Value = (descriptor.Value != null && descriptor.Value.Length > 0) ? descriptor.Value[0] : null
                                };
                                listingItemSpecificDO.Add(itemSpec);
                            }
                        }
                    }
                    // Also need to create graded IS as these aren't being updated in BuildListingDC when grading otherwise
                    if(listingDO.ConditionID != null)
                    {
                        // This step sits inside the ConditionDescriptors check, so it runs only
                        // for listings that have descriptors and a ConditionID.
                        var name = "Graded";
                        bool found = false;
                        foreach(var itemSpec in listingItemSpecificDO)
                        {
                            if(itemSpec.Name == name)
                            {
                                found = true;
                                // ConditionID 2750 gives "Yes" and any other value gives "No".
                                itemSpec.Value = (listingDO.ConditionID.Value == 2750) ? "Yes" : "No";
                                break;
                            }
                        }
                        if(!found)
                        {
                            var itemSpec = new ng.EBayListingItemSpecificsDOType()
                            {
                                EBayItemID = item.ItemID,
                                Name = name,
                                Value = (listingDO.ConditionID != null && listingDO.ConditionID.Value == 2750) ? "Yes" : "No"
                            };
                            listingItemSpecificDO.Add(itemSpec);
                        }
                    }
                }


                List<ng.EBayListingVariationDOType> eBayListingVariationDOType = EBayListingVariationsBuilderType.CreateListingVariationDO(item);
                List<ng.ListingVariationPicturesDOType> eBayListingVariationPicturesDOType = EBayListingVariationsPicturesBuilderType.CreateListingVariationPicturesDO(item);
                List<ng.EBayListingCompatibilityDOType> eBayListingCompatibilityDOType = EBayListingCompatibilityBuilderType.CreateListingCompatibilityDO(item);
                // The flagged count is stored before the save, so the caller gets it even if
                // saving fails.
                retVal[1] = listingDO.flaggedCount;
                // Called synchronously; its errors and timing are merged into this method's
                // response.
                var databaseResult = this.SaveListingDataObjectAsync(productDO, listingDO, listingBRDDO, listingCharityProfileDO, listingItemSpecificDO, eBayListingVariationDOType, eBayListingVariationPicturesDOType, eBayListingCompatibilityDOType); 
                response.MergeResponse(databaseResult);   
                
                // Shipping overrides are saved after the merge, whatever the outcome of the
                // data-object save.
                this.SaveShippingServiceCostOverrideListForItem(
                        item.ItemID, 
                        item.ShippingServiceCostOverrideList
                );
            }
            catch (Exception exc)
            {
                // The message goes into the response and the exception is handed to
                // HandleException.
                response.AddErrorMessage(exc.Message);
                this.HandleException(exc);
            }
            finally
            {
                response.PerformanceDataObject.TotalExecutionTimeInMS = (DateTime.UtcNow - start).TotalMilliseconds;
            }
            return retVal;
        }

        /// <summary>
        /// Writes the built objects in a fixed order. Product and listing failures return at once
        /// with a message. Each later step runs only while success is still true, and its out
        /// message is merged. Rows written by earlier steps are not undone here when a later step
        /// fails.
        /// </summary>
        private MyMethodResponseType SaveListingDataObjectAsync(
            ProductDOType productDO, 
            eBayListingDOType eBayListingDO, 
            EBayListingBRDDOType eBayListingBRDDO, 
            ng.eBayCharityProfileDOType eBayCharityProfileDO, 
            List<ng.EBayListingItemSpecificsDOType> eBayListingItemSpecificsDOs, 
            List<ng.EBayListingVariationDOType> eBayListingVariationDOs,
            List<ng.ListingVariationPicturesDOType> listingVariationPicturesDOs,
            List<ng.EBayListingCompatibilityDOType> eBayListingCompatibilityDOs
        )
        {
            MyMethodResponseType response = new MyMethodResponseType();
            response.PerformanceDataObject.EntityName = EntityNameEnum.SaveListingDataObjectAsync;
            var start = DateTime.UtcNow;
            
            try
            {                
                bool success = true;
                // success starts true, so this block always runs; the check keeps the same shape
                // as the steps below.
                if (success)
                {
                    success = this.SaveProduct(productDO);
                    if (!success)
                    {
                        response.AddErrorMessage("Could not save product. ItemID: " + eBayListingDO.eBayItemID);
                        return response;
                    }

                    // Copies the ProductID that SaveProduct wrote back, including a newly
                    // generated one, so the listing row refers to the product just saved.
                    SetProductID(eBayListingDO, productDO);

                    success = this.SaveListing(eBayListingDO);
                    if (!success)
                    {
                        response.AddErrorMessage("Could not save listing. ItemID: " + eBayListingDO.eBayItemID);
                        return response;
                    }
                }
            
                // The ListingID is read from the data object after its save, and every child row
                // below is keyed to it.
                long listingID = eBayListingDO.ListingID;
                if (success)
                {
                    success = this.SaveListingBRD(out var brdMessage, eBayListingBRDDO, listingID);
                    response.MergeResponse(brdMessage);
                }

                if (success)
                {
                    // A null profile counts as success, so listings without a charity continue to
                    // the item specifics.
                    success = this.SaveCharityProfile(eBayCharityProfileDO);
                    if (!success)
                    {
                        response.AddErrorMessage("Could not save charity profile. CharityID: " + eBayCharityProfileDO.CharityID);
                    }
                }

                if (success)
                {
                    success = this.SaveListingsItemSpecifics(out var itemSpecificsMessage, eBayListingItemSpecificsDOs, listingID);
                    response.MergeResponse(itemSpecificsMessage);
                }

                if (success)
                {
                    success = this.SaveListingsVariations(out var variationMessage, eBayListingVariationDOs, listingID);
                    response.MergeResponse(variationMessage);
                }

                if (success)
                {
                    // The result is an object array: element 0 converts to the success flag and
                    // element 1 is the response. The "as" cast gives null when element 1 is not a
                    // MySqlResponseType.
                    var databaseResult = this.SaveListingsVariationsPicturesAsync(listingVariationPicturesDOs, listingID);
                    success = Convert.ToBoolean(databaseResult[0]);
                    MySqlResponseType uploadVariationMessage = databaseResult[1] as MySqlResponseType;

                    response.MergeResponse(uploadVariationMessage);
                }

                if (success)
                {
                    // Compatibilities are saved only when the built count equals
                    // NumCompatibilities on the listing. Example: 12 built against 10 expected
                    // saves nothing, adds no message and leaves success unchanged.
                    if (eBayListingCompatibilityDOs.Count == eBayListingDO.NumCompatibilities)
                    {
                        success = this.SaveListingsCompatibilities(out var compatMessage, eBayListingCompatibilityDOs, listingID);
                        
                        response.MergeResponse(compatMessage); 
                    }
                }
            }
            catch (Exception exc)
            {
                response.AddErrorMessage(exc.Message);
                this.HandleException(exc);
            }
            finally
            {
                response.PerformanceDataObject.TotalExecutionTimeInMS = (DateTime.UtcNow - start).TotalMilliseconds;
            }

            return response;
        }

        private void SetProductID(eBayListingDOType eBayListingDO, ProductDOType productDO)
        {
            eBayListingDO.ProductID = productDO.ProductID;
        }

        /// <summary>
        /// Saves the product a listing is built from: a product without a row gets one and takes
        /// its new ProductID, an existing one is updated. Its description goes to
        /// ProductsDescription. Custom fields are cleared only when the product allows it.
        /// </summary>
        private bool SaveProduct(ProductDOType productDO)
        {
            // Looks up the row by ProductID. No row makes isNew true and a fresh row is built from
            // the table's schema.
            string sql = "SELECT * FROM " + TableNamesEnum.Products.ToString() + " WHERE ProductID = @p1";
            DbParameter[] parameters = GetDbParameters(1);
            parameters[0].Value = productDO.ProductID;
            DataTable dt = ExecuteSelectSQL(sql, parameters);

            bool isNew = dt.Rows.Count == 0;
            DataRow dr = isNew ? dt.NewRow() : dt.Rows[0];
            if (!isNew)
            {
                // Sets the fetched row to Unchanged before the edits below, so SaveChanges sees
                // only the fields set here as the update.
                dr.AcceptChanges();
            }

            SetFieldValue(dr, "Title", productDO.Title);
            SetFieldValue(dr, "SubTitle", productDO.SubTitle);
            SetFieldValue(dr, "ConditionDescription", productDO.ConditionDescription);
            SetFieldValue(dr, "LotSize", productDO.LotSize);
            SetFieldValue(dr, "MeasurementSystem", productDO.MeasurementSystem);
            SetFieldValue(dr, "PackageLength", productDO.PackageLength);
            SetFieldValue(dr, "PackageWidth", productDO.PackageWidth);
            SetFieldValue(dr, "PackageHeight", productDO.PackageHeight);
            SetFieldValue(dr, "WeightMajor", productDO.WeightMajor);
            SetFieldValue(dr, "WeightMinor", productDO.WeightMinor);
            SetFieldValue(dr, "MetricPackageLength", productDO.MetricPackageLength);
            SetFieldValue(dr, "MetricPackageWidth", productDO.MetricPackageWidth);
            SetFieldValue(dr, "MetricPackageHeight", productDO.MetricPackageHeight);
            SetFieldValue(dr, "MetricWeightMajor", productDO.MetricWeightMajor);
            SetFieldValue(dr, "MetricWeightMinor", productDO.MetricWeightMinor);
            SetFieldValue(dr, "UPC", productDO.UPC);
            SetFieldValue(dr, "ISBN", productDO.ISBN);
            SetFieldValue(dr, "ISBN_13", productDO.ISBN_13);
            SetFieldValue(dr, "EAN", productDO.EAN);
            SetFieldValue(dr, "ASIN", productDO.ASIN);
            SetFieldValue(dr, "Brand", productDO.Brand);
            SetFieldValue(dr, "MPN", productDO.MPN);
            SetFieldValue(dr, "eBayProductReferenceID", productDO.eBayProductReferenceID);
            SetFieldValue(dr, "eBayProductID", productDO.eBayProductID);
            SetFieldValue(dr, "eBayProductDetailsURL", productDO.eBayProductDetailsURL);
            SetFieldValue(dr, "TrackInventory", productDO.TrackInventory);
            SetFieldValue(dr, "SKU", productDO.SKU);
            SetFieldValue(dr, "AverageUnitCost", productDO.AverageUnitCost);
            SetFieldValue(dr, "IsObsolete", productDO.IsObsolete);
            SetFieldValue(dr, "AdTemplateID", productDO.AdTemplateID);
            SetFieldValue(dr, "StorageLocationBin", productDO.StorageLocationBin);
            SetFieldValue(dr, "InventoryID", productDO.InventoryID);
            SetFieldValue(dr, "IncludeStockPhotoURL", productDO.IncludeStockPhotoURL);
            SetFieldValue(dr, "UseStockPhotoURLAsGallery", productDO.UseStockPhotoURLAsGallery);
            SetFieldValue(dr, "StockPhotoURL", productDO.StockPhotoURL);
            SetFieldValue(dr, "IncludeeBayProductDetails", productDO.IncludeeBayProductDetails);
            string customFields = productDO.GetCustomFieldNamesAndValuesAsString();
            // Custom fields are written when the string is non-empty, or when it is empty and the
            // product may clear them. Otherwise the stored value is kept.
            if (!string.IsNullOrEmpty(customFields) || productDO.CanClearCustomFields)
            {
                SetFieldValue(dr, "CFNamesAndValues", customFields);
            }

            if (isNew)
            {
                dt.Rows.Add(dr);
            }
            // After this save, the ProductID is read back from the same row, so this depends on
            // SaveChanges writing the generated key into dr.
            if (!SaveChanges(dt, TableNamesEnum.Products.ToString(), "ProductID"))
            {
                return false;
            }
            productDO.ProductID = Convert.ToInt64(dr["ProductID"]);

            // The description row is keyed by the ProductID just obtained and saved with an empty
            // key-column argument, so no generated ID is read back.
            sql = "SELECT * FROM " + TableNamesEnum.ProductsDescription.ToString() + " WHERE ProductID = @p1";
            parameters = GetDbParameters(1);
            parameters[0].Value = productDO.ProductID;
            dt = ExecuteSelectSQL(sql, parameters);
            isNew = dt.Rows.Count == 0;
            dr = isNew ? dt.NewRow() : dt.Rows[0];
            if (!isNew)
            {
                dr.AcceptChanges();
            }

            SetFieldValue(dr, "ProductID", productDO.ProductID);
            SetFieldValue(dr, "Description", productDO.Description);
            if (isNew)
            {
                dt.Rows.Add(dr);
            }
            // The method's result is the description save; a false here comes after the Products
            // row is already saved.
            return SaveChanges(dt, TableNamesEnum.ProductsDescription.ToString(), "");
        }

        /// <summary>
        /// Saves a listing's charity under its CharityID: a new charity gets a row, a known one is
        /// updated. A listing without a charity has nothing to save.
        /// </summary>
        private bool SaveCharityProfile(ng.eBayCharityProfileDOType charityProfileDO)
        {
            if (charityProfileDO == null)
            {
                return true;
            }

            string sql = "SELECT * FROM " + TableNamesEnum.CharityProfiles.ToString() + " WHERE CharityID = @p1";
            DbParameter[] parameters = GetDbParameters(1);
            // A null CharityID is sent as DBNull. Under SQL Server's default ANSI_NULLS setting,
            // "CharityID = NULL" matches no row, so a profile without an ID always becomes a new
            // row.
            parameters[0].Value = (object)charityProfileDO.CharityID ?? DBNull.Value;
            DataTable dt = ExecuteSelectSQL(sql, parameters);

            bool isNew = dt.Rows.Count == 0;
            DataRow dr = isNew ? dt.NewRow() : dt.Rows[0];
            if (!isNew)
            {
                dr.AcceptChanges();
            }

            SetFieldValue(dr, "CharityID", charityProfileDO.CharityID);
            SetFieldValue(dr, "CharityName", charityProfileDO.CharityName);
            SetFieldValue(dr, "CharityNumber", charityProfileDO.CharityNumber);
            SetFieldValue(dr, "DonationPercent", charityProfileDO.DonationPercent);
            SetFieldValue(dr, "LogoURL", charityProfileDO.LogoURL);
            SetFieldValue(dr, "Status", charityProfileDO.Status);
            if (isNew)
            {
                dt.Rows.Add(dr);
            }
            // CharityProfileID is passed as the key column and read back from dr just below, so a
            // new profile's generated ID reaches the data object.
            if (!SaveChanges(dt, TableNamesEnum.CharityProfiles.ToString(), "CharityProfileID"))
            {
                return false;
            }
            charityProfileDO.CharityProfileID = Convert.ToInt64(dr["CharityProfileID"]);
            return true;
        }
    }     
}
