using System.Collections.Generic;
using ValnoRo.Core.Unit.Orders.Models;

namespace ValnoRo.Core.Unit.Orders.Comparers
{
    /// <summary>
    /// Orders services by price ascending; Price is a value type, so only a null service gives the
    /// -1 or 1 branches, and two null services compare equal.
    /// </summary>
    public class OrderServicesComparer : IComparer<OrderServicePOCO>
    {
        public static IComparer<OrderServicePOCO> Instance { get; } = new OrderServicesComparer();

        private OrderServicesComparer()
        { }

        public int Compare(OrderServicePOCO x, OrderServicePOCO y)
        {
            if (x?.Price is null)
            {
                return y?.Price is null ? 0 : -1;
            }

            if (y?.Price is null)
            {
                return 1;
            }

            return x.Price.CompareTo(y.Price);
        }
    }
}
