/*
 * Creates the EtsyShippingTemplates table, keyed on shipping_template_id, unless DoesTableExist
 * already finds it. It returns true once the DDL runs.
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
        /// Create the Etsy Shipping Templates Table, if it doesn't exist
        /// </summary>
        /// <returns>true, if the table exists or is successfully created</returns>
        private bool CreateTable_EtsyShippingTemplates(string[] tableNames)
        {
            if (DoesTableExist(nameof(TableNamesEnum.EtsyShippingTemplates), tableNames))
                return true;

            string commandText = "CREATE TABLE " + nameof(TableNamesEnum.EtsyShippingTemplates) + "(";
            commandText += "shipping_template_id BIGINT NOT NULL,";
            // title is required here, and so is processing_days_display_label further down, so
            // inserts must supply both along with the key.
            commandText += "title NVARCHAR(500) NOT NULL,";
            commandText += "user_id BIGINT NULL,";
            commandText += "min_processing_days BIGINT NULL,";
            commandText += "max_processing_days BIGINT NULL,";
            commandText += "processing_days_display_label NVARCHAR(500) NOT NULL,";
            commandText += "origin_country_id BIGINT NULL,";
            commandText += "CONSTRAINT PK_EtsyShippingTemplates PRIMARY KEY (shipping_template_id)";
            commandText += ")";

            // The command and then the connection are disposed when the block exits, including
            // when ExecuteNonQuery throws.
            using (SqlConnection sqlConnection1 = (SqlConnection)GetConnection(true))
            using (SqlCommand cmd = new SqlCommand(commandText, sqlConnection1))
            {
                cmd.ExecuteNonQuery();
            }
            return true;
        }
    }
}
