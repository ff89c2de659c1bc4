/*
 * Sends work schedule requests through the private REST service, passing the same "308" string
 * with each call and a different command name. Saving posts the day schedule data as it is;
 * reading packs the user ids and the from/to range into a GetWorkSchedulesData request. Both
 * return the TryApiResult without checking it.
 */
using ValnoRo.Core.Common.Models;
using ValnoRo.Core.Unit.Network.Enums;
using ValnoRo.Core.Unit.Network.Rest.Interfaces;
using ValnoRo.Core.Unit.WorkSchedules.API.Abstractions;
using ValnoRo.Core.Unit.WorkSchedules.DTO;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ValnoRo.Core.Unit.WorkSchedules.API.Implementations
{
    public class WorkSchedulesApiService : IWorkSchedulesApiService
    {
        private readonly IPrivateRestApiService _privateRestApiService;

        public WorkSchedulesApiService(IPrivateRestApiService privateRestApiService)
        {
            _privateRestApiService = privateRestApiService;
        }

        public Task<TryApiResult<ResponseStatus>> SaveWorkSchedules(DayWorkSheduleData dayWorkScheduleData)
        {
            // The generic arguments of TryPostAsync are inferred from the data argument and the
            // ResponseStatus return type.
            return _privateRestApiService.TryPostAsync(dayWorkScheduleData, 308.ToString(), WorkScheduleApiCommand.SaveWorkSchedules.Name);
        }

        public Task<TryApiResult<GetWorkSchedulesResponse>> GetWorkSchedules(List<string> userIds, DateTime from, DateTime to)
        {
            return _privateRestApiService.TryPostAsync<GetWorkSchedulesData, GetWorkSchedulesResponse>(new GetWorkSchedulesData(userIds, from, to), 308.ToString(), WorkScheduleApiCommand.GetWorkSchedules.Name);
        }
    }
}
