/*
 * Builds SQL WHERE fragments for counting eBay orders by paid, shipped and reimbursed state. It
 * also finds the stored pictures that match a sold item's variation, and reads, saves and deletes
 * Shopify products together with their images, metafields, options and variants. The order-clause
 * methods start from GetCountOfTransactionsWhereClause and the Orders alias from GetTablePrefix,
 * and return text for a caller to splice into a count query. Saving runs top down:
 * SaveShopifyProduct writes the product row, reads back its SysId, stamps it onto each metafield,
 * image, option and variant, then hands each one to its own save method. Each save method has the
 * same shape: look the row up by Id or a fallback key, reuse it or make a new one, copy the
 * fields, set the audit timestamps and push the table through SaveChanges.
 */
using eBayAPIManager.ebaySvc;
using ShopifyShared.Model;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data;
using System.Linq;

namespace DatabaseManager
{
    public abstract partial class BaseSQLServerDatabaseManagerType : IDatabaseManager
    {
        #region Order Clauses

        /// <summary>
        /// Selects unpaid, unshipped, non-archived orders, optionally narrowed by age in days since
        /// CreatedTime and by buyer; for example unpaidDaysStart 3 and unpaidDaysEnd 10 keep orders
        /// created between 3 and 10 days ago, measured by the server's UTC clock.
        /// </summary>
        public string GetCountOfAllUnPaidUnShippedOrdersWhereClause(SiteCodeType? siteCode = null, bool includeArchivedSales = false, bool onlyArchivedSales = false, int? unpaidDaysStart = null, int? unpaidDaysEnd = null, string buyerUserID = null, bool groupByBuyerUserID = false)
        {
            string ordersTablePrefix = GetTablePrefix(Common.TableNamesEnum.Orders);

            // Booleans are compared as the strings 'true' and 'false', which SQL Server converts
            // to bit values when comparing with a bit column.
            string where = GetCountOfTransactionsWhereClause(siteCode) + " AND "  + ordersTablePrefix + ".IsArchived = 'false'";

            //NOT PAID AND NOT SHIPPED along with any given min and max unpaid days
            where += " AND " + ordersTablePrefix + ".IsPaid = 'false' AND " + ordersTablePrefix + ".IsShipped = 'false'";

            // A null or non-positive bound adds no filter, so 0 means open-ended rather than
            // created today. DATEDIFF counts day boundaries crossed, so an order created late
            // yesterday already counts as 1 day.
            if (unpaidDaysStart != null && unpaidDaysStart > 0)
                where += " AND DATEDIFF(day, " + ordersTablePrefix + ".CreatedTime, GETUTCDATE()) >= " + unpaidDaysStart.ToString();

            if (unpaidDaysEnd != null && unpaidDaysEnd > 0)
                where += " AND DATEDIFF(day, " + ordersTablePrefix + ".CreatedTime, GETUTCDATE()) <= " + unpaidDaysEnd.ToString();

            // Single quotes are doubled before the value is inlined into the text, so a buyer ID
            // ab'c becomes 'ab''c' in the SQL.
            if (!string.IsNullOrWhiteSpace(buyerUserID))
                where += " AND "  + ordersTablePrefix + ".BuyerUserID = '" + buyerUserID.Replace("'", "''") + "'";

            // The GROUP BY is appended to the returned text, so with this flag the result is no
            // longer a bare predicate and a caller must not add further AND conditions after it.
            if (groupByBuyerUserID)
                where += " GROUP BY " + ordersTablePrefix + ".BuyerUserID";

            return where;
        }

        /// <summary>
        /// Same shape as the unpaid clause, but selects paid, unshipped orders and measures age
        /// from PaidTime; e.g. paidDaysStart 2 keeps orders paid at least 2 day boundaries ago.
        /// </summary>
        public string GetCountOfAllPaidUnShippedOrdersWhereClause(SiteCodeType? siteCode = null, bool includeArchivedSales = false, bool onlyArchivedSales = false, int? paidDaysStart = null, int? paidDaysEnd = null)
        {
            string ordersTablePrefix = GetTablePrefix(Common.TableNamesEnum.Orders);

            string where = GetCountOfTransactionsWhereClause(siteCode) + " AND "  + ordersTablePrefix + ".IsArchived = 'false'";

            //PAID AND NOT SHIPPED along with any given min and max unshipped days
            where += " AND " + ordersTablePrefix + ".IsPaid = 'true' AND " + ordersTablePrefix + ".IsShipped = 'false'";

            if (paidDaysStart != null && paidDaysStart > 0)
                where += " AND DATEDIFF(day, " + ordersTablePrefix + ".PaidTime, GETUTCDATE()) >= " + paidDaysStart.ToString();

            if (paidDaysEnd != null && paidDaysEnd > 0)
                where += " AND DATEDIFF(day, " + ordersTablePrefix + ".PaidTime, GETUTCDATE()) <= " + paidDaysEnd.ToString();

            return where;
        }

        /// <summary>
        /// Paid and shipped, non-archived orders, with no age window.
        /// </summary>
        public string GetCountOfAllPaidAndShippedOrdersWhereClause(SiteCodeType? siteCode = null, bool includeArchivedSales = false, bool onlyArchivedSales = false)
        {
            string ordersTablePrefix = GetTablePrefix(Common.TableNamesEnum.Orders);

            string where = GetCountOfTransactionsWhereClause(siteCode) + " AND "  + ordersTablePrefix + ".IsArchived = 'false'";

            //PAID AND SHIPPED
            where += " AND " + ordersTablePrefix + ".IsPaid = 'true' AND " + ordersTablePrefix + ".IsShipped = 'true'";

            return where;
        }

        /// <summary>
        /// Tests only the reimbursed flag, not paid or shipped state, so a reimbursed order can
        /// also match one of the clauses above.
        /// </summary>
        public string GetCountOfReimbursedOrdersWhereClause(SiteCodeType? siteCode = null, bool includeArchivedSales = false, bool onlyArchivedSales = false)
        {
            string ordersTablePrefix = GetTablePrefix(Common.TableNamesEnum.Orders);

            string where = GetCountOfTransactionsWhereClause(siteCode) + " AND "  + ordersTablePrefix + ".IsArchived = 'false'";

            //Canceled or Refunded
            where += " AND " + ordersTablePrefix + ".IsReimbursed = 'true'";

            return where;
        }

        #endregion

        /// <summary>
        /// The transaction gives the eBay item and its variation text, the listing names which
        /// variation specific drives pictures, and that specific's value selects rows in
        /// ListingVariationPictures.
        /// </summary>
        public void getVariationPicturePaths(string orderLineItemID, out List<string> localPaths, out List<string> uploadedPaths)
        {
            // Both lists are created before any lookup, so each early return below hands back
            // empty lists rather than null.
            localPaths = new List<string>();
            uploadedPaths = new List<string>();

            DataTable dtTransaction = GetTransactionByOrderLineItemID(orderLineItemID);
            if (dtTransaction == null || dtTransaction.Rows.Count == 0)
                return;

            // Only the first matching transaction row is used, and further down only the first
            // listing row.
            DataRow drT = dtTransaction.Rows[0];

            string itemID = drT["ItemID"] as string;
            string variationSpecifics = drT["VariationSpecifics"] as string;
            if (string.IsNullOrWhiteSpace(variationSpecifics))
                return;

            DataTable dtListing = GetListingByeBayItemID(itemID);
            if (dtListing == null || dtListing.Rows.Count == 0)
                return;

            long listingID = Convert.ToInt64(dtListing.Rows[0]["ListingID"]);
            string pictureVariationSpecificName = Convert.ToString(dtListing.Rows[0]["PictureVariationSpecificName"]);
            string pictureVariationSpecificValue = null;
            //   072=M||073=White||074=Long Sleeve - Jersey   the second item [1] in the K/v is the match for the picture display
            string[] keyValues = variationSpecifics.Split("||".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

            // The split above uses each character of "||" as a separator with empty entries
            // removed, so "Size=M||Color=White" yields "Size=M" and "Color=White"; a single '|'
            // splits the same way.
            Dictionary<string, string> variationSpecificDictionary = new Dictionary<string, string>();
            foreach (string keyValue in keyValues)
            {
                // A pair with an empty side, or with a second '=' in it, does not give exactly two
                // parts and is skipped; e.g. "Color=" yields one part.
                string[] splits = keyValue.Split("=".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                if (splits.Length == 2)
                {
                    // Dictionary.Add throws ArgumentException if the same name appears twice in
                    // the variation text.
                    variationSpecificDictionary.Add(splits[0], splits[1]);
                    // With PictureVariationSpecificName "Color" and the text above, the picture
                    // value becomes "White"; if no name matches, the method returns with empty
                    // lists.
                    if (pictureVariationSpecificName == splits[0])
                        pictureVariationSpecificValue = splits[1];
                }
            }

            if (string.IsNullOrWhiteSpace(pictureVariationSpecificValue))
                return;

            // One listing can hold several pictures for the same variation value, so every
            // matching row is read.
            string sql = "SELECT * FROM " + Common.TableNamesEnum.ListingVariationPictures.ToString() + " WHERE ListingID = @p1 AND VariationSpecificValue = @p2";
            DbParameter[] dbParameters = GetDbParameters(2);
            dbParameters[0].Value = listingID;
            dbParameters[1].Value = pictureVariationSpecificValue;

            DataTable dtPictureVariationSpecifics = ExecuteSelectSQL(sql, dbParameters);
            foreach (DataRow drPictureVariationSpecifics in dtPictureVariationSpecifics.Rows)
            {
                long pictureID = Convert.ToInt64(drPictureVariationSpecifics["pictureID"]);
                DataTable dtPictures = GetPictureByID(pictureID);
                // A picture ID with no Pictures row adds nothing to either list, so the two lists
                // always keep the same length, with entry i of each taken from the same picture.
                if (dtPictures != null && dtPictures.Rows.Count > 0)
                {
                    // The as-cast yields null for a DBNull column, so a list entry can be null.
                    string localPath = dtPictures.Rows[0]["LocalPath"] as string;
                    string uploadedPath = dtPictures.Rows[0]["UploadedPath"] as string;
                    localPaths.Add(localPath);
                    uploadedPaths.Add(uploadedPath);
                }
            }
        }

        #region ShopifyProduct

        /// <summary>
        /// SysId is the local key that SaveShopifyProduct reads back after an insert and stamps
        /// onto child rows as SP_SysId.
        /// </summary>
        public DataTable GetShopifyProductBySysId(long sysId)
        {
            string sqlQry = "SELECT * FROM " + Common.TableNamesEnum.ShopifyProducts.ToString() + " WHERE SysId = @p1";

            DbParameter[] joinParams = GetDbParameters(1);
            joinParams[0].Value = sysId;
            DataTable data = ExecuteSelectSQL(sqlQry, joinParams);
            // The returned table is named after its source table.
            data.TableName = Common.TableNamesEnum.ShopifyProducts.ToString();
            return data;
        }

        /// <summary>
        /// Id is the column the product save matches on when sp.Id is set and the one the listing
        /// view compares with Listing.ShopifyId.
        /// </summary>
        public DataTable GetShopifyProductByProductId(long productId)
        {
            string sqlQry = "SELECT * FROM " + Common.TableNamesEnum.ShopifyProducts.ToString() + " WHERE Id = @p1";

            DbParameter[] joinParams = GetDbParameters(1);
            joinParams[0].Value = productId;
            DataTable data = ExecuteSelectSQL(sqlQry, joinParams);
            data.TableName = Common.TableNamesEnum.ShopifyProducts.ToString();
            return data;
        }

        /// <summary>
        /// The flag goes in as a parameter here, while the count clause below inlines it as text.
        /// </summary>
        public DataTable GetAllShopifyProductsByPublishStatus(bool published)
        {
            string sqlQry = "SELECT * FROM " + Common.TableNamesEnum.ShopifyProducts.ToString() + " WHERE Published = @p1";

            DbParameter[] joinParams = GetDbParameters(1);
            joinParams[0].Value = published;
            DataTable data = ExecuteSelectSQL(sqlQry, joinParams);
            data.TableName = Common.TableNamesEnum.ShopifyProducts.ToString();
            return data;
        }

        public string GetCountOfAllShopifyProductsByPublishStatusWhereClause(bool? published)
        {
            string where;
            // A null status gives the always-true 1=1, so callers can append AND conditions or use
            // the text as a whole WHERE clause without a special case.
            if (published != null)
            {
                where = "Published = " + ((bool)published ? "'true'" : "'false'");
            }
            else
                where = "1=1";
            return where;
        }
        /// <summary>
        /// The subquery refers to the literal alias spv, so the outer query must alias the variant
        /// table as spv for each outer row to be compared against the other variants.
        /// </summary>
        public string GetCountOfAllShopifyProductsHavingDuplicateSKUWhereClause()
        {
            string spvTableAndPrefix = GetTablePrefix(Common.TableNamesEnum.Shopify_ProductVariant);

            // e.g. SKU X on variants 1 and 2 matches both rows, a SKU used once matches none, and
            // a null SKU never matches because NULL IN (...) is not true.
            string where = spvTableAndPrefix + ".SKU IN (select SKU from Shopify_ProductVariant where VariantId != spv.VariantId)";

            return where;
        }

        /// <summary>
        /// The Id path matches the Shopify Id and the fallback path matches SysId; children are
        /// saved only after the product row's SysId is known.
        /// </summary>
        public void SaveShopifyProduct(ShopifyProduct sp)
        {
            string sql;
            if (sp.Id != null)
                sql = "SELECT * FROM " + Common.TableNamesEnum.ShopifyProducts.ToString() + " WHERE Id = @p1";
            else
                sql = "SELECT * FROM " + Common.TableNamesEnum.ShopifyProducts.ToString() + " WHERE SysId = @p1";

            DbParameter[] dbParameters = GetDbParameters(1);
            // The delete helper is called before the lookup below, so the select sees the table as
            // that call leaves it, and the children saved further down are written after it.
            if (sp.Id != null)
            {
                dbParameters[0].Value = sp.Id.Value;
                DeleteShopifyProductAndAllSubObjectsByProductId(sp.Id.Value);
            }
            else
            {
                dbParameters[0].Value = sp.SysId;
                DeleteShopifyProductAndAllSubObjects(sp.SysId);
            }

            DataTable data = ExecuteSelectSQL(sql, dbParameters);

            bool newRow = false;

            DataRow dr;
            // No row means an insert; Id is copied only here, so an existing row keeps its stored
            // Id.
            if (data.Rows.Count == 0)
            {
                newRow = true;
                dr = data.NewRow();

                if (sp.Id != null)
                {
                    SetFieldValue(dr, "Id", sp.Id.Value);
                }
            }
            else
            {
                dr = data.Rows[0];
            }

            SetFieldValue(dr, "Title", sp.Title);
            SetFieldValue(dr, "BodyHtml", sp.BodyHtml);
            SetFieldValue(dr, "CreatedAt", sp.CreatedAt);
            SetFieldValue(dr, "GiftCard", sp.GiftCard);
            SetFieldValue(dr, "Handle", sp.Handle);
            SetFieldValue(dr, "MetafieldsGlobalDescriptionTag", sp.MetafieldsGlobalDescriptionTag);
            SetFieldValue(dr, "MetafieldsGlobalTitleTag", sp.MetafieldsGlobalTitleTag);
            SetFieldValue(dr, "ProductType", sp.ProductType);
            SetFieldValue(dr, "Published", sp.Published);
            SetFieldValue(dr, "PublishedAt", sp.PublishedAt);
            SetFieldValue(dr, "PublishedScope", sp.PublishedScope);
            SetFieldValue(dr, "Tags", sp.Tags);
            SetFieldValue(dr, "TemplateSuffix", sp.TemplateSuffix);
            SetFieldValue(dr, "UpdatedAt", sp.UpdatedAt);
            SetFieldValue(dr, "Vendor", sp.Vendor);
            // CreationSource is stored as its ToString text.
            SetFieldValue(dr, "CreationSource", sp.CreationSource.ToString());

            // DateCreated is set only on insert, while DateLastUpdated is set on every save.
            if (newRow)
            {
                SetFieldValue(dr, "DateCreated", DateTime.UtcNow);
            }
            SetFieldValue(dr, "DateLastUpdated", DateTime.UtcNow);

            // NewRow only creates a detached row; adding it to Rows is what makes it part of the
            // table passed to SaveChanges.
            if (newRow)
                data.Rows.Add(dr);

            // For inserts the third argument names SysId, the column read from dr just below;
            // updates pass an empty string because the row already holds its SysId.
            if (newRow)
                SaveChanges(data, Common.TableNamesEnum.ShopifyProducts.ToString(), "SysId");
            else
                SaveChanges(data, Common.TableNamesEnum.ShopifyProducts.ToString(), "");

            //update the sp with the SysId
            if (!dr.HasErrors)
            {
                // Runs only when the row has no errors after SaveChanges; each child then gets
                // this SysId as its parent link before its own save.
                sp.SysId = Convert.ToInt64(dr["SysId"]);

                // Metafields are tagged with SP_SysType "Product", the same type
                // DeleteAllShopifyProductMetafields filters on.
                foreach (ShopifyMetafield smf in sp.Metafields)
                {
                    smf.SP_SysId = sp.SysId;
                    smf.SP_SysType = "Product";
                    SaveMetafield(smf);
                }

                foreach (ShopifyProductImage spi in sp.Images)
                {
                    spi.SP_SysId = sp.SysId;
                    SaveShopifyProductImage(spi);
                }

                foreach (ShopifyProductOption spo in sp.Options)
                {
                    spo.SP_SysId = sp.SysId;
                    SaveShopifyProductOption(spo);
                }

                // The variant save copies SP_SysId into the row only when inserting, so an
                // existing variant row keeps its stored parent.
                foreach (ShopifyProductVariant spv in sp.Variants)
                {
                    spv.SP_SysId = sp.SysId;
                    SaveShopifyProductVariant(spv);
                }
            }
        }

        /// <summary>
        /// Removes only the product row by SysId; images, metafields and options have their own
        /// delete methods below.
        /// </summary>
        public void DeleteShopifyProduct(long sysId)
        {
            string sql;
            sql = "DELETE FROM " + Common.TableNamesEnum.ShopifyProducts.ToString() + " WHERE SysId = @p1";

            DbParameter[] dbParameters = GetDbParameters(1);
            dbParameters[0].Value = sysId;
            ExecuteSQL(sql, dbParameters, true);
        }

        /// <summary>
        /// Returns the image rows linked to a product through SP_SysId.
        /// </summary>
        public DataTable GetAllShopifyProductImagesForSysId(long sysId)
        {
            string sqlQry = "SELECT * FROM " + Common.TableNamesEnum.Shopify_ProductImage.ToString() + " WHERE SP_SysId = @p1";

            DbParameter[] joinParams = GetDbParameters(1);
            joinParams[0].Value = sysId;
            DataTable data = ExecuteSelectSQL(sqlQry, joinParams);
            data.TableName = Common.TableNamesEnum.Shopify_ProductImage.ToString();
            return data;
        }

        #region Images

        /// <summary>
        /// Upserts one image, matching on Id when it is set and otherwise on ImageId.
        /// </summary>
        public void SaveShopifyProductImage(ShopifyProductImage spi)
        {
            string sql;
            if (spi.Id != null)
                sql = "SELECT * FROM " + Common.TableNamesEnum.Shopify_ProductImage.ToString() + " WHERE Id = @p1";
            else
                sql = "SELECT * FROM " + Common.TableNamesEnum.Shopify_ProductImage.ToString() + " WHERE ImageId = @p1";

            DbParameter[] dbParameters = GetDbParameters(1);
            if (spi.Id != null)
                dbParameters[0].Value = spi.Id.Value;
            else
                dbParameters[0].Value = spi.ImageId;
            DataTable data = ExecuteSelectSQL(sql, dbParameters);

            bool newRow = false;

            DataRow dr;
            if (data.Rows.Count == 0)
            {
                newRow = true;
                dr = data.NewRow();

                if (spi.Id != null)
                {
                    SetFieldValue(dr, "Id", spi.Id.Value);
                }
            }
            else
            {
                dr = data.Rows[0];
            }
            // VariantIds is stored as one comma-separated string, e.g. 11 and 12 become "11,12";
            // string.Join throws ArgumentNullException on a null collection.
            string variantsString = string.Join(",", spi.VariantIds);

            // Unlike the variant save, SP_SysId is rewritten on every save, so an existing image
            // row takes the parent of whichever product stamped it last.
            SetFieldValue(dr, "SP_SysId", spi.SP_SysId);
            SetFieldValue(dr, "ProductId", spi.ProductId);
            SetFieldValue(dr, "AltText", spi.AltText);
            SetFieldValue(dr, "CreatedAt", spi.CreatedAt);
            SetFieldValue(dr, "Position", spi.Position);
            SetFieldValue(dr, "Src", spi.Src);
            SetFieldValue(dr, "UpdatedAt", spi.UpdatedAt);
            SetFieldValue(dr, "VariantIds", variantsString);

            if (newRow)
            {
                SetFieldValue(dr, "DateCreated", DateTime.UtcNow);
            }
            SetFieldValue(dr, "DateLastUpdated", DateTime.UtcNow);

            if (newRow)
                data.Rows.Add(dr);

            // No key column is named, so nothing generated is read back for images.
            SaveChanges(data, Common.TableNamesEnum.Shopify_ProductImage.ToString(), "");
        }

        public void DeleteAllShopifyProductImages(long sysId)
        {
            string sql;
            sql = "DELETE FROM " + Common.TableNamesEnum.Shopify_ProductImage.ToString() + " WHERE SP_SysId = @p1";

            DbParameter[] dbParameters = GetDbParameters(1);
            dbParameters[0].Value = sysId;
            ExecuteSQL(sql, dbParameters, true);
        }
        #endregion

        /// <summary>
        /// sysType separates owners that share SysId values, such as "Product" from the product
        /// save.
        /// </summary>
        public DataTable GetAllShopifyMetafieldsForSysId(long sysId, string sysType)
        {
            string sql = "SELECT * FROM " + Common.TableNamesEnum.ShopifyMetafield.ToString() + " WHERE SP_SysId = @p1 AND SP_SysType=@p2";

            DbParameter[] dbParameters = GetDbParameters(2);
            dbParameters[0].Value = sysId;
            dbParameters[1].Value = sysType;

            DataTable data = ExecuteSelectSQL(sql, dbParameters);
            data.TableName = Common.TableNamesEnum.ShopifyMetafield.ToString();
            return data;
        }

        #region Metafields

        /// <summary>
        /// Matches by Id or, without one, by MetafieldId, and after an insert writes the row's
        /// MetafieldId back onto the object.
        /// </summary>
        public void SaveMetafield(ShopifyShared.Model.ShopifyMetafield smf)
        {
            string sql;
            if (smf.Id != null)
                sql = "SELECT * FROM " + Common.TableNamesEnum.ShopifyMetafield.ToString() + " WHERE Id = @p1";
            else
                sql = "SELECT * FROM " + Common.TableNamesEnum.ShopifyMetafield.ToString() + " WHERE MetafieldId = @p1";

            DbParameter[] dbParameters = GetDbParameters(1);
            if (smf.Id != null)
                dbParameters[0].Value = smf.Id.Value;
            else
                dbParameters[0].Value = smf.MetafieldId;
            DataTable data = ExecuteSelectSQL(sql, dbParameters);

            bool newRow = false;

            DataRow dr;
            if (data.Rows.Count == 0)
            {
                newRow = true;
                dr = data.NewRow();

                if (smf.Id != null)
                {
                    SetFieldValue(dr, "Id", smf.Id.Value);
                }
            }
            else
            {
                dr = data.Rows[0];
            }

            SetFieldValue(dr, "SP_SysId", smf.SP_SysId);
            SetFieldValue(dr, "SP_SysType", smf.SP_SysType);
            SetFieldValue(dr, "CreatedAt", smf.CreatedAt);
            SetFieldValue(dr, "Description", smf.Description);
            SetFieldValue(dr, "Key", smf.Key);
            SetFieldValue(dr, "Namespace", smf.Namespace);
            SetFieldValue(dr, "OwnerId", smf.OwnerId);
            SetFieldValue(dr, "OwnerResource", smf.OwnerResource);
            SetFieldValue(dr, "UpdatedAt", smf.UpdatedAt);
            SetFieldValue(dr, "Value", smf.Value);
            SetFieldValue(dr, "ValueType", smf.ValueType);

            if (newRow)
            {
                SetFieldValue(dr, "DateCreated", DateTime.UtcNow);
            }
            SetFieldValue(dr, "DateLastUpdated", DateTime.UtcNow);


            if (newRow)
                data.Rows.Add(dr);

            if (newRow)
            {
                SaveChanges(data, Common.TableNamesEnum.ShopifyMetafield.ToString(), "MetafieldId");
                // With MetafieldId copied back, a later save of the same object without an Id
                // takes the MetafieldId lookup path and updates this row instead of inserting
                // again.
                smf.MetafieldId = Convert.ToInt64(dr["MetafieldId"]);
            }
            else
                SaveChanges(data, Common.TableNamesEnum.ShopifyMetafield.ToString(), "");
        }

        public void DeleteAllShopifyProductMetafields(long sysId)
        {
            string sql;
            // Only metafields of type 'Product' are removed, leaving rows of other owner types
            // with the same SysId.
            sql = "DELETE FROM " + Common.TableNamesEnum.ShopifyMetafield.ToString() + " WHERE SP_SysId = @p1 AND SP_SysType = 'Product'";

            DbParameter[] dbParameters = GetDbParameters(1);
            dbParameters[0].Value = sysId;
            ExecuteSQL(sql, dbParameters, true);
        }
        #endregion

        public DataTable GetAllShopifyProductOptionsForSysId(long sysId)
        {
            string sqlQry = "SELECT * FROM " + Common.TableNamesEnum.Shopify_ProductOption.ToString() + " WHERE SP_SysId = @p1";

            DbParameter[] joinParams = GetDbParameters(1);
            joinParams[0].Value = sysId;
            DataTable data = ExecuteSelectSQL(sqlQry, joinParams);
            data.TableName = Common.TableNamesEnum.Shopify_ProductOption.ToString();
            return data;
        }

        #region Product Options

        /// <summary>
        /// Without an Id, the pair SP_SysId and Position identifies the option, so two options at
        /// the same position under one product resolve to one row.
        /// </summary>
        public void SaveShopifyProductOption(ShopifyProductOption spo)
        {
            string sql;
            DbParameter[] dbParameters;
            if (spo.Id != null)
            {
                sql = "SELECT * FROM " + Common.TableNamesEnum.Shopify_ProductOption.ToString() + " WHERE Id = @p1";

                dbParameters = GetDbParameters(1);
                dbParameters[0].Value = spo.Id.Value;
            }
            else
            {
                sql = "SELECT * FROM " + Common.TableNamesEnum.Shopify_ProductOption.ToString() + " WHERE SP_SysId = @p1 AND Position = @p2";

                dbParameters = GetDbParameters(2);
                dbParameters[0].Value = spo.SP_SysId;
                dbParameters[1].Value = spo.Position;
            }

            DataTable data = ExecuteSelectSQL(sql, dbParameters);

            bool newRow = false;

            DataRow dr;
            if (data.Rows.Count == 0)
            {
                newRow = true;
                dr = data.NewRow();

                if (spo.Id != null)
                {
                    SetFieldValue(dr, "Id", spo.Id);
                }
            }
            else
            {
                dr = data.Rows[0];
            }

            // Values are joined with "||", e.g. S, M and L become "S||M||L".
            string valuesString = string.Join("||", spo.Values);
            SetFieldValue(dr, "SP_SysId", spo.SP_SysId);
            SetFieldValue(dr, "Position", spo.Position);
            SetFieldValue(dr, "ProductId", spo.ProductId);
            SetFieldValue(dr, "Name", spo.Name);
            SetFieldValue(dr, "Values", valuesString);

            if (newRow)
            {
                SetFieldValue(dr, "DateCreated", DateTime.UtcNow);
            }
            SetFieldValue(dr, "DateLastUpdated", DateTime.UtcNow);


            if (newRow)
                data.Rows.Add(dr);

            SaveChanges(data, Common.TableNamesEnum.Shopify_ProductOption.ToString(), "");
        }

        /// <summary>
        /// Deletes every option under the product's SysId in one statement.
        /// </summary>
        public void DeleteAllShopifyProductOptions(long sysId)
        {
            string sql;
            sql = "DELETE FROM " + Common.TableNamesEnum.Shopify_ProductOption.ToString() + " WHERE SP_SysId = @p1";

            DbParameter[] dbParameters = GetDbParameters(1);
            dbParameters[0].Value = sysId;
            ExecuteSQL(sql, dbParameters, true);
        }
        #endregion

        #endregion

        #region ShopifyProductVariant
        //sql query for the default view for the Listing page
        public static string GetShopifyListingsDefaultViewSQL()
        {
            // Builds the grid query that pairs each Shopify variant with its eBay data and flags
            // price and quantity differences; a variant linked from ListingVariations is compared
            // with that variation row, an unlinked one with the whole listing.
            string spTableNameAndPrefix = GetTablePrefix(Common.TableNamesEnum.ShopifyProducts);
            string productVariantsTableNameAndPrefix = GetTablePrefix(Common.TableNamesEnum.Shopify_ProductVariant);
            // The SQL text mixes these prefix variables with the literal aliases spv, sp, l and
            // lv, so GetTablePrefix must return exactly those aliases for the query to bind.
            string lvTableNameAndPrefix = GetTablePrefix(Common.TableNamesEnum.ListingVariations);
            string listingTableNameAndPrefix = GetTablePrefix(Common.TableNamesEnum.Listing);

            // QuantityOneBay is lv.Quantity minus lv.QuantitySold for a linked variant, e.g. 10
            // listed and 3 sold gives 7, and l.QuantityAvailable otherwise; PriceOneBay picks
            // lv.StartPrice or l.StartPrice the same way. Comments tests in order for no listing
            // with this ShopifyId, then price, then quantity, so a row with both mismatches shows
            // 'Mismatched prices'. ForeGroundColor is 'Red' for either mismatch and 'Green'
            // otherwise, including when there is no listing, since comparisons with null listing
            // columns are not true.
            string sql = "SELECT " + productVariantsTableNameAndPrefix + ".*, " +
                spTableNameAndPrefix + ".*, QuantityOneBay = CASE WHEN " + productVariantsTableNameAndPrefix + ".Id NOT IN(SELECT " +
                "DISTINCT ShopifyVariantId FROM ListingVariations WHERE ShopifyVariantId IS NOT NULL) THEN l.QuantityAvailable ELSE(lv.Quantity - lv.QuantitySold) END, " +
                "PriceOneBay = CASE WHEN spv.Id NOT IN(SELECT DISTINCT ShopifyVariantId FROM ListingVariations WHERE ShopifyVariantId IS NOT NULL) THEN l.StartPrice ELSE " +
                "lv.StartPrice END, Comments = CASE WHEN sp.Id NOT IN (SELECT DISTINCT ShopifyId FROM Listing WHERE ShopifyId IS NOT NULL) THEN 'No eBay listing' " +
                "WHEN spv.Id NOT IN(SELECT DISTINCT ShopifyVariantId FROM ListingVariations WHERE ShopifyVariantId IS NOT NULL) AND l.StartPrice != spv.Price THEN 'Mismatched prices' WHEN spv.Id NOT IN(SELECT DISTINCT " +
                "ShopifyVariantId FROM ListingVariations WHERE ShopifyVariantId IS NOT NULL) AND l.QuantityAvailable != spv.InventoryQuantity THEN 'Mismatched Quantity' " +
                "WHEN spv.Id IN(SELECT DISTINCT ShopifyVariantId FROM ListingVariations WHERE ShopifyVariantId IS NOT NULL) AND lv.StartPrice != spv.Price THEN 'Mismatched prices' " +
                "WHEN spv.Id IN(SELECT DISTINCT ShopifyVariantId FROM ListingVariations WHERE ShopifyVariantId IS NOT NULL) AND(lv.Quantity - lv.QuantitySold) != spv.InventoryQuantity THEN 'Mismatched Quantity' ELSE '' END, " +
                "ForeGroundColor = CASE WHEN spv.Id NOT IN(SELECT DISTINCT ShopifyVariantId FROM ListingVariations WHERE ShopifyVariantId IS NOT NULL) AND l.StartPrice != spv.Price THEN 'Red' " +
                "WHEN spv.Id NOT IN(SELECT DISTINCT ShopifyVariantId FROM ListingVariations WHERE ShopifyVariantId IS NOT NULL) AND l.QuantityAvailable != spv.InventoryQuantity THEN 'Red' WHEN spv.Id IN(SELECT DISTINCT ShopifyVariantId FROM ListingVariations WHERE ShopifyVariantId IS NOT NULL) AND lv.StartPrice != spv.Price " +
                "THEN 'Red' WHEN spv.Id IN(SELECT DISTINCT ShopifyVariantId FROM ListingVariations WHERE ShopifyVariantId IS NOT NULL) AND(lv.Quantity - lv.QuantitySold) != spv.InventoryQuantity THEN 'Red' ELSE 'Green' END ";

            // The SELECT list carries no FROM of its own; the returned query is the two parts
            // joined by a space.
            string from = GetShopifyListingsDefaultViewSQLFromClause();
            return sql + " " + from;
        }

        public static string GetShopifyListingsDefaultViewSQLFromClause()
        {
            string spTableNameAndPrefix = GetTablePrefix(Common.TableNamesEnum.ShopifyProducts);
            string productVariantsTableNameAndPrefix = GetTablePrefix(Common.TableNamesEnum.Shopify_ProductVariant);
            string lvTableNameAndPrefix = GetTablePrefix(Common.TableNamesEnum.ListingVariations);
            string listingTableNameAndPrefix = GetTablePrefix(Common.TableNamesEnum.Listing);

            // Variants join their product by SysId, then left-join the variation row that names
            // them and the listing whose ShopifyId is the product Id, so a variant with no eBay
            // match still appears with null listing columns, and one named by two variation rows
            // appears twice. The WHERE keeps unmatched rows, since l.BaseListingID is null there,
            // and drops only listings that have a BaseListingID.
            string from = "FROM Shopify_ProductVariant " + productVariantsTableNameAndPrefix + " INNER JOIN " +
                "ShopifyProducts " + spTableNameAndPrefix + " ON " + spTableNameAndPrefix + ".SysId = " + productVariantsTableNameAndPrefix + ".SP_SysId LEFT OUTER JOIN ListingVariations lv ON lv.ShopifyVariantId = spv.Id LEFT OUTER JOIN Listing " + listingTableNameAndPrefix + " ON " + listingTableNameAndPrefix + ".ShopifyId = " + spTableNameAndPrefix + ".Id " +
                    "WHERE l.BaseListingID IS NULL";

            return from;
        }
        /// <summary>
        /// Returns the variant rows linked to a product through SP_SysId.
        /// </summary>
        public DataTable GetAllShopifyProductVariantsForSysId(long sysId)
        {
            string sqlQry = "SELECT * FROM " + Common.TableNamesEnum.Shopify_ProductVariant.ToString() + " WHERE SP_SysId = @p1";

            DbParameter[] joinParams = GetDbParameters(1);
            joinParams[0].Value = sysId;
            DataTable data = ExecuteSelectSQL(sqlQry, joinParams);
            data.TableName = Common.TableNamesEnum.Shopify_ProductVariant.ToString();
            return data;
        }

        /// <summary>
        /// Only SKUs held by exactly one variant are returned, e.g. A, A, B gives just B; null SKUs
        /// are left out.
        /// </summary>
        public DataTable GetAllUniqueShopifySKUs()
        {
            string sql = "SELECT SKU FROM " + Common.TableNamesEnum.Shopify_ProductVariant.ToString() + " WHERE SKU IS NOT NULL " +
                "GROUP BY SKU HAVING COUNT(*) = 1 ORDER BY SKU";

            DataTable data = ExecuteSelectSQL(sql);
            data.TableName = Common.TableNamesEnum.Shopify_ProductVariant.ToString() + "_skus";
            return data;
        }

        public DataTable GetShopifyVariantBySKU(string sku)
        {
            // Joins on sp.Id = spv.ProductId, the Shopify ids, rather than on SysId as the listing
            // view does; SELECT * returns the columns of both tables.
            string sql = "SELECT * FROM " + Common.TableNamesEnum.Shopify_ProductVariant.ToString() + " spv INNER JOIN " + Common.TableNamesEnum.ShopifyProducts.ToString() + " sp ON sp.Id = spv.ProductId WHERE spv.SKU = @p1";

            DbParameter[] joinParams = GetDbParameters(1);
            joinParams[0].Value = sku;
            DataTable data = ExecuteSelectSQL(sql, joinParams);
            data.TableName = Common.TableNamesEnum.Shopify_ProductVariant.ToString() + "_WithProductInfo";
            return data;
        }

        #region ProductVariants
        /// <summary>
        /// Matches by Id or else VariantId, and after an insert reads VariantId back onto the
        /// object.
        /// </summary>
        public void SaveShopifyProductVariant(ShopifyProductVariant spv)
        {
            string sql;
            if (spv.Id != null)
                sql = "SELECT * FROM " + Common.TableNamesEnum.Shopify_ProductVariant.ToString() + " WHERE Id = @p1";
            else
                sql = "SELECT * FROM " + Common.TableNamesEnum.Shopify_ProductVariant.ToString() + " WHERE VariantId = @p1";

            DbParameter[] dbParameters = GetDbParameters(1);
            if (spv.Id != null)
                dbParameters[0].Value = spv.Id.Value;
            else
                dbParameters[0].Value = spv.VariantId;
            DataTable data = ExecuteSelectSQL(sql, dbParameters);

            bool newRow = false;

            DataRow dr;
            if (data.Rows.Count == 0)
            {
                newRow = true;
                dr = data.NewRow();

                if (spv.Id != null)
                {
                    SetFieldValue(dr, "Id", spv.Id.Value);
                }
                // SP_SysId is written only for a new row, so an update keeps the parent link
                // already stored.
                SetFieldValue(dr, "SP_SysId", spv.SP_SysId);
            }
            else
            {
                dr = data.Rows[0];
            }

            SetFieldValue(dr, "ProductId", spv.ProductId);
            SetFieldValue(dr, "Barcode", spv.Barcode);
            SetFieldValue(dr, "CompareAtPrice", spv.CompareAtPrice);
            SetFieldValue(dr, "CreatedAt", spv.CreatedAt);
            SetFieldValue(dr, "FulfillmentService", spv.FulfillmentService);
            SetFieldValue(dr, "Grams", spv.Grams);
            // A null InventoryManagement is stored as an empty string rather than DBNull.
            if (spv.InventoryManagement != null)
                SetFieldValue(dr, "InventoryManagement", spv.InventoryManagement.ToString());
            else
                SetFieldValue(dr, "InventoryManagement", string.Empty);
            SetFieldValue(dr, "InventoryPolicy", spv.InventoryPolicy);
            SetFieldValue(dr, "InventoryQuantity", spv.InventoryQuantity);
            SetFieldValue(dr, "OldInventoryQuantity", spv.OldInventoryQuantity);
            SetFieldValue(dr, "Option1", spv.Option1);
            SetFieldValue(dr, "Option2", spv.Option2);
            SetFieldValue(dr, "Option3", spv.Option3);
            SetFieldValue(dr, "Position", spv.Position);
            SetFieldValue(dr, "Price", spv.Price);
            SetFieldValue(dr, "RequiresShipping", spv.RequiresShipping);
            SetFieldValue(dr, "SKU", spv.SKU);
            SetFieldValue(dr, "Taxable", spv.Taxable);
            SetFieldValue(dr, "TaxCode", spv.TaxCode);
            SetFieldValue(dr, "Title", spv.Title);
            SetFieldValue(dr, "UpdatedAt", spv.UpdatedAt);
            SetFieldValue(dr, "Weight", spv.Weight);
            // WeightUnit is stored as its ToString text.
            SetFieldValue(dr, "WeightUnit", spv.WeightUnit.ToString());
            SetFieldValue(dr, "Inventory_Item_Id", spv.Inventory_Item_Id);
            
            if (newRow)
            {
                SetFieldValue(dr, "DateCreated", DateTime.UtcNow);
            }
            SetFieldValue(dr, "DateLastUpdated", DateTime.UtcNow);

            if (newRow)
                data.Rows.Add(dr);

            if (newRow)
            {
                // The third argument names VariantId, which is then read from dr and copied onto
                // the object so a later save without an Id finds this row through the VariantId
                // lookup.
                SaveChanges(data, Common.TableNamesEnum.Shopify_ProductVariant.ToString(), "VariantId");
                spv.VariantId = Convert.ToInt64(dr["VariantId"]);
            }
            else
                SaveChanges(data, Common.TableNamesEnum.Shopify_ProductVariant.ToString(), "");
        }
        #endregion
        #endregion
    }
}
