/*
 * Makes sure that patients referenced by id exist locally. It dedupes the ids, asks the cache
 * which ones are already stored, and requests only the missing ones from the API. On success it
 * writes the results through the entity sync service. If the API call fails, nothing is written
 * and no error reaches the caller.
 */
using ValnoRo.Core.Unit.Patients.API.Interfaces;
using ValnoRo.Core.Unit.Patients.Entities;
using ValnoRo.Core.Unit.Patients.Services.Abstractions;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ValnoRo.Core.Common.Models;
using ValnoRo.Core.Unit.Patients.DTO;
using ValnoRo.Core.Unit.Patients.Mappers;

namespace ValnoRo.Core.Unit.Patients.Services.Implementations
{
    class PatientsFetchService: IPatientsFetchService
    {
        private readonly IPatientsApiService _patientsApiService;
        private readonly IPatientCacheService _patientsCacheService;
        private readonly IPatientEntitySyncService _patientsEntityService;
        public PatientsFetchService(IPatientsApiService patientsApiService,
            IPatientCacheService patientCacheService,
            IPatientEntitySyncService patientEntitySyncService)
        {
            _patientsApiService = patientsApiService;
            _patientsCacheService = patientCacheService;
            _patientsEntityService = patientEntitySyncService;
        }

        public async Task FetchPatients(List<string> ids)
        {
            // Removes duplicates so the count comparison below matches the number of distinct ids.
            var distinct = ids.Distinct().ToList();
            var patientDb = await _patientsCacheService.GetPatients(distinct);
            // Nothing is requested when every distinct id is already cached.
            if (patientDb.Count == distinct.Count)
            {
                return;
            }

            // Example: ids a, a, b, c with only b cached gives a request for a and c.
            var idsToFetch = distinct.Where(x => !patientDb.Select(y => y.Id).Contains(x)).ToList();
            TryApiResult<PatientResponse> apiResult =
                await _patientsApiService.GetPatientsInfo(idsToFetch);
            // The returned patients are mapped to entities, and nulls are dropped, before the
            // insert or update.
            if (apiResult.OperationSucceeded)
            {
                await _patientsEntityService.InsertOrUpdate(apiResult.Result.Patients.ToEntities());
            }
        }
    }
}
