/*
 * Refreshes locally stored patients from the server. It reads the id and Updated pairs from the
 * cache, sends them to the API, maps the returned patients to entities and writes them through the
 * sync data context. The result is true when nothing was needed or the write finished, and false
 * on an API failure or any exception. Exceptions go to the exception handler resolved from the
 * MvvmCross container rather than to the caller.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using ValnoRo.Core.Common.Interfaces;
using ValnoRo.Core.Unit.Database.Interfaces;
using ValnoRo.Core.Unit.Patients.API.Interfaces;
using ValnoRo.Core.Unit.Patients.DbView;
using ValnoRo.Core.Unit.Patients.Mappers;
using ValnoRo.Core.Unit.Patients.Models;
using ValnoRo.Core.Unit.Patients.Services.Abstractions;
using MvvmCross;


namespace ValnoRo.Core.Unit.Patients.Services.Implementations
{
    class PatientsSyncService : IPatientsSyncService
    {
        private readonly IPatientsApiService _patientsApiService;
        private readonly ISyncDataContextService _syncDataContextService;
        private readonly IPatientCacheService _patientCacheService;
        public PatientsSyncService(IPatientsApiService patientsApiService,
                                   ISyncDataContextService syncDataContextService,
                                   IPatientCacheService patientCacheService)
        {
            _patientsApiService = patientsApiService;
            _syncDataContextService = syncDataContextService;
            _patientCacheService = patientCacheService;
        }

        public async Task<bool> ActualizePatients()
        {
            try
            {
                var patientsInfo = await _patientCacheService.GetPatientsInfo();
                // With no local patients there is nothing to send, and this counts as success.
                if (patientsInfo.Count == 0)
                {
                    return true;
                }

                // ConfigureAwait(false) means the code after this line may run off the caller's
                // synchronization context.
                var apiResponse = await _patientsApiService.ActualizePatients(patientsInfo).ConfigureAwait(false);
                if (!apiResponse.OperationSucceeded)
                {
                    return false;
                }

                var patients = apiResponse.Result.Patients.ToList();
                var patientEntities = patients.ToEntities();

                // Writes through the sync context's entity service, not through
                // PatientsFetchService's.
                await _syncDataContextService.PatientEntitySyncService.InsertOrUpdate(patientEntities).ConfigureAwait(false);
                return true;
            }
            catch (Exception e)
            {
                // The handler is resolved at the moment of failure, so it must be registered with
                // Mvx before this runs.
                Mvx.Resolve<IExceptionHandlerService>().HandleException(e);
                return false;
            }
        }

    }
}
