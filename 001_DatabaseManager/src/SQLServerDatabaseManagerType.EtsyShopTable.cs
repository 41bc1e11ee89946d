/*
 * Creates the EtsyShop table, keyed on shop_id, when DoesTableExist does not already list it among
 * the given table names. The statement is built by appending one column clause at a time, with the
 * primary key constraint last. It runs once through ExecuteNonQuery on the connection from
 * GetConnection(true). The method returns true both when it skips creation and when the statement
 * runs, and SQL errors propagate as exceptions.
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
        /// Create the Etsy Shop Table, if it doesn't exist
        /// </summary>
        /// <returns>true, if the table exists or is successfully created</returns>
        private bool CreateTable_EtsyShop(string[] tableNames)
        {
            if (DoesTableExist(nameof(TableNamesEnum.EtsyShop), tableNames))
                return true;

            string commandText = "CREATE TABLE " + nameof(TableNamesEnum.EtsyShop) + "(";
            commandText += "shop_id BIGINT NOT NULL,";
            // shop_name, user_id and creation_tsz are the NOT NULL columns besides the key, so an
            // insert that omits any of them is rejected.
            commandText += "shop_name NVARCHAR(500) NOT NULL,";
            commandText += "user_id BIGINT NOT NULL,";
            commandText += "creation_tsz FLOAT NOT NULL,";
            commandText += "title NVARCHAR(500) NULL,";
            commandText += "announcement NVARCHAR(500) NULL,";
            commandText += "currency_code NVARCHAR(3) NULL,";
            commandText += "is_vacation BIT NULL,";
            commandText += "vacation_message NVARCHAR(500) NULL,";
            commandText += "sale_message NVARCHAR(500) NULL,";
            commandText += "digital_sale_message NVARCHAR(500) NULL,";
            commandText += "last_updated_tsz FLOAT NULL,";
            commandText += "listing_active_count BIGINT NULL,";
            commandText += "digital_listing_count BIGINT NULL,";
            commandText += "login_name NVARCHAR(500) NULL,";
            commandText += "accepts_custom_requests BIT NULL,";
            commandText += "policy_welcome NVARCHAR(500) NULL,";
            commandText += "policy_payment NVARCHAR(500) NULL,";
            commandText += "policy_shipping NVARCHAR(500) NULL,";
            // policy_refunds is allowed up to 2000 characters, while the other policy text columns
            // stop at 500.
            commandText += "policy_refunds NVARCHAR(2000) NULL,";
            commandText += "policy_additional NVARCHAR(500) NULL,";
            commandText += "policy_seller_info NVARCHAR(500) NULL,";
            commandText += "policy_updated_tsz FLOAT NULL,";
            commandText += "policy_has_private_receipt_info BIT NULL,";
            commandText += "vacation_autoreply NVARCHAR(500) NULL,";
            commandText += "ga_code NVARCHAR(255) NULL,";
            commandText += "url NVARCHAR(500) NULL,";
            commandText += "image_url_760x100 NVARCHAR(500) NULL,";
            commandText += "num_favorers BIGINT NULL,";
            commandText += "languages NVARCHAR(50) NULL,";
            commandText += "upcoming_local_event_id BIGINT NULL,";
            commandText += "icon_url_fullxfull NVARCHAR(500) NULL,";
            // The policy and inventory flags below are nullable BIT columns, so each may be 1, 0
            // or NULL.
            commandText += "is_using_structured_policies BIT NULL,";
            commandText += "has_onboarded_structured_policies BIT NULL,";
            commandText += "has_unstructured_policies BIT NULL,";
            commandText += "use_new_inventory_endpoints BIT NULL,";
            commandText += "include_dispute_form_link BIT NULL,";
            // This must remain the final clause with no trailing comma, and the key makes SQL
            // Server reject a second row with the same shop_id.
            commandText += "CONSTRAINT PK_EtsyShop PRIMARY KEY (shop_id)";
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
