/*
 * Works out the discounted price of each order item. For every item it first asks the department
 * cache whether that service may be discounted at all, then checks that a discount is attached and
 * that the item allows discounts, and only then picks a calculation by discount type. Each item is
 * changed in place and returned, so callers and the returned list hold the same objects. The list
 * method awaits items one at a time, in input order. Any item that is refused a discount gets its
 * Amount reset to Price and its DiscountAmount set to zero.
 */
using welbeTra.Core.Units.Discounts.Enums;
using ValnoRo.Core.Unit.Orders.Models;
using ValnoRo.Core.Unit.Orders.Services.Abstractions;
using ValnoRo.Core.Unit.Services.Services.Abstractions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ValnoRo.Core.Unit.Orders.Services.Implementatons
{
    class DiscountCounterService : IDiscountCounterService
    {
        private readonly IDepartmentServiceInfoCacheService _departmentServiceInfoCacheService;

        public DiscountCounterService(IDepartmentServiceInfoCacheService departmentServiceInfoCacheService)
        {
            _departmentServiceInfoCacheService = departmentServiceInfoCacheService;
        }

        private Task<bool> CheckDepartmentDiscount(string serviceId)
        {
            return _departmentServiceInfoCacheService.IsDiscountAllowedForDepartmentService(serviceId);
        }

        /// <summary>
        /// A null or empty input gives a new empty list, not null.
        /// </summary>
        public async Task<List<OrderServicePOCO>> CalculateOrderServicesDiscount(OrderComplexDiscount discount, List<OrderServicePOCO> orderServices)
        {
            if (orderServices == null || !orderServices.Any())
            {
                return new List<OrderServicePOCO>();
            }

            var resultList = new List<OrderServicePOCO>();
            foreach (var orderService in orderServices)
            {
                resultList.Add(await CalculateOrderServiceDiscount(discount, orderService));
            }

            return resultList;
        }

        public async Task<OrderServicePOCO> CalculateOrderServiceDiscount(OrderComplexDiscount discount, OrderServicePOCO orderService)
        {
            // When the department forbids discounts, the item goes back to full price with zero
            // discount.
            if (!await CheckDepartmentDiscount(orderService.ServiceId))
            {
                orderService.DiscountAmount = 0;
                orderService.Amount = orderService.Price;
                return orderService;
            }

            // Covers three cases: no complex discount, a complex discount with no inner discount,
            // or an item flagged as not discountable.
            if (discount?.Discount == null || !orderService.IsDiscountAllowed)
            {
                orderService.DiscountAmount = 0;
                orderService.Amount = orderService.Price;
                return orderService;
            }

            switch (discount.Discount.Type)
            {
                case DiscountTypeEnum.PercentInclude:
                    return PercentIncludeDiscountInteraction(discount, orderService);
                case DiscountTypeEnum.PercentExclude:
                    return PercentExcludeDiscountInteraction(discount, orderService);
                case DiscountTypeEnum.SumInclude:
                    return SumIncludeDiscountInteraction(discount, orderService);
                // An unrecognised type leaves Amount and DiscountAmount exactly as they came in,
                // with no reset to Price.
                default:
                    break;
            }

            return orderService;
        }

        /// <summary>
        /// Discounts only the services listed in ServiceIds.
        /// </summary>
        private OrderServicePOCO PercentIncludeDiscountInteraction(OrderComplexDiscount discount, OrderServicePOCO orderService)
        {
            if (!discount.ServiceIds.Contains(orderService.ServiceId))
            {
                orderService.DiscountAmount = 0;
                orderService.Amount = orderService.Price;
                return orderService;
            }

            // Rounds to two decimals. Example: Price 250 at Value 15 gives 37.5, so Amount becomes
            // 212.5.
            var discountAmount = Math.Round(orderService.Price * discount.Discount.Value / 100.0, 2);
            orderService.Amount = orderService.Price - discountAmount;
            orderService.DiscountAmount = discountAmount;

            return orderService;
        }

        /// <summary>
        /// The reverse of the include rule: listed services keep full price and every other service
        /// is discounted.
        /// </summary>
        private OrderServicePOCO PercentExcludeDiscountInteraction(OrderComplexDiscount discount, OrderServicePOCO orderService)
        {
            if (discount.ServiceIds.Contains(orderService.ServiceId))
            {
                orderService.Amount = orderService.Price;
                orderService.DiscountAmount = 0;

                return orderService;
            }


            var discountAmount = Math.Round(orderService.Price * discount.Discount.Value / 100.0, 2);
            orderService.Amount = orderService.Price - discountAmount;
            orderService.DiscountAmount = discountAmount;

            return orderService;
        }


        /// <summary>
        /// The discount value is a target price, not an amount taken off. Example: Price 1000 with
        /// Value 800 sets Amount to 800 and DiscountAmount to 200.
        /// </summary>
        private OrderServicePOCO SumIncludeDiscountInteraction(OrderComplexDiscount discount, OrderServicePOCO orderService)
        {
            if (!discount.ServiceIds.Contains(orderService.ServiceId))
            {
                orderService.DiscountAmount = 0;
                orderService.Amount = orderService.Price;
                return orderService;
            }

            orderService.Amount = discount.Discount.Value;
            orderService.DiscountAmount = orderService.Price - discount.Discount.Value;

            return orderService;
        }

    }
}
