namespace ValnoRo.Core.Unit.Orders.Models
{
    /// <summary>
    /// Stages of an order's life.
    /// </summary>
    public enum OrderStatus
    {
        NewOrder,
        SavedOrder,
        ProceededOrder,
        CompletedOrder,
        BarcodeFix,
        CanceledOrder
    }
}
