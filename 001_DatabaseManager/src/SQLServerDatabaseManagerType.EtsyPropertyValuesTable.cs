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
        /// Create the Etsy Property Values Table, if it doesn't exist
        /// </summary>
        /// <returns>true, if the table exists or is successfully created</returns>
        private bool CreateTable_EtsyPropertyValues(string[] tableNames)
        {
            if (DoesTableExist(nameof(TableNamesEnum.EtsyPropertyValues), tableNames))
                return true;

            string commandText = "CREATE TABLE " + nameof(TableNamesEnum.EtsyPropertyValues) + "(";
            commandText += "property_id BIGINT NOT NULL,";
            commandText += "property_name NVARCHAR(100) NULL,";
            commandText += "scale_id BIGINT NULL,";
            commandText += "scale_name NVARCHAR(100) NULL,";
            // value_ids and [values] are single strings capped at 255 and 300 characters. Longer
            // input normally makes the insert fail rather than be cut.
            commandText += "value_ids NVARCHAR(255) NULL,";
            // VALUES is a reserved word in T-SQL, so this column name must stay in brackets here
            // and in every query that uses it.
            commandText += "[values] NVARCHAR(300) NULL,";
            commandText += "CONSTRAINT PK_EtsyPropertyValues PRIMARY KEY (property_id)";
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
