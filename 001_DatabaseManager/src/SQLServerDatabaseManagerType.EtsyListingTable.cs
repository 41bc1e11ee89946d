/*
 * Creates the EtsyListing table, keyed on listing_id, when DoesTableExist does not list it among
 * the given table names. The statement is concatenated one column clause at a time, giving fifty
 * columns. Besides the key, only state is required. It runs once through ExecuteNonQuery on the
 * connection from GetConnection(true). Both paths return true, and a failure in the SQL is not
 * caught but surfaces as an exception.
 */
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
        /// Create the Etsy Listing Table, if it doesn't exist
        /// </summary>
        /// <returns>true, if the table exists or is successfully created</returns>
        private bool CreateTable_EtsyListing(string[] tableNames)
        {
            // The check uses the same nameof string as the CREATE statement, so both always refer
            // to the same table name.
            if (DoesTableExist(nameof(TableNamesEnum.EtsyListing), tableNames))
                return true;

            // nameof is resolved at compile time to the enum member's text, so the statement
            // begins CREATE TABLE EtsyListing( and renaming the member renames the table created
            // here.
            string commandText = "CREATE TABLE " + nameof(TableNamesEnum.EtsyListing) + "(";
            commandText += "listing_id BIGINT NOT NULL,";
            // Besides the key, state is the only NOT NULL column, so any insert must supply it or
            // SQL Server rejects the row.
            commandText += "state NVARCHAR(25) NOT NULL,";
            commandText += "user_id BIGINT NULL,";
            commandText += "category_id BIGINT NULL,";
            commandText += "title NVARCHAR(500) NULL,";
            // NVARCHAR(MAX) lets description hold any length, while the other text columns are
            // capped at the sizes given.
            commandText += "description NVARCHAR(MAX) NULL,";
            commandText += "creation_tsz FLOAT NULL,";
            commandText += "ending_tsz FLOAT NULL,";
            commandText += "original_creation_tsz FLOAT NULL,";
            commandText += "last_modified_tsz FLOAT NULL,";
            commandText += "price NVARCHAR(15) NULL,";
            commandText += "currency_code NVARCHAR(3) NULL,";
            commandText += "quantity BIGINT NULL,";
            commandText += "tags NVARCHAR(500) NULL,";
            commandText += "category_path NVARCHAR(500) NULL,";
            commandText += "category_path_ids NVARCHAR(500) NULL,";
            commandText += "taxonomy_id BIGINT NULL,";
            commandText += "suggested_taxonomy_id BIGINT NULL,";
            commandText += "taxonomy_path NVARCHAR(500) NULL,";
            commandText += "materials NVARCHAR(500) NULL,";
            commandText += "shop_section_id BIGINT NULL,";
            commandText += "state_tsz FLOAT NULL,";
            commandText += "url NVARCHAR(500) NULL,";
            commandText += "views BIGINT NULL,";
            commandText += "num_favorers BIGINT NULL,";
            commandText += "shipping_template_id BIGINT NULL,";
            commandText += "processing_min BIGINT NULL,";
            commandText += "processing_max BIGINT NULL,";
            commandText += "who_made NVARCHAR(50) NULL,";
            commandText += "is_supply BIT NULL,";
            commandText += "when_made NVARCHAR(50) NULL,";
            commandText += "item_weight BIGINT NULL,";
            commandText += "item_weight_units NVARCHAR(2) NULL,";
            commandText += "item_length BIGINT NULL,";
            commandText += "item_width BIGINT NULL,";
            commandText += "item_height BIGINT NULL,";
            commandText += "item_dimensions_unit NVARCHAR(2) NULL,";
            commandText += "is_private BIT NULL,";
            commandText += "recipient NVARCHAR(50) NULL,";
            commandText += "occasion NVARCHAR(50) NULL,";
            commandText += "style NVARCHAR(500) NULL,";
            commandText += "non_taxable BIT NULL,";
            commandText += "is_customizable BIT NULL,";
            commandText += "is_digital BIT NULL,";
            commandText += "file_data NVARCHAR(500) NULL,";
            commandText += "can_write_inventory BIT NULL,";
            commandText += "has_variations BIT NULL,";
            commandText += "should_auto_renew BIT NULL,";
            commandText += "language NVARCHAR(20) NULL,";
            commandText += "PaymentTemplateId BIGINT NULL,";
            // Closes the column list; because this clause has no trailing comma it must stay last,
            // and the key makes a duplicate listing_id fail on insert.
            commandText += "CONSTRAINT PK_EtsyListing PRIMARY KEY (listing_id)";
            commandText += ")";

            // ExecuteNonQuery needs an open connection, so this relies on GetConnection(true)
            // returning one already open; both objects are disposed even if the command throws.
            using (SqlConnection sqlConnection1 = (SqlConnection)GetConnection(true))
            using (SqlCommand cmd = new SqlCommand(commandText, sqlConnection1))
            {
                cmd.ExecuteNonQuery();
            }
            return true;
        }
    }
}
