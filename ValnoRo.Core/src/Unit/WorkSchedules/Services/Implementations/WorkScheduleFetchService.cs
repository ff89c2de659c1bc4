/*
 * Turns a user plus a date or a date range into a call on the schedules API, and both methods ask
 * for exactly one user. The month method returns the API result unchanged, error key included,
 * while the period method reduces it to a plain result holding just the per-user dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ValnoRo.Core.Common.Models;
using ValnoRo.Core.Unit.WorkSchedules.API.Abstractions;
using ValnoRo.Core.Unit.WorkSchedules.DTO;
using ValnoRo.Core.Unit.WorkSchedules.Models;
using ValnoRo.Core.Unit.WorkSchedules.Services.Abstractions;

namespace ValnoRo.Core.Unit.WorkSchedules.Services.Implementations
{
    public class WorkScheduleFetchService : IWorkScheduleFetchService
    {
        private readonly IWorkSchedulesApiService _workSchedulesApiService;

        public WorkScheduleFetchService(IWorkSchedulesApiService workSchedulesApiService)
        {
            _workSchedulesApiService = workSchedulesApiService;
        }
        public async Task<TryApiResult<GetWorkSchedulesResponse>> TryGetWorkSchedulesForMonth(string userId, DateTime selectedDate)
        {
            // Drops the day and time of selectedDate, so 17 March at 14:30 asks for the range 1
            // March 00:00 to 1 April 00:00.
            var start = new DateTime(selectedDate.Year, selectedDate.Month, 1);
            var end = start.AddMonths(1);

            return await _workSchedulesApiService.GetWorkSchedules(new List<string>() { userId }, start, end);
        }

        public async Task<TryResult<Dictionary<string, List<DayWorkSchedule>>>>
            TryGetWorkSchedulesForPeriod(string userId, DateTime from, DateTime to)
        {
            var res = await _workSchedulesApiService.GetWorkSchedules(new List<string> { userId }, from, to);
            if (!res.OperationSucceeded)
                return TryResult.Unsucceed<Dictionary<string, List<DayWorkSchedule>>>();

            return TryResult.Create(true, res.Result.WorkSchedules);
        }
    }
}
