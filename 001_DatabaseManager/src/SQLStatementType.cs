/*
 * Holds one SQL text together with a session id, a completion percentage and the progress handler
 * that owns it; every member is a plain settable value with no logic.
 */
using Common;

namespace DatabaseManager
{
    //This class encapsulates a SQL statement.
    public class SQLStatementType
    {
        #region Declarations

        /// <summary>
        /// Internal, so only code in the same assembly can attach the progress handler.
        /// </summary>
        internal IProgressMessageHandler Owner;

        #endregion

        #region Constructors and Initializers

        public SQLStatementType(string sql)
        {
            Sql = sql;
        }


        #endregion

        #region Accessor Properties

        public string Sql { get; set; }

        public long SessionId { get; set; }

        public double PercentCompleted { get; set; }

        #endregion

        #region Event Handlers

        #endregion
    }
}
