using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ValnoRo.Core.Unit.Addresses.Entities;
using ValnoRo.Core.Unit.Addresses.Services.Abstractions;
using ValnoRo.Core.Unit.Database.Extensions;
using ValnoRo.Core.Unit.Database.Interfaces;

namespace ValnoRo.Core.Unit.Addresses.Services.Implementation
{
    /// <summary>
    /// Writes callout addresses locally, one operation at a time.
    /// </summary>
    class AddressEntitySyncService : IAddressEntitySyncService
    {
        private readonly IDataContextService _context;

        /// <summary>
        /// A count of one lets Delete and InsertOrUpdate run only one at a time, so an insert
        /// cannot race an update of the same id.
        /// </summary>
        private readonly SemaphoreSlim _blocker = new SemaphoreSlim(1);

        public AddressEntitySyncService(IDataContextService context)
        {
            _context = context;
        }

        /// <summary>
        /// Null or empty ids do nothing.
        /// </summary>
        public async Task Delete(List<string> addressIds)
        {
            await _blocker.WaitAsync();

            try
            {
                if (addressIds == null || !addressIds.Any())
                {
                    return;
                }

                await _context.AddressRepository.DeleteAsync(x => addressIds.Contains(x.Id));
            }
            finally
            {
                _blocker.Release();
            }
        }

        /// <summary>
        /// Updates rows that exist and inserts the rest. Returns the updated rows first, then the
        /// inserted ones.
        /// </summary>
        public async Task<List<AddressEntity>> InsertOrUpdate(List<AddressEntity> addressEntities)
        {
            await _blocker.WaitAsync();

            try
            {
                var entities = new List<AddressEntity>();

                if (addressEntities == null || !addressEntities.Any())
                {
                    return entities;
                }

                // Several callouts can share one address, so an id may come more than once; only
                // its first occurrence is kept.
                addressEntities = addressEntities.GroupBy(x => x.Id).Select(x => x.First()).ToList();

                // Ids are looked up in batches of 999, which keeps each query within SQLite's
                // host parameter limit.
                var batchEntities = await Task.WhenAll(addressEntities.Select(x => x.Id)
                    .Batch(999).Select(x =>
                        _context.AddressRepository.GetAll(y => x.Contains(y.Id))));
                entities = batchEntities.SelectMany(d => d).ToList();

                if (entities.Any())
                {
                    foreach (var entity in entities)
                    {
                        Update(entity, addressEntities.FirstOrDefault(x => x.Id == entity.Id));
                    }

                    await _context.AddressRepository.UpdateAll(entities);

                    addressEntities.RemoveAll(x => entities.Any(y => y.Id == x.Id));
                }

                await _context.AddressRepository.InsertAllAsync(addressEntities).ConfigureAwait(false);

                entities.AddRange(addressEntities);

                return entities;
            }
            finally
            {
                _blocker.Release();
            }
        }

        /// <summary>
        /// Copies the address fields. Id and other columns stay as they are.
        /// </summary>
        private void Update(AddressEntity entity, AddressEntity value)
        {
            if (value == null)
            {
                return;
            }

            entity.Description = value.Description;
            entity.BuildingName = value.BuildingName;
            entity.BuildingNumber = value.BuildingNumber;
            entity.Comment = value.Comment;
            entity.Latitude = value.Latitude;
            entity.Longitude = value.Longitude;
        }
    }
}
