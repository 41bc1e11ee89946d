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
        /// Create the Etsy Shop Sections Table, if it doesn't exist
        /// </summary>
        /// <returns>true, if the table exists or is successfully created</returns>
        private bool CreateTable_EtsyShopSections(string[] tableNames)
        {
            // The statement runs only when the table is missing. A table that already exists is
            // never compared against the columns listed below.
            if (DoesTableExist(nameof(TableNamesEnum.EtsyShopSections), tableNames))
                return true;

            string commandText = "CREATE TABLE " + nameof(TableNamesEnum.EtsyShopSections) + "(";
            commandText += "shop_section_id BIGINT NOT NULL,";
            // shop_id is required but is not a foreign key, so sections are accepted for a shop
            // that is missing from EtsyShop.
            commandText += "shop_id BIGINT NOT NULL,";
            commandText += "title NVARCHAR(500) NOT NULL,";
            commandText += "rank BIGINT NULL,";
            commandText += "user_id BIGINT NULL,";
            commandText += "active_listing_count BIGINT NULL,";
            commandText += "CONSTRAINT PK_EtsyShopSections PRIMARY KEY (shop_section_id)";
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
