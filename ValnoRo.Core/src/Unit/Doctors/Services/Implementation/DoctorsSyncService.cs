/*
 * Refreshes the locally stored doctors against the API. It reads the id and updated pairs held
 * locally and, if there are none, reports success without any network call. Otherwise it sends
 * those pairs to the API and upserts whatever doctors come back through the sync data context's
 * entity sync service. The boolean result is false on an unsuccessful response or on any
 * exception. An exception is passed to the exception handler service, which is resolved from the
 * container only inside the catch.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross;
using ValnoRo.Core.Common.Interfaces;
using ValnoRo.Core.Unit.Database.Interfaces;
using ValnoRo.Core.Unit.Doctors.API.Interfaces;
using ValnoRo.Core.Unit.Doctors.Services.Abstractions;
using ValnoRo.Core.Unit.Doctors.DbViews;
using ValnoRo.Core.Unit.Doctors.Mappers;

namespace ValnoRo.Core.Unit.Doctors.Services.Implementation
{
    internal class DoctorsSyncService: IDoctorsSyncService
    {
        private readonly ISyncDataContextService _syncDataContextService;
        private readonly IDoctorsApiService _doctorsApiService;
        private readonly IDoctorCacheService _doctorCacheService;

        public DoctorsSyncService(ISyncDataContextService syncDataContextService,
            IDoctorsApiService doctorsApiService,
            IDoctorCacheService doctorCacheService)
        {
            _syncDataContextService = syncDataContextService;
            _doctorsApiService = doctorsApiService;
            _doctorCacheService = doctorCacheService;
        }

        public async Task<bool> ActualizeDoctors()
        {
            try
            {
                List<DoctorInfoView> doctorInfoViews = await _doctorCacheService.GetDoctorsInfo();
                // An empty cache counts as success, not failure.
                if (doctorInfoViews.Count == 0)
                    return true;

                var apiResponse = await _doctorsApiService.ActualizeDoctors(doctorInfoViews).ConfigureAwait(false);
                // A failed response returns false without changing local data.
                if (!apiResponse.OperationSucceeded)
                    return false;

                var doctors = apiResponse.Result.Doctors.ToList();                
                await _syncDataContextService.DoctorsEntitySyncService.InsertOrUpdate(doctors.ToEntities()).ConfigureAwait(false);
                return true;
            }
            catch (System.Exception e)
            {
                // No exception leaves this method; every exception is routed to the handler and
                // reported as false.
                Mvx.Resolve<IExceptionHandlerService>().HandleException(e);
                return false;
            }
        }
    }
}
