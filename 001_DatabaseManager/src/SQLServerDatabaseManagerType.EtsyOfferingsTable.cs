/*
 * Creates the EtsyOfferings table, keyed on offering_id, unless DoesTableExist already finds it in
 * the given names. It returns true either way once the statement runs without throwing.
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
        /// Create the Etsy Offerings Table, if it doesn't exist
        /// </summary>
        /// <returns>true, if the table exists or is successfully created</returns>
        private bool CreateTable_EtsyOfferings(string[] tableNames)
        {
            if (DoesTableExist(nameof(TableNamesEnum.EtsyOfferings), tableNames))
                return true;

            string commandText = "CREATE TABLE " + nameof(TableNamesEnum.EtsyOfferings) + "(";
            commandText += "offering_id BIGINT NOT NULL,";
            commandText += "product_id BIGINT NOT NULL,";
            commandText += "amount BIGINT NOT NULL,";
            commandText += "divisor BIGINT NOT NULL,";
            commandText += "currency_code NVARCHAR(3) NULL,";
            commandText += "currency_formatted_short NVARCHAR(25) NULL,";
            commandText += "currency_formatted_long NVARCHAR(25) NULL,";
            commandText += "currency_formatted_raw NVARCHAR(25) NULL,";
            // quantity is NOT NULL as well, making offering_id, product_id, amount, divisor and
            // quantity the five values every insert must supply; the formatted currency columns
            // may stay null.
            commandText += "quantity BIGINT NOT NULL,";
            commandText += "is_enabled BIT NULL,";
            commandText += "is_deleted BIT NULL,";
            commandText += "CONSTRAINT PK_EtsyOfferings PRIMARY KEY (offering_id)";
            commandText += ")";

            using (SqlConnection sqlConnection1 = (SqlConnection)GetConnection(true))
            using (SqlCommand cmd = new SqlCommand(commandText, sqlConnection1))
            {
                // Any SQL error raised here is thrown to the caller rather than turned into a
                // false return.
                cmd.ExecuteNonQuery();
            }
            return true;
        }
    }
}
