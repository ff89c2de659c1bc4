/*
 * Pairs one discount view with the ids of the order services it covers; both are set once in the
 * constructor and only read afterwards.
 */
using System.Collections.Generic;
using ValnoRo.Core.Unit.Discounts.DbViews;

namespace ValnoRo.Core.Unit.Orders.Models
{
    public class OrderComplexDiscount
    {
        public OrderDiscountView Discount { get; }
        public List<string> ServiceIds { get; }

        public OrderComplexDiscount(OrderDiscountView discount, List<string> serviceIds)
        {
            Discount = discount;
            ServiceIds = serviceIds;
        }
    }
}
