/*
 * Creates the EtsyPaymentTemplates table, keyed on payment_template_id, when DoesTableExist does
 * not already report it. The concatenated DDL runs once through ExecuteNonQuery.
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
        /// Create the Etsy Payment Templates Table, if it doesn't exist
        /// </summary>
        /// <returns>true, if the table exists or is successfully created</returns>
        private bool CreateTable_EtsyPaymentTemplates(string[] tableNames)
        {
            if (DoesTableExist(nameof(TableNamesEnum.EtsyPaymentTemplates), tableNames))
                return true;

            string commandText = "CREATE TABLE " + nameof(TableNamesEnum.EtsyPaymentTemplates) + "(";
            commandText += "payment_template_id BIGINT NOT NULL,";
            // The six allow_ flags are nullable BIT columns, so each can hold 1, 0 or NULL, and
            // readers must handle the third state.
            commandText += "allow_bt BIT NULL,";
            commandText += "allow_check BIT NULL,";
            commandText += "allow_mo BIT NULL,";
            commandText += "allow_other BIT NULL,";
            commandText += "allow_paypal BIT NULL,";
            commandText += "allow_cc BIT NULL,";
            commandText += "paypal_email NVARCHAR(255) NULL,";
            commandText += "user_id BIGINT NULL,";
            // payment_template_id is the only required column, and the key rejects a second row
            // with the same id.
            commandText += "CONSTRAINT PK_EtsyPaymentTemplates PRIMARY KEY (payment_template_id)";
            commandText += ")";

            using (SqlConnection sqlConnection1 = (SqlConnection)GetConnection(true))
            using (SqlCommand cmd = new SqlCommand(commandText, sqlConnection1))
            {
                cmd.ExecuteNonQuery();
            }
            // Reached only when ExecuteNonQuery completes; the row count it returns is ignored.
            return true;
        }
    }
}
