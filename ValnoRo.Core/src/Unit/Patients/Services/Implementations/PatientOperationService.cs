/*
 * Saves a patient by sending it to the remote patients API and then upserting it into the local
 * store through the sync data context. The result reports success or failure with an error key.
 */
using System.Threading.Tasks;
using ValnoRo.Core.Common.Models;
using ValnoRo.Core.Unit.Database.Interfaces;
using ValnoRo.Core.Unit.Patients.API.Interfaces;
using ValnoRo.Core.Unit.Patients.Models;
using ValnoRo.Core.Unit.Patients.Services.Abstractions;
using static ValnoRo.Core.Unit.Patients.Mappers.PatientMapper;

namespace ValnoRo.Core.Unit.Patients.Services.Implementations
{
    class PatientOperationService : IPatientOperationService
    {
        private readonly ISyncDataContextService _syncDataContextService;
        private readonly IPatientsApiService _patientsApiService;

        public PatientOperationService(ISyncDataContextService syncDataContextService, IPatientsApiService patientsApiService)
        {
            _syncDataContextService = syncDataContextService;
            _patientsApiService = patientsApiService;
        }

        public async Task<TryResult<string>> SavePatient(Patient patientData)
        {
            var patientApiData = await _patientsApiService.SavePartialPatient(patientData);

            // Only a failed call whose ApiResult is ServerError stops the save. Any other failure
            // still falls through to the local write and reports success.
            if (!patientApiData.OperationSucceeded && patientApiData.ApiResult == Common.Network.Rest.Enums.ApiResult.ServerError)
            {
                 return TryResult.Create(false, patientApiData.ErrorKey);
            }

            // The patient is mapped to an entity and passed to InsertOrUpdate as a one-element
            // list.
            await _syncDataContextService.PatientEntitySyncService.InsertOrUpdate(new System.Collections.Generic.List<Entities.PatientEntity>() { patientData.ToEntity() });

            // Success carries an empty string where a failure carries the API's error key.
            return TryResult.Create(true, string.Empty);
        }
    }
}
