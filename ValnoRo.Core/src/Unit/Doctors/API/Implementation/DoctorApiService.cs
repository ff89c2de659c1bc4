/*
 * Wraps the private REST doctor endpoints: each method packs its arguments into a request body,
 * posts it and returns the TryApiResult task unawaited. Callers check OperationSucceeded before
 * reading Result.
 */
using System.Threading.Tasks;
using System.Collections.Generic;
using ValnoRo.Core.Common.Models;
using ValnoRo.Core.Unit.Doctors.DTO;
using ValnoRo.Core.Unit.Network.Rest.Interfaces;
using ValnoRo.Core.Unit.Doctors.API.Interfaces;
using ValnoRo.Core.Unit.Doctors.DbViews;

namespace ValnoRo.Core.Unit.Doctors.API.Implementation
{
    /// <summary>
    /// All three calls post to the same "302" target and differ only in the command name and the
    /// body.
    /// </summary>
    internal class DoctorApiService : IDoctorsApiService
    {
        /// <summary>
        /// Every request in this class is sent through this one service.
        /// </summary>
        private readonly IPrivateRestApiService _privateRestApiService;

        public DoctorApiService(IPrivateRestApiService privateRestApiService)
        {
            _privateRestApiService = privateRestApiService;
        }

        /// <summary>
        /// Pages the server search by query; count and page pass through unchanged.
        /// </summary>
        public Task<TryApiResult<DoctorResponse>> AutocompleteDoctors(string query, int count, int page)
        {
            return _privateRestApiService
                .TryPostAsync<DoctorData, DoctorResponse>(new DoctorData(query, count, page),
                    302.ToString(),
                    DoctorApiCommand.AutocompleteDoctors.Name);
        }

        /// <summary>
        /// The list goes into ActualizeDoctorData unchanged; DoctorsSyncService passes every cached
        /// doctor id with its Updated stamp.
        /// </summary>
        public Task<TryApiResult<DoctorResponse>> ActualizeDoctors(List<DoctorInfoView> doctorInfoViews)
        {
            return _privateRestApiService
                .TryPostAsync<ActualizeDoctorData, DoctorResponse>(new ActualizeDoctorData(doctorInfoViews),
                    302.ToString(),
                    DoctorApiCommand.ActualizeDoctors.Name);
        }

        /// <summary>
        /// DoctorFetchService calls this with only the ids missing from the local cache, and stores
        /// the returned doctors only when the call succeeds.
        /// </summary>
        public Task<TryApiResult<DoctorResponse>> GetDoctorsInfo(List<string> doctorIds)
        {
            return _privateRestApiService
                .TryPostAsync<DoctorInfoData, DoctorResponse>(new DoctorInfoData(doctorIds),
                    302.ToString(),
                    DoctorApiCommand.GetDoctorsInfo.Name);
        }
    }
}
