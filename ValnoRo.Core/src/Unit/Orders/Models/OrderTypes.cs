/*
 * Order kinds: service, sell or repeat.
 */
namespace ValnoRo.Core.Unit.Orders.Models
{
    public enum OrderTypes
    {
        Service,
        Sell,
        Repeat
    }
}
