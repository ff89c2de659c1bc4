/*
 * Deletes patient entities by id, and inserts or updates a list of them.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ValnoRo.Core.Unit.Patients.Entities;

namespace ValnoRo.Core.Unit.Patients.Services.Abstractions
{
    public interface IPatientEntitySyncService
    {
        Task Delete(List<string> patientIds);
        Task<List<PatientEntity>> InsertOrUpdate(List<PatientEntity> patientEntities);
    }
}
