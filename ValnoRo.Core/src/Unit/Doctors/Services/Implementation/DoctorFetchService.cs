/*
 * Makes sure the requested doctors exist locally. It removes duplicate ids, reads the matching
 * rows from the cache service, and returns if every id was found. Otherwise it asks the API only
 * for the missing ids and stores the result through the entity sync service. The API is skipped
 * entirely when the cache already holds every id.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ValnoRo.Core.Unit.Database.Interfaces;
using ValnoRo.Core.Unit.Doctors.API.Interfaces;
using ValnoRo.Core.Unit.Doctors.Services.Abstractions;
using ValnoRo.Core.Unit.Doctors.Entities;
using ValnoRo.Core.Unit.Doctors.Mappers;

namespace ValnoRo.Core.Unit.Doctors.Services.Implementation
{
    internal class DoctorFetchService : IDoctorFetchService
    {
        private readonly IDoctorCacheService _doctorCacheService;
        private readonly IDoctorsApiService _doctorApiService;
        private readonly IDoctorsEntitySyncService _doctorEntitySyncService;

        public DoctorFetchService(IDoctorCacheService doctorCacheService,
                                  IDoctorsApiService doctorsApiService,
                                  IDoctorsEntitySyncService doctorsEntitySyncService)
        {
            _doctorCacheService = doctorCacheService;
            _doctorApiService = doctorsApiService;
            _doctorEntitySyncService = doctorsEntitySyncService;
        }


        public async Task FetchDoctors(List<string> ids)
        {
            // ids must not be null, since Distinct throws on a null source.
            var distinctIds = ids.Distinct().ToList();
            List<DoctorEntity> dbDoctors = await _doctorCacheService.GetDoctors(distinctIds);

            // Assumes the cache returns at most one row per id; the count check stands in for
            // checking each id.
            if (dbDoctors.Count == distinctIds.Count)
                return;

            // Example: ids [a, a, b] become [a, b]; if the cache holds a, requested is [b].
            List<string> requested = distinctIds.Where(x => !dbDoctors.Select(y => y.Id).Contains(x)).ToList();
            var data = await _doctorApiService.GetDoctorsInfo(requested);
            // A failed call is ignored silently and nothing is written.
            if(data.OperationSucceeded)
              await _doctorEntitySyncService.InsertOrUpdate(data.Result.Doctors.ToEntities());
        }
    }
}
