/*
 * Converts order models into OrderEntity rows for storage by copying each field across by the same
 * name, with no conversion or defaulting of values. ToEntity is an extension on a single order and
 * maps null to null. ToEntities applies it to a sequence and drops any null results, so a caller
 * always gets a list back, never null.
 */
using System.Collections.Generic;
using System.Linq;
using ValnoRo.Core.Unit.Orders.Entities;
using ValnoRo.Core.Unit.Orders.Models;

namespace ValnoRo.Core.Unit.Orders.Mappers
{
    public static class OrderMapper
    {
        /// <summary>
        /// Null input yields null rather than an empty entity, which is what lets ToEntities filter
        /// out null orders.
        /// </summary>
        public static OrderEntity ToEntity(this Models.Order order)
        {
            if (order == null)
                return null;

            return new OrderEntity
            {
                Id = order.Id,
                DepartmentId = order.DepartmentId,
                CreatorId = order.CreatorId,
                ResponsibleUserId = order.ResponsibleUserId,
                Status = order.Status,
                CreationDateTime = order.CreationDateTime,
                ExecutionDateTime = order.ExecutionDateTime,
                Price = order.Price,
                DiscountAmount = order.DiscountAmount,
                WebCode = order.WebCode,
                OrderType = order.OrderType,
                Barcode = order.Barcode,
                DiscountId = order.DiscountId,
                DiscountNumber = order.DiscountNumber,
                PatientId = order.PatientId,
                DoctorId = order.DoctorId,
                Comment = order.Comment,
                Amount = order.Amount,
                WorkingDays = order.WorkingDays,
                PaymentId = order.PaymentId,
                RefundType = order.RefundType,
                LastUpdated = order.LastUpdated,
                SubstanceType = order.SubstanceType
            };
        }
        
        public static List<OrderEntity> ToEntities(this IEnumerable<Models.Order> orders)
        {
            List<OrderEntity> entities = new List<OrderEntity>();
            // A null or empty source returns the fresh empty list at once.
            if (orders == null || !orders.Any())
                return entities;

            entities.AddRange(orders.Select(x => x.ToEntity()).Where(x => x != null));
            return entities;
        }
    }
}
