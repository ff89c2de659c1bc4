/*
 * Reads work schedules for a list of user ids over a date range, and saves the schedule data for
 * one day.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ValnoRo.Core.Common.Models;
using ValnoRo.Core.Unit.Network.Enums;
using ValnoRo.Core.Unit.WorkSchedules.DTO;

namespace ValnoRo.Core.Unit.WorkSchedules.API.Abstractions
{
    public interface IWorkSchedulesApiService
    {
        Task<TryApiResult<GetWorkSchedulesResponse>> GetWorkSchedules(List<string> userIds, DateTime from, DateTime to);

        /// <summary>
        /// The save returns only a ResponseStatus.
        /// </summary>
        Task<TryApiResult<ResponseStatus>> SaveWorkSchedules(DayWorkSheduleData dayWorkScheduleData);
    }
}
