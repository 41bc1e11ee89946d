/*
 * Adds to the partial SQLServerDatabaseManagerType a step that creates the EtsyListingImages table
 * in SQL Server when DoesTableExist does not find it among the given table names. The DDL is built
 * as one string and run with ExecuteNonQuery on the connection from GetConnection(true). The
 * method returns true on both paths and lets any error propagate.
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
        /// Create the Etsy Listing Images Table, if it doesn't exist
        /// </summary>
        /// <returns>true, if the table exists or is successfully created</returns>
        private bool CreateTable_EtsyListingImages(string[] tableNames)
        {
            // An existing table is returned on untouched, so a column added below only appears in
            // databases where the table is created fresh.
            if (DoesTableExist(nameof(TableNamesEnum.EtsyListingImages), tableNames))
                return true;

            string commandText = "CREATE TABLE " + nameof(TableNamesEnum.EtsyListingImages) + "(";
            commandText += "listing_image_id BIGINT NOT NULL,";
            commandText += "hex_code NVARCHAR(30) NULL,";
            commandText += "red INT NULL,";
            commandText += "green INT NULL,";
            commandText += "blue INT NULL,";
            commandText += "hue INT NULL,";
            commandText += "saturation INT NULL,";
            commandText += "brightness INT NULL,";
            commandText += "is_black_and_white BIT NULL,";
            commandText += "creation_tsz FLOAT NULL,";
            commandText += "listing_id BIGINT NULL,";
            commandText += "rank INT NULL,";
            commandText += "url_75x75 NVARCHAR(300) NULL,";
            commandText += "url_170x135 NVARCHAR(300) NULL,";
            commandText += "url_570xN NVARCHAR(300) NULL,";
            commandText += "url_fullxfull NVARCHAR(300) NULL,";
            commandText += "full_height INT NULL,";
            commandText += "full_width INT NULL,";
            // The key clause comes last and has no trailing comma, so a new column must be added
            // above it with its own comma.
            commandText += "CONSTRAINT PK_EtsyListingImages PRIMARY KEY (listing_image_id)";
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
