/*
 * Reads doctor data through the injected data context. GetDoctor and GetDoctors filter the doctor
 * repository by id, while GetDoctorsInfo runs a raw SQL query through the query wrapper to get a
 * short list of ids and update stamps. The class keeps no state beyond the context and the query
 * text.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using ValnoRo.Core.Unit.Database.Interfaces;
using ValnoRo.Core.Unit.Doctors.DbViews;
using ValnoRo.Core.Unit.Doctors.Entities;
using ValnoRo.Core.Unit.Doctors.Services.Abstractions;

namespace ValnoRo.Core.Unit.Doctors.Services.Implementation
{
    internal class DoctorCacheService : IDoctorCacheService
    {
        private readonly IDataContextService _dataContextService;

        /// <summary>
        /// Selects just Id and Updated from every Doctors row, with no filter or ordering.
        /// </summary>
        private string doctorInfoQuery = @"select doctor.Id as Id,
                                                   doctor.Updated as Updated
                                            from Doctors doctor";


        public DoctorCacheService(IDataContextService dataContextService)
        {
            _dataContextService = dataContextService;
        }


        public Task<DoctorEntity> GetDoctor(string doctorId)
        {
            return _dataContextService.DoctorRepository
                .Get(x => x.Id == doctorId);
        }

        public Task<List<DoctorInfoView>> GetDoctorsInfo()
        {
            return _dataContextService.QueryWrapper
                .QueryAsync<DoctorInfoView>(doctorInfoQuery);
        }

        public Task<List<DoctorEntity>> GetDoctors(List<string> ids)
        {
            return _dataContextService.DoctorRepository.GetAll(x => ids.Contains(x.Id));
        }
    }
}
