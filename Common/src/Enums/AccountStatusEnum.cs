namespace Common
{
    /// <summary>
    /// The state of a customer's account. No value is named in the code, so none is listed here.
    /// </summary>
    public enum AccountStatusEnum
    {
    }
}
