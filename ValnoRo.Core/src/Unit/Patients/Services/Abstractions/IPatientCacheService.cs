/*
 * Reads stored patients: one entity by id, several by a list of ids, or info views through a call
 * that takes no filter.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ValnoRo.Core.Unit.Patients.DbView;
using ValnoRo.Core.Unit.Patients.Entities;
using ValnoRo.Core.Unit.Patients.Models;

namespace ValnoRo.Core.Unit.Patients.Services.Abstractions
{
    public interface IPatientCacheService
    {
        Task<PatientEntity> GetPatient(string patientId);
        Task<List<PatientInfoView>> GetPatientsInfo();
        Task<List<PatientEntity>> GetPatients(List<string> ids);
}
}
