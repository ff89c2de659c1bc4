/*
 * Fetches the work schedules of one user, either for the month of a chosen date or for a date
 * range.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ValnoRo.Core.Common.Models;
using ValnoRo.Core.Unit.Network.Enums;
using ValnoRo.Core.Unit.WorkSchedules.DTO;
using ValnoRo.Core.Unit.WorkSchedules.Models;

namespace ValnoRo.Core.Unit.WorkSchedules.Services.Abstractions
{
    public interface IWorkScheduleFetchService
    {
        Task<TryApiResult<GetWorkSchedulesResponse>> TryGetWorkSchedulesForMonth(string userId, DateTime selectedDate);
        /// <summary>
        /// The period result wraps a dictionary that maps string keys to lists of day schedules.
        /// </summary>
        Task<TryResult<Dictionary<string, List<DayWorkSchedule>>>> TryGetWorkSchedulesForPeriod(string userId, DateTime from, DateTime to);
    }
}
