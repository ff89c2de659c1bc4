/*
 * Applies an order complex discount either to one order service or to a list of them, and returns
 * order services.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ValnoRo.Core.Unit.Orders.Models;

namespace ValnoRo.Core.Unit.Orders.Services.Abstractions
{
    public interface IDiscountCounterService
    {
        Task<List<OrderServicePOCO>> CalculateOrderServicesDiscount(OrderComplexDiscount discount, List<OrderServicePOCO> orderServices);

        Task<OrderServicePOCO> CalculateOrderServiceDiscount(OrderComplexDiscount discount, OrderServicePOCO orderService);
    }
}
