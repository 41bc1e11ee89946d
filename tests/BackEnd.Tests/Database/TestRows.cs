/*
 * Inserts single rows for the database tests through the manager's own SaveChanges. Insert is the
 * common path; Product, Listing and Template set the columns each table needs and pass extra
 * column/value pairs on.
 */
using System;
using System.Data;
using System.Linq;
using Common;
using DatabaseManager;

namespace BackEnd.Tests.Database
{
    /// <summary>
    /// Rows for the DB tests, saved through the DB part's own SaveChanges (bit columns false
    /// unless given), and the ids of a result.
    /// </summary>
    internal static class TestRows
    {
        /// <summary>
        /// Adds a row of the column/value pairs; returns its identity column's value (0 without).
        /// </summary>
        public static long Insert(BaseSQLServerDatabaseManagerType db, TableNamesEnum table, string identityColumn, params object[] columnsAndValues)
        {
            // The filter 1 = 2 matches nothing, giving the table's schema with no rows.
            DataTable dt = db.GetEmptyDataTable(table, "1 = 2");
            DataRow dr = dt.NewRow();
            // Bit columns start false so an omitted NOT NULL bit does not fail the save; given
            // values override them.
            foreach (DataColumn column in dt.Columns.Cast<DataColumn>().Where(c => c.DataType == typeof(bool)))
            {
                dr[column] = false;
            }
            // Pairs alternate name and value, and null becomes DBNull. An odd-length array throws
            // when reading the missing value.
            for (int i = 0; i < columnsAndValues.Length; i += 2)
            {
                dr[(string)columnsAndValues[i]] = columnsAndValues[i + 1] ?? DBNull.Value;
            }
            dt.Rows.Add(dr);
            if (!db.SaveChanges(dt, table.ToString(), identityColumn ?? ""))
            {
                throw new InvalidOperationException("Could not add a row to " + table);
            }
            // The identity value is read back from the same DataRow after SaveChanges.
            return identityColumn == null ? 0 : Convert.ToInt64(dr[identityColumn]);
        }

        public static long Product(BaseSQLServerDatabaseManagerType db, string title, long inventoryID = 0)
        {
            return Insert(db, TableNamesEnum.Products, "ProductID", "Title", title, "InventoryID", inventoryID);
        }

        public static long Listing(BaseSQLServerDatabaseManagerType db, long productID, string eBayItemID, params object[] more)
        {
            // The eBay item id is also used as the listing title.
            return Insert(db, TableNamesEnum.Listing, "ListingID", new object[] { "Title", eBayItemID, "ProductID", productID, "eBayItemID", eBayItemID }.Concat(more).ToArray());
        }

        public static long Template(BaseSQLServerDatabaseManagerType db, long productID, params object[] more)
        {
            return Insert(db, TableNamesEnum.ListingTemplates, "ListingTemplateID", new object[] { "Title", "Template", "ProductID", productID }.Concat(more).ToArray());
        }

        public static long[] IDs(DataTable dt, string column)
        {
            return dt.Rows.Cast<DataRow>().Select(r => Convert.ToInt64(r[column])).ToArray();
        }
    }
}
