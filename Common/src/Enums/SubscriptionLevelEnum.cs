namespace Common
{
    /// <summary>
    /// The level of a customer's subscription, as CustomerDOType carries it; the back end names no level.
    /// </summary>
    public enum SubscriptionLevelEnum
    {
    }
}
