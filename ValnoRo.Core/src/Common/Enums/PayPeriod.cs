namespace ValnoRo.Core.Common.Enums
{
    /// <summary>
    /// Period a card payment covers.
    /// </summary>
    public enum PayPeriod
    {
        Month,
        Year
    }
}
