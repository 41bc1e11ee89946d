/*
 * Response type that tags its base class with the eMySQL entity type.
 */
using DataObject;
using Common;

namespace DatabaseManager
{
    public class MySqlResponseType : MyAbstractResponseType
    {
        public MySqlResponseType()
            : base(Common.DataObject.EntityTypeEnum.eMySQL)
        {
        }
    }
}
