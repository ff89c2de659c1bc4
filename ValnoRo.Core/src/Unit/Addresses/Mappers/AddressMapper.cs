/*
 * Converts wire addresses into rows of the Addresses table, field for field, for the sync services
 * to store.
 */
using System.Collections.Generic;
using System.Linq;
using ValnoRo.Core.Unit.Addresses.Entities;
using ValnoRo.Core.Unit.Addresses.Models;

namespace ValnoRo.Core.Unit.Addresses.Mappers
{
    public static class AddressMapper
    {
        /// <summary>
        /// A null address maps to null, and ToEntities drops such results.
        /// </summary>
        public static AddressEntity ToEntity(this Address address)
        {
            if (address == null)
            {
                return null;
            }

            return new AddressEntity
            {
                Id = address.Id,
                Description = address.Description,
                BuildingName = address.BuildingName,
                BuildingNumber = address.BuildingNumber,
                Comment = address.Comment,
                Latitude = address.Latitude,
                Longitude = address.Longitude
            };
        }

        public static List<AddressEntity> ToEntities(this IEnumerable<Address> addresses)
        {
            var addressEntities = new List<AddressEntity>();

            // Null or empty input gives a new empty list, so callers never receive null.
            if (addresses == null || !addresses.Any())
            {
                return addressEntities;
            }

            // Null elements map to null and are dropped, so [a, null, b] yields two entities.
            // Duplicate ids are kept here; AddressEntitySyncService later keeps only the first of
            // each.
            addressEntities.AddRange(addresses.Select(x => x.ToEntity()).Where(x => x != null));

            return addressEntities;
        }
    }
}
