using Common.DataObject;

namespace Common
{
    /// <summary>
    /// The result of a job that chains other jobs: it gathers their messages and performance data.
    /// No store backs it.
    /// </summary>
    public class MyMethodResponseType : MyAbstractResponseType
    {
        public MyMethodResponseType()
            : base(EntityTypeEnum.NULL)
        {
        }
    }
}
