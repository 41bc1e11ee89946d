namespace Common
{
    /// <summary>
    /// How a customer is billed. No value is named in the code, so none is listed here.
    /// </summary>
    public enum BillingMethodEnum
    {
    }
}
