/*
 * Discount kinds: default, percent included or excluded, and sum included.
 */
namespace welbeTra.Core.Units.Discounts.Enums
{
    public enum DiscountTypeEnum
    {
        Default,
        PercentInclude,
        PercentExclude,
        SumInclude
    }
}
