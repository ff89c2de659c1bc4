/*
 * Writes patient entities to the local store, either deleting them by id or upserting a batch.
 * Both public methods wait on the same single-slot semaphore, so on one instance a delete and an
 * upsert never overlap. The slot is released in finally even when a repository call throws.
 * InsertOrUpdate loads the rows that already exist, copies the incoming fields onto them, updates
 * them, and then inserts whatever is left.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ValnoRo.Core.Unit.Database.Extensions;
using ValnoRo.Core.Unit.Database.Interfaces;
using ValnoRo.Core.Unit.Patients.Entities;
using ValnoRo.Core.Unit.Patients.Services.Abstractions;

namespace ValnoRo.Core.Unit.Patients.Services.Implementations
{
    class PatientEntitySyncService : IPatientEntitySyncService
    {
        private readonly IDataContextService _context;

        /// <summary>
        /// An initial count of 1 makes this an async mutex. It belongs to the instance, so two
        /// separate instances do not exclude each other.
        /// </summary>
        private readonly SemaphoreSlim _blocker = new SemaphoreSlim(1);

        public PatientEntitySyncService(IDataContextService context)
        {
            _context = context;
        }

        public async Task Delete(List<string> patientIds)
        {
            await _blocker.WaitAsync();
            
            try
            {
                // The check sits inside try, so this early return still releases the semaphore.
                if (patientIds == null || !patientIds.Any())
                {
                    return;
                }

                await _context.PatientRepository.DeleteAsync(x => patientIds.Contains(x.Id));
            }
            finally
            {
                _blocker.Release();
            }
        }

        public async Task<List<PatientEntity>> InsertOrUpdate(List<PatientEntity> patientEntities)
        {
            await _blocker.WaitAsync();

            try
            {
                var entities = new List<PatientEntity>();

                if (patientEntities == null || !patientEntities.Any())
                {
                    return entities;
                }

                // Batch(999) splits the incoming ids into groups. A GetAll query is started for
                // each group, and all of them are awaited together.
                var batchEntities = await Task.WhenAll(patientEntities.Select(x => x.Id)
                    .Batch(999).Select(x =>
                        _context.PatientRepository.GetAll(y => x.Contains(y.Id))));
                // Flattens the per-group results into one list of patients that already exist
                // locally.
                entities = batchEntities.SelectMany(d => d).ToList();

                if (entities.Any())
                {
                    foreach (var entity in entities)
                    {
                        // FirstOrDefault takes the first incoming entity with a matching id. If
                        // the input holds duplicate ids, only the first one's values are copied.
                        Update(entity, patientEntities.FirstOrDefault(x => x.Id == entity.Id));
                    }

                    await _context.PatientRepository.UpdateAll(entities);

                    // Removes every incoming entity whose id was found, which changes the caller's
                    // list. For inputs A, B and C, with A and C stored, only B is left to insert.
                    patientEntities.RemoveAll(x => entities.Any(y => y.Id == x.Id));
                }

                await _context.PatientRepository.InsertAllAsync(patientEntities).ConfigureAwait(false);
                
                // The returned list holds the updated stored rows first, followed by the newly
                // inserted input objects.
                entities.AddRange(patientEntities);

                return entities;
            }
            finally
            {
                _blocker.Release();
            }
        }

        /// <summary>
        /// Copies the editable fields from value onto the stored entity and leaves Id untouched. A
        /// null value changes nothing.
        /// </summary>
        private void Update(PatientEntity entity, PatientEntity value)
        {
            if (value == null)
            {
                return;
            }

            entity.Name = value.Name;
            entity.LastName = value.LastName;
            entity.PaternalName = value.PaternalName;
            entity.Phone = value.Phone;
            entity.Email = value.Email;
            entity.Gender = value.Gender;
            entity.Birthday = value.Birthday;
            entity.Comment = value.Comment;
            entity.Updated = value.Updated;
        }
    }
}
