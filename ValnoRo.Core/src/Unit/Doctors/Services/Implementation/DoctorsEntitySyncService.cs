/*
 * Writes DoctorEntity rows under a one-slot semaphore, so Delete and InsertOrUpdate on this
 * instance never overlap. InsertOrUpdate loads existing rows for the incoming ids and overwrites
 * their fields. It saves those, then inserts only the entities that had no stored row. It returns
 * the updated rows followed by the inserted ones.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ValnoRo.Core.Unit.Database.Extensions;
using ValnoRo.Core.Unit.Database.Interfaces;
using ValnoRo.Core.Unit.Doctors.Services.Abstractions;
using ValnoRo.Core.Unit.Doctors.Entities;

namespace ValnoRo.Core.Unit.Doctors.Services.Implementation
{
    internal class DoctorsEntitySyncService : IDoctorsEntitySyncService
    {
        private readonly IDataContextService _context;
        private readonly SemaphoreSlim _blocker = new SemaphoreSlim(1);

        public DoctorsEntitySyncService(IDataContextService context)
        {
            _context = context;
        }

        public async Task Delete(List<string> doctorIds)
        {
            await _blocker.WaitAsync();
            try
            {
                if (doctorIds == null || !doctorIds.Any())
                    return;

                // A null or empty list returns before any delete, and the finally still releases
                // the semaphore.
                await _context.DoctorRepository.DeleteAsync(x => doctorIds.Contains(x.Id));
            }
            finally
            {
                _blocker.Release();
            }
        }

        public async Task<List<DoctorEntity>> InsertOrUpdate(List<DoctorEntity> doctorEntities)
        {
            await _blocker.WaitAsync();
            try
            {
                List<DoctorEntity> entities = new List<DoctorEntity>();
                if (doctorEntities == null || !doctorEntities.Any())
                    return entities;

                // Ids are split into groups of up to 999 by Batch, and each group is queried
                // concurrently; the results are then flattened.
                var batchEntities = await Task.WhenAll(doctorEntities.Select(x => x.Id).Batch(999)
                    .Select(x => _context.DoctorRepository.GetAll(y => x.Contains(y.Id))));

                entities = batchEntities.SelectMany(d => d).ToList();
                if (entities.Any())
                {
                    foreach (var entity in entities)
                        Update(entity, doctorEntities.FirstOrDefault(x => x.Id == entity.Id));

                    await _context.DoctorRepository.UpdateAll(entities);
                    // This mutates the caller's list: entities that matched stored rows are
                    // removed so that only new ones are inserted below.
                    doctorEntities.RemoveAll(x => entities.Any(y => y.Id == x.Id));
                }

                await _context.DoctorRepository.InsertAllAsync(doctorEntities).ConfigureAwait(false);
                // The returned list holds the stored rows first, now updated, then the newly
                // inserted input entities.
                entities.AddRange(doctorEntities);

                return entities;
            }
            finally
            {
                _blocker.Release();
            }
        }

        private void Update(DoctorEntity entity, DoctorEntity value)
        {
            // A missing counterpart leaves the stored row unchanged.
            if (value == null)
                return;

            entity.Name = value.Name;
            entity.LastName = value.LastName;
            entity.PaternalName = value.PaternalName;
            entity.Updated = value.Updated;
            entity.ClinicNames = value.ClinicNames;
        }
    }
}
