using System;
using System.Collections.Generic;
using ValnoRo.Core.Unit.Orders.Models;

namespace ValnoRo.Core.Unit.Orders.Comparers
{
    /// <summary>
    /// Orders by creation time, ascending. A null order or time sorts first; two nulls compare equal.
    /// </summary>
    public class OrdersComparer : IComparer<OrderPOCO>
    {
        public static IComparer<OrderPOCO> Instance { get; } = new OrdersComparer();

        private OrdersComparer()
        { }

        public int Compare(OrderPOCO x, OrderPOCO y)
        {
            if (x?.CreationTime is null)
            {
                return y?.CreationTime is null ? 0 : -1;
            }

            if (y?.CreationTime is null)
            {
                return 1;
            }

            return x.CreationTime.Value.CompareTo(y.CreationTime.Value);
        }
    }
}
