/*
 * Builds CalloutOrders link rows from order ids and gives each row a new GUID as its own id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValnoRo.Core.Unit.Callouts.Entities;

namespace ValnoRo.Core.Unit.Callouts.Mappers
{
    public static class CalloutOrderMapper
    {
        /// <summary>
        /// A null or empty order id gives null; calloutId is not checked and is copied as given.
        /// </summary>
        public static CalloutOrderEntity ToEntity(this string orderId, string calloutId)
        {
            if (string.IsNullOrEmpty(orderId))
                return null;

            return new CalloutOrderEntity
                   {
                       Id = Guid.NewGuid().ToString(),
                       CalloutId = calloutId,
                       OrderId = orderId
                   };
        }

        /// <summary>
        /// Unlike ToEntity, this is not an extension method. Empty ids are dropped before mapping,
        /// so no null enters the list, and an order id that appears twice gives two rows with
        /// different ids.
        /// </summary>
        public static List<CalloutOrderEntity> ToEntities(IEnumerable<string> orderIds,
            string calloutId)
        {
            var entities = new List<CalloutOrderEntity>();

            if (orderIds == null || !orderIds.Any())
                return entities;

            entities.AddRange(orderIds
                .Where(x => !string.IsNullOrEmpty(x))
                .Select(x => CalloutOrderMapper.ToEntity(x, calloutId)));

            return entities;
        }
    }
}
