/*
 * Converts order services between OrderService, OrderServicePOCO, OrderServiceEntity and
 * DepartmentOrderServiceView. Each single-item method returns null for null input. Each list
 * method returns a new list, which is empty for null or empty input. The two ToEntities overloads
 * drop items that map to null, but PocosToDtos keeps them, so its result can contain nulls.
 * ToOrderServicePOCO builds a POCO from a department view and leaves Id, OrderId, Amount and the
 * refund fields at their defaults.
 */
using System.Collections.Generic;
using System.Linq;
using ValnoRo.Core.Unit.Orders.Entities;
using ValnoRo.Core.Unit.Orders.Models;
using ValnoRo.Core.Unit.Services.DbViews;

namespace ValnoRo.Core.Unit.Orders.Mappers
{
    public static class OrderServiceMapper
    {
        /// <summary>
        /// Copies all eleven entity columns one to one from the OrderService.
        /// </summary>
        public static OrderServiceEntity ToEntity(this OrderService orderService)
        {
            if (orderService == null)
            {
                return null;
            }

            return new OrderServiceEntity
            {
                OrderId = orderService.OrderId,
                Amount = orderService.Amount,
                DiscountAmount = orderService.DiscountAmount,
                Id = orderService.Id,
                IsDiscountAllowed = orderService.IsDiscountAllowed,
                IsRefunded = orderService.IsRefunded,
                OrderRefundId = orderService.OrderRefundId,
                Price = orderService.Price,
                ServiceId = orderService.ServiceId,
                WorkingDays = orderService.WorkingDays,
                Questions = orderService.Questions
            };
        }

        public static List<OrderServiceEntity> ToEntities(this IEnumerable<OrderService> orderServices)
        {
            var entities = new List<OrderServiceEntity>();

            // Any enumerates the source once and Select enumerates it again, so a lazily built
            // sequence runs twice.
            if (orderServices == null || !orderServices.Any())
            {
                return entities;
            }

            // ToEntity returns null only for a null item, so this filter removes null inputs; for
            // example, [a, null, b] gives two entities.
            entities.AddRange(orderServices.Select(x => x.ToEntity()).Where(x => x != null));

            return entities;
        }

        /// <summary>
        /// Code, Name and Plu on the POCO have no entity column and are not copied.
        /// </summary>
        public static OrderServiceEntity ToEntity(this OrderServicePOCO orderService)
        {
            if(orderService == null)
            {
                return null;
            }

            return new OrderServiceEntity
            {
                Id = orderService.Id,
                OrderId = orderService.OrderId,
                ServiceId = orderService.ServiceId,
                IsDiscountAllowed = orderService.IsDiscountAllowed,
                IsRefunded = orderService.IsRefunded,
                Amount = orderService.Amount,
                DiscountAmount = orderService.DiscountAmount,
                Price = orderService.Price,
                WorkingDays = orderService.WorkingDays,
                OrderRefundId = orderService.OrderRefundId,
                Questions = orderService.Questions
            };
        }

        public static List<OrderServiceEntity> ToEntities(this IEnumerable<OrderServicePOCO> orderServices)
        {
            var entities = new List<OrderServiceEntity>();

            if (orderServices == null || !orderServices.Any())
            {
                return entities;
            }

            // Same null filtering as the OrderService overload: null POCOs are skipped rather than
            // stored.
            entities.AddRange(orderServices.Select(x => x.ToEntity()).Where(x => x != null));

            return entities;
        }

        public static OrderServicePOCO ToOrderServicePOCO(this DepartmentOrderServiceView service)
        {
            // Rejects the view when it or its Id is null, although Id itself is not copied into
            // the POCO.
            if (service?.Id == null)
            {
                return null;
            }

            return new OrderServicePOCO
            {
                ServiceId = service.ServiceId,
                Code = service.Code,
                Price = service.Price,
                IsDiscountAllowed = service.IsDiscountAllowed,
                WorkingDays = service.WorkingDays,
                Name = service.Name,
                Plu = service.Plu,
                Questions = service.Questions
            };
        }

        /// <summary>
        /// Copies the same eleven values as the POCO ToEntity into an OrderService; Code, Name and
        /// Plu are dropped here as well.
        /// </summary>
        public static OrderService PocoToDto(this OrderServicePOCO service)
        {
            if (service == null)
            {
                return null;
            }

            return new OrderService
            {
                Id = service.Id,
                Amount = service.Amount,
                DiscountAmount = service.DiscountAmount,
                IsDiscountAllowed = service.IsDiscountAllowed,
                IsRefunded = service.IsRefunded,
                OrderId = service.OrderId,
                OrderRefundId = service.OrderRefundId,
                Price = service.Price,
                ServiceId = service.ServiceId,
                WorkingDays = service.WorkingDays,
                Questions = service.Questions
            };
        }

        public static List<OrderService> PocosToDtos(this IEnumerable<OrderServicePOCO> services)
        {
            var orderServices = new List<OrderService>();

            if (services == null || !services.Any())
            {
                return orderServices;
            }

            // There is no null filter here, so [a, null] yields a list of two whose second element
            // is null.
            orderServices.AddRange(services.Select(x => x.PocoToDto()));

            return orderServices;
        }
    }
}
