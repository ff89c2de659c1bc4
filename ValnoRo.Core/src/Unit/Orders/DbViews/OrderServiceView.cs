/*
 * Flat row for one service in an order. It holds the OrderServiceEntity columns plus Code, Name
 * and Plu, which that entity does not store.
 */
namespace ValnoRo.Core.Unit.Orders.DbViews
{
    public class OrderServiceView
    {
        public string Id { get; set; }

        public string OrderId { get; set; }

        public string ServiceId { get; set; }

        public string Code { get; set; }

        public string Name { get; set; }

        public double Price { get; set; }

        public double Amount { get; set; }

        public double DiscountAmount { get; set; }

        public int WorkingDays { get; set; }

        public bool IsRefunded { get; set; }

        public string OrderRefundId { get; set; }

        public bool IsDiscountAllowed { get; set; }

        public int Plu { get; set; }

        public bool Questions { get; set; }
    }
}
