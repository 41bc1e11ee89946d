using System;
using System.Data;
using System.Data.Common;
using Common;
using DataObject;
using eBayAPIManager.ebaySvc;

namespace DatabaseManager
{
    /// <summary>
    /// Product, consignor and category lookups, the picture save and the queue entry insert.
    /// </summary>
    public abstract partial class BaseSQLServerDatabaseManagerType : IDatabaseManager
    {
        /// <summary>
        /// The product's row; no row when the id is unknown.
        /// </summary>
        public DataTable GetProductById(long productID)
        {
            string sql = "SELECT * FROM " + TableNamesEnum.Products.ToString() + " WHERE ProductID = @p1";
            DbParameter[] parameters = GetDbParameters(1);
            parameters[0].Value = productID;
            DataTable dt = ExecuteSelectSQL(sql, parameters);
            if (dt != null)
            {
                dt.TableName = TableNamesEnum.Products.ToString();
            }
            return dt;
        }

        /// <summary>
        /// Every consignor, in the order of their names.
        /// </summary>
        public DataTable GetAllConsignors()
        {
            string sql = "SELECT * FROM " + TableNamesEnum.Consignors.ToString() + " ORDER BY ConsignorName";
            return ExecuteSelectSQL(sql, (DbParameter[])null);
        }

        /// <summary>
        /// Every consignor policy, in the order of their names.
        /// </summary>
        public DataTable GetAllConsignorPolicies()
        {
            string sql = "SELECT * FROM " + TableNamesEnum.ConsignorPolicies.ToString() + " ORDER BY PolicyName";
            return ExecuteSelectSQL(sql, (DbParameter[])null);
        }

        /// <summary>
        /// The consignor's row; no row when the id is unknown.
        /// </summary>
        public DataTable GetConsignorByID(long consignorID)
        {
            string sql = "SELECT * FROM " + TableNamesEnum.Consignors.ToString() + " WHERE ConsignorID = @p1";
            DbParameter[] parameters = GetDbParameters(1);
            parameters[0].Value = consignorID;
            return ExecuteSelectSQL(sql, parameters);
        }

        /// <summary>
        /// The consignor policy's row; no row when the id is unknown.
        /// </summary>
        public DataTable GetConsignorPolicyByID(long consignorPolicyID)
        {
            string sql = "SELECT * FROM " + TableNamesEnum.ConsignorPolicies.ToString() + " WHERE ConsignorPolicyID = @p1";
            DbParameter[] parameters = GetDbParameters(1);
            parameters[0].Value = consignorPolicyID;
            return ExecuteSelectSQL(sql, parameters);
        }

        /// <summary>
        /// The policy's rate slabs in the order CalculateConsignorCommission scans them: by
        /// ascending EndingSaleAmount, with the open-ended slab (a null or zero ending amount) last.
        /// </summary>
        public DataTable GetConsignorPolicyRatesByID(long consignorPolicyID)
        {
            string sql = "SELECT * FROM " + TableNamesEnum.ConsignorPolicyRates.ToString() + " WHERE ConsignorPolicyID = @p1"
                + " ORDER BY CASE WHEN EndingSaleAmount IS NULL OR EndingSaleAmount = 0 THEN 1 ELSE 0 END, EndingSaleAmount";
            DbParameter[] parameters = GetDbParameters(1);
            parameters[0].Value = consignorPolicyID;
            return ExecuteSelectSQL(sql, parameters);
        }

        /// <summary>
        /// The site's category row; no row when the id is unknown.
        /// </summary>
        public DataTable GetCategoryByID(SiteCodeType siteID, long categoryID)
        {
            return GetCategoryDetailsForSite(siteID, categoryID.ToString(), false);
        }

        /// <summary>
        /// The site's category row (CategoryName, CategoryParentID, ...); no row when the id is
        /// unknown, or, with leafOnly, when the category has children.
        /// </summary>
        public DataTable GetCategoryDetailsForSite(SiteCodeType siteCode, string categoryID, bool leafOnly)
        {
            string sql = "SELECT * FROM " + TableNamesEnum.eBayCategories.ToString() + " WHERE SiteID = @p1 AND CategoryID = @p2";
            if (leafOnly)
            {
                sql += " AND LeafCategory = 'true'";
            }
            DbParameter[] parameters = GetDbParameters(2);
            parameters[0].Value = siteCode.ToString();
            parameters[1].Value = categoryID;
            DataTable dt = ExecuteSelectSQL(sql, parameters);
            if (dt != null)
            {
                dt.TableName = TableNamesEnum.eBayCategories.ToString();
            }
            return dt;
        }

        /// <summary>
        /// The products whose RevisedFromProductID is this product.
        /// </summary>
        public DataTable GetAllProductsRevisedFromThisProduct(long productID)
        {
            string sql = "SELECT * FROM " + TableNamesEnum.Products.ToString() + " WHERE RevisedFromProductID = @p1";
            DbParameter[] parameters = GetDbParameters(1);
            parameters[0].Value = productID;
            return ExecuteSelectSQL(sql, parameters);
        }

        /// <summary>
        /// Adds the picture's row, or updates it when the picture has an id that is stored.
        /// </summary>
        /// <returns>the picture's id; 0 when the save failed</returns>
        public long SavePicture(PictureDOType pictureDO)
        {
            DataTable dt = GetPictureByID(pictureDO.PictureID);
            if (dt == null)
            {
                return 0;
            }

            DataRow dr;
            bool isNew = dt.Rows.Count == 0;
            if (isNew)
            {
                dr = dt.NewRow();
            }
            else
            {
                dr = dt.Rows[0];
            }
            SetFieldValue(dr, "LocalComputerName", pictureDO.LocalComputerName);
            SetFieldValue(dr, "LocalPath", pictureDO.LocalPath);
            SetFieldValue(dr, "UploadedPath", pictureDO.UploadedPath);
            SetFieldValue(dr, "eBayUploadedPath", pictureDO.eBayUploadedPath);
            SetFieldValue(dr, "PictureSource", pictureDO.PictureSource);
            SetFieldValue(dr, "UseByDate", pictureDO.UseByDate);
            SetFieldValue(dr, "DateUploaded", pictureDO.DateUploaded);
            SetFieldValue(dr, "CreationDate", pictureDO.CreationDate);
            SetFieldValue(dr, "LastModificationDate", pictureDO.LastModificationDate);
            SetFieldValue(dr, "Title", pictureDO.PictureTitle);
            SetFieldValue(dr, "ReUploadNeeded", pictureDO.ReUploadNeeded);
            SetFieldValue(dr, "LocalImageWidth", pictureDO.LocalImageWidth);
            SetFieldValue(dr, "LocalImageHeight", pictureDO.LocalImageHeight);
            SetFieldValue(dr, "PictureLastModifiedOn", pictureDO.PictureLastModifiedOn);
            SetFieldValue(dr, "UploadTimeInSecs", pictureDO.UploadTimeInSecs);
            SetFieldValue(dr, "UploadErrorMessage", pictureDO.UploadErrorMessage);
            if (isNew)
            {
                dt.Rows.Add(dr);
            }

            if (!SaveChanges(dt, TableNamesEnum.Pictures.ToString(), isNew ? "PictureID" : ""))
            {
                return 0;
            }
            return Convert.ToInt64(dr["PictureID"]);
        }

        /// <summary>
        /// Adds the entry to the queue as Ready. Entries that the back end queues are system
        /// entries (IsUserCreated false), which DoesSystemEntryExist looks for.
        /// </summary>
        /// <returns>true, if the row was added</returns>
        public bool InsertQueueEntry(QueueEntryDOType queueEntryDO, bool isUserCreated = false)
        {
            string sql = "INSERT INTO " + TableNamesEnum.Queue.ToString()
                + " (RequestCode, Priority, CreationTime, IsOneTimeOnly, CurrentStatus, ScheduledTime, IsUserCreated, ClientComputerName, eBayUserID, OrderLineItemID, StartDate_01, EndDate_01)"
                + " VALUES (@p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12)";
            DbParameter[] parameters = GetDbParameters(12);
            parameters[0].Value = queueEntryDO.RequestCode.ToString();
            parameters[1].Value = queueEntryDO.Priority.ToString();
            parameters[2].Value = DateTime.UtcNow;
            parameters[3].Value = queueEntryDO.IsOneTimeOnly;
            parameters[4].Value = CurrentStatusCodeType.Ready.ToString();
            parameters[5].Value = (object)queueEntryDO.ScheduledTime ?? DBNull.Value;
            parameters[6].Value = isUserCreated;
            parameters[7].Value = System.Net.Dns.GetHostName();
            parameters[8].Value = (object)queueEntryDO.eBayUserID ?? DBNull.Value;
            parameters[9].Value = (object)queueEntryDO.OrderLineItemID ?? DBNull.Value;
            parameters[10].Value = (object)queueEntryDO.StartDate_01 ?? DBNull.Value;
            parameters[11].Value = (object)queueEntryDO.EndDate_01 ?? DBNull.Value;
            return ExecuteSQL(sql, parameters) > 0;
        }
    }
}
