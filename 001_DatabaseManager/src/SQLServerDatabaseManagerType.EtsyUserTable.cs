/*
 * Creates the EtsyUsers table, keyed on user_id, unless DoesTableExist already finds it. It
 * returns true once the statement runs.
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
        /// Create the Etsy Users Table, if it doesn't exist
        /// </summary>
        /// <returns>true, if the table exists or is successfully created</returns>
        private bool CreateTable_EtsyUser(string[] tableNames)
        {
            // The table checked and created is named EtsyUsers, after the enum member, so queries
            // elsewhere must use that name.
            if (DoesTableExist(nameof(TableNamesEnum.EtsyUsers), tableNames))
                return true;

            string commandText = "CREATE TABLE " + nameof(TableNamesEnum.EtsyUsers) + "(";
            commandText += "user_id INT NOT NULL,";
            // login_name and creation_tsz are required besides the key. The four Consumer_ and
            // Token_ columns are nullable NVARCHAR(MAX) with no length cap.
            commandText += "login_name NVARCHAR(250) NOT NULL,";
            commandText += "primary_email NVARCHAR(255) NULL,";
            commandText += "creation_tsz FLOAT NOT NULL,";
            commandText += "awaiting_feedback_count int NULL,";
            commandText += "Consumer_key NVARCHAR(MAX) NULL,";
            commandText += "Consumer_secret NVARCHAR(MAX) NULL,";
            commandText += "Token_key NVARCHAR(MAX) NULL,";
            commandText += "Token_secret NVARCHAR(MAX) NULL,";
            commandText += "CONSTRAINT PK_EtsyUser PRIMARY KEY (user_id)";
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
