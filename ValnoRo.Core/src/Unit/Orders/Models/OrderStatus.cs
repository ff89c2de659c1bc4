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
        /// <summary>
        /// Sent on to the lab: from here an order can no longer be removed, and payment may be taken.
        /// </summary>
        DeliveredToLab = ProceededOrder,
        CompletedOrder,
        BarcodeFix,
        CanceledOrder
    }
}
