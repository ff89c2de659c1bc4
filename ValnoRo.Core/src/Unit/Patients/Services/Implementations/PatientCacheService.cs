/*
 * Reads patients from the local store through the injected data context: one patient by id, all
 * patients as lightweight id-and-updated rows through raw SQL, or full entities for a list of ids.
 * No method awaits anything. Each one hands back the repository's or query wrapper's task
 * directly.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ValnoRo.Core.Unit.Database.Interfaces;
using ValnoRo.Core.Unit.Patients.DbView;
using ValnoRo.Core.Unit.Patients.Entities;
using ValnoRo.Core.Unit.Patients.Services.Abstractions;

namespace ValnoRo.Core.Unit.Patients.Services.Implementations
{
    class PatientCacheService : IPatientCacheService
    {
        private readonly IDataContextService _dataContextService;

        /// <summary>
        /// The query has no where clause, so every row of the Patients table comes back. Only Id
        /// and Updated are selected, and the aliases name the columns read into PatientInfoView.
        /// </summary>
        private string patientInfoQuery = @"select patient.Id as Id,
                                                   patient.Updated as Updated
                                            from Patients patient";

        public PatientCacheService(IDataContextService dataContextService)
        {
            _dataContextService = dataContextService;
        }

        public Task<PatientEntity> GetPatient(string patientId)
        {
            return _dataContextService.PatientRepository.Get(x => x.Id == patientId);
        }

        public Task<List<PatientInfoView>> GetPatientsInfo()
        {
            return _dataContextService.QueryWrapper.QueryAsync<PatientInfoView>(patientInfoQuery);
        }

        public Task<List<PatientEntity>> GetPatients(List<string> ids)
        {
            // Rows are matched by whether ids contains their Id, so an empty ids list matches no
            // patient.
            return _dataContextService.PatientRepository.GetAll(x => ids.Contains(x.Id));
        }
    }
}
