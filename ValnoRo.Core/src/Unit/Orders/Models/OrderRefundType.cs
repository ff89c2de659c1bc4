/*
 * Refund kinds for an order: default, partial or full.
 */
namespace ValnoRo.Core.Unit.Orders.Models
{
    public enum OrderRefundType
    {
        Default,
        Partial,
        Full
    }
}
