using System;
using System.Data;
using Common;
using DatabaseManager;

namespace BackEnd.Tests.Database
{
    /// <summary>
    /// Makes the rows the DB tests work on, through the DB part's own SaveChanges, as its save
    /// methods do: a new row of the table's schema, bit columns false unless given.
    /// </summary>
    internal static class TestRows
    {
        /// <summary>
        /// Adds one row with the given column/value pairs; returns the identity column's value
        /// (0 when the table has none).
        /// </summary>
        public static long Insert(BaseSQLServerDatabaseManagerType db, TableNamesEnum table, string identityColumn, params object[] columnsAndValues)
        {
            DataTable dt = db.GetEmptyDataTable(table, "1 = 2");
            DataRow dr = dt.NewRow();
            foreach (DataColumn column in dt.Columns)
            {
                if (column.DataType == typeof(bool))
                {
                    dr[column] = false;
                }
            }
            for (int i = 0; i < columnsAndValues.Length; i += 2)
            {
                dr[(string)columnsAndValues[i]] = columnsAndValues[i + 1] ?? DBNull.Value;
            }
            dt.Rows.Add(dr);
            if (!db.SaveChanges(dt, table.ToString(), identityColumn ?? ""))
            {
                throw new InvalidOperationException("Could not add a row to " + table);
            }
            return identityColumn == null ? 0 : Convert.ToInt64(dr[identityColumn]);
        }

        /// <summary>
        /// A product with the title (and optional SKU and inventory id); returns its ProductID.
        /// </summary>
        public static long Product(BaseSQLServerDatabaseManagerType db, string title, long inventoryID = 0)
        {
            return Insert(db, TableNamesEnum.Products, "ProductID", "Title", title, "InventoryID", inventoryID);
        }

        /// <summary>
        /// A listing of the product; returns its ListingID.
        /// </summary>
        public static long Listing(BaseSQLServerDatabaseManagerType db, long productID, string eBayItemID, params object[] more)
        {
            object[] values = new object[] { "Title", "Listing " + eBayItemID, "ProductID", productID, "eBayItemID", eBayItemID };
            return Insert(db, TableNamesEnum.Listing, "ListingID", Concat(values, more));
        }

        /// <summary>
        /// A listing template of the product; returns its ListingTemplateID.
        /// </summary>
        public static long Template(BaseSQLServerDatabaseManagerType db, long productID, params object[] more)
        {
            object[] values = new object[] { "Title", "Template of " + productID, "ProductID", productID };
            return Insert(db, TableNamesEnum.ListingTemplates, "ListingTemplateID", Concat(values, more));
        }

        private static object[] Concat(object[] a, object[] b)
        {
            object[] all = new object[a.Length + b.Length];
            a.CopyTo(all, 0);
            b.CopyTo(all, a.Length);
            return all;
        }
    }
}
