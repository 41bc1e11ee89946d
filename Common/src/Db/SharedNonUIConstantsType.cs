namespace Common
{
    /// <summary>
    /// Constants that the back end and the desktop program share.
    /// </summary>
    public static class SharedNonUIConstantsType
    {
        /// <summary>
        /// The WHERE keyword with a space on each side, so it can be put between a FROM clause
        /// and a condition.
        /// </summary>
        public const string WHERE = " WHERE ";

        /// <summary>
        /// Ends a line of a tooltip and leaves one blank line after it.
        /// </summary>
        public const string INSERT_ONE_BLANK_LINE = "\r\n\r\n";

        /// <summary>
        /// Opens a custom field in a view's column list ("{prefix.Column}"); one character long,
        /// as the code that reads the list expects.
        /// </summary>
        public const string CUSTOM_FIELD_START_MARKER = "{";

        /// <summary>
        /// Closes a custom field in a view's column list.
        /// </summary>
        public const string CUSTOM_FIELD_END_MARKER = "}";

        /// <summary>
        /// Put before a custom field's name to make the name of its column in a result.
        /// </summary>
        public const string CF_DB_COL_NM_PREFIX = "CF_";

        public const int SixtyMinutes = 60;

        /// <summary>
        /// Values of the BILLING_METHOD setting.
        /// </summary>
        public const string BILLING_METHOD_BASED_ON_ACTIVE_LISTINGS = "BasedOnNumberOfActiveListings";
        public const string BILLING_METHOD_BASED_ON_SUBSCRIPTION_LEVEL = "BasedOnSubscriptionLevel";

        /// <summary>
        /// Ids of the built-in folders of the sales tree; a buyer's sub-folder takes the id
        /// parent * 1000 + n.
        /// </summary>
        public const long SYS_FOLDER_SL_ALL_SALES = 101;
        public const long SYS_FOLDER_SL_ALL_UNARCHIVED_SALES = 102;
        public const long SYS_FOLDER_SL_ALL_ARCHIVED_SALES = 103;
        public const long SYS_FOLDER_SL_NOT_PAID_NOT_SHIPPED = 104;
        public const long SYS_FOLDER_SL_PAID_NOT_SHIPPED = 105;
        public const long SYS_FOLDER_SL_PAID_AND_SHIPPED = 106;
        public const long SYS_FOLDER_SL_REIMBURSED = 107;
        public const long SYS_FOLDER_SL_BY_AGE = 108;
        public const long SYS_FOLDER_SL_BY_AGE_LT_WEEK = 109;
        public const long SYS_FOLDER_SL_BY_AGE_BW_ONE_AND_TWO_WEEKS = 110;
        public const long SYS_FOLDER_SL_BY_AGE_BW_TWO_AND_THREE_WEEKS = 111;
        public const long SYS_FOLDER_SL_BY_AGE_BW_THREE_AND_FOUR_WEEKS = 112;
        public const long SYS_FOLDER_SL_BY_AGE_MORE_THAN_FOUR_WEEKS = 113;
    }
}
