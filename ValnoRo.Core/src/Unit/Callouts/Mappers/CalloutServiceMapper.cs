/*
 * Builds rows that link service ids to a callout; each row gets a new GUID, so mapping the same
 * ids twice gives rows with different ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValnoRo.Core.Unit.Callouts.Entities;

namespace ValnoRo.Core.Unit.Callouts.Mappers
{
    public static class CalloutServiceMapper
    {
        /// <summary>
        /// Returns null when either id is null or empty, so an empty calloutId rejects every
        /// service.
        /// </summary>
        public static CalloutServiceEntity ToEntity(this string serviceId, string calloutId)
        {
            if (string.IsNullOrEmpty(calloutId) || string.IsNullOrEmpty(serviceId))
            {
                return null;
            }

            return new CalloutServiceEntity
                   {
                       Id = Guid.NewGuid().ToString(),
                       ServiceId = serviceId,
                       CalloutId = calloutId
                   };
        }

        /// <summary>
        /// A null or empty sequence returns an empty list; with an empty calloutId, every element
        /// maps to null and the result is also empty.
        /// </summary>
        public static List<CalloutServiceEntity> ToEntities(this IEnumerable<string> serviceIds,
            string calloutId)
        {
            var entities = new List<CalloutServiceEntity>();

            if (serviceIds == null || !serviceIds.Any())
                return entities;

            // An empty service id or calloutId gives no entry, so no null reaches the list.
            entities.AddRange(serviceIds.Select(x => CalloutServiceMapper.ToEntity(x, calloutId)).Where(x => x != null));

            return entities;
        }
    }
}
