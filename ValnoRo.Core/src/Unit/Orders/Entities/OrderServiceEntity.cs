/*
 * Row in "OrderService" that links one service to one order through OrderId and ServiceId. It
 * holds the price, amount, discount and refund state. OrderServiceMapper fills every column from
 * either OrderService or OrderServicePOCO.
 */
using ValnoRo.Core.Unit.Database.Models;
using SQLite;

namespace ValnoRo.Core.Unit.Orders.Entities
{
    [Table("OrderService")]
    public class OrderServiceEntity : Entity
    {
        public string Id { get; set; }

        public string OrderId { get; set; }

        public string ServiceId { get; set; }

        public double Price { get; set; }

        public double Amount { get; set; }

        public double DiscountAmount { get; set; }

        public bool IsRefunded { get; set; }

        public string OrderRefundId { get; set; }

        public bool IsDiscountAllowed { get; set; }

        public int WorkingDays { get; set; }

        public bool Questions { get; set; }
    }
}
