/*
 * Turns the callout models GetCallout and SetCallout into CalloutEntity rows for SQLite. Both go
 * through the same field-by-field copy, so equal values give equal rows. ToEntities applies the
 * GetCallout copy to a whole sequence. Nested data is flattened: the address becomes its id, and
 * order ids, orders, service ids and the deleted flag are left out of the row.
 */
using System.Collections.Generic;
using System.Linq;
using ValnoRo.Core.Unit.Callouts.Entities;
using ValnoRo.Core.Unit.Callouts.Enums;
using ValnoRo.Core.Unit.Callouts.Models;

namespace ValnoRo.Core.Unit.Callouts.Mappers
{
    public static class CalloutMapper
    {
        /// <summary>
        /// Returns null for a null input; a null Address gives a null AddressId instead of an
        /// exception.
        /// </summary>
        public static CalloutEntity ToEntity(this GetCallout getCallout)
        {
            if (getCallout == null)
                return null;

            return new CalloutEntity
                   {
                       Id = getCallout.Id,
                       DepartmentId = getCallout.DepartmentId,
                       CreatorId = getCallout.CreatorId,
                       ResponsibleUserId = getCallout.ResponsibleUserId,
                       Status = getCallout.Status,
                       CityId = getCallout.CityId,
                       SheduledDateTime = getCallout.SheduledDateTime,
                       CreationDateTime = getCallout.CreationDateTime,
                       ExecutionDateTime = getCallout.ExecutionDateTime,
                       AddressId = getCallout?.Address?.Id,
                       OrdersTotalAmount = getCallout.OrdersTotalAmount,
                       ServicesTotalAmount = getCallout.ServicesTotalAmount,
                       TotalAmount = getCallout.TotalAmount,
                       Updated = getCallout.Updated
                   };
        }

        /// <summary>
        /// Always returns a list and never null. A null or empty input gives an empty list, and
        /// null elements map to null and are filtered out, so three inputs with one null give two
        /// rows.
        /// </summary>
        public static List<CalloutEntity> ToEntities(this IEnumerable<GetCallout> callouts)
        {
            var entities = new List<CalloutEntity>();

            if (callouts == null || !callouts.Any())
                return entities;

            entities.AddRange(callouts
                                     .Select(x => x.ToEntity())
                                     .Where(x => x != null));

            return entities;
        }

        /// <summary>
        /// Copies the same fields as ToEntity, but from a SetCallout; adding a column to the row
        /// means changing both methods.
        /// </summary>
        public static CalloutEntity ToEntityFromSetCallout(this SetCallout setCallout)
        {
            if (setCallout == null)
                return null;

            return new CalloutEntity
                   {
                       Id = setCallout.Id,
                       DepartmentId = setCallout.DepartmentId,
                       CreatorId = setCallout.CreatorId,
                       ResponsibleUserId = setCallout.ResponsibleUserId,
                       Status = setCallout.Status,
                       CityId = setCallout.CityId,
                       SheduledDateTime = setCallout.SheduledDateTime,
                       CreationDateTime = setCallout.CreationDateTime,
                       ExecutionDateTime = setCallout.ExecutionDateTime,
                       AddressId = setCallout?.Address?.Id,
                       OrdersTotalAmount = setCallout.OrdersTotalAmount,
                       ServicesTotalAmount = setCallout.ServicesTotalAmount,
                       TotalAmount = setCallout.TotalAmount,
                       Updated = setCallout.Updated
                   };
        }
    }
}
