namespace DatabaseManager
{
    using System.Data.SqlClient;
    using Common;

    /// <summary>
    /// Creates the Etsy tables
    /// </summary>
    public partial class SQLServerDatabaseManagerType : BaseSQLServerDatabaseManagerType
    {
        /// <summary>
        /// Create the Etsy Products Table, if it doesn't exist
        /// </summary>
        /// <returns>true, if the table exists or is successfully created</returns>
        private bool CreateTable_EtsyProducts(string[] tableNames)
        {
            // Nothing is created or altered when DoesTableExist reports the table in tableNames,
            // and the method still returns true.
            if (DoesTableExist(nameof(TableNamesEnum.EtsyProducts), tableNames))
                return true;

            string commandText = "CREATE TABLE " + nameof(TableNamesEnum.EtsyProducts) + "(";
            commandText += "product_id BIGINT NOT NULL,";
            // listing_id is required but is not a foreign key, so a product row can be written
            // before its listing exists.
            commandText += "listing_id BIGINT NOT NULL,";
            commandText += "sku NVARCHAR(50) NULL,";
            commandText += "property_ids NVARCHAR(255) NULL,";
            commandText += "is_deleted BIT NULL,";
            commandText += "CONSTRAINT PK_EtsyProducts PRIMARY KEY (product_id)";
            commandText += ")";

            using (SqlConnection sqlConnection1 = (SqlConnection)GetConnection(true))
            using (SqlCommand cmd = new SqlCommand(commandText, sqlConnection1))
            {
                cmd.ExecuteNonQuery();
            }
            return true;
        }
    }
}
