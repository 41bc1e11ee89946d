namespace Common
{
    /// <summary>
    /// The level of a customer's subscription. No value is named in the code, so none is listed here.
    /// </summary>
    public enum SubscriptionLevelEnum
    {
    }
}
