/*
 * Implements the calendar service contract by taking a schedule fetch service through its
 * constructor and keeping it in a read-only field; the class declares no other members.
 */
using ValnoRo.Core.Common.Models;
using ValnoRo.Core.Unit.Calendar.Models;
using ValnoRo.Core.Unit.User.Interfaces;
using ValnoRo.Core.Unit.WorkSchedules.API.Abstractions;
using ValnoRo.Core.Unit.WorkSchedules.DTO;
using ValnoRo.Core.Unit.WorkSchedules.Models;
using ValnoRo.Core.Unit.WorkSchedules.Services.Abstractions;

namespace ValnoRo.Core.Unit.WorkSchedules.Services.Implementations
{
    public class CalendarService : ICalendarService
    {
        private readonly IWorkScheduleFetchService _workScheduleFetchService;
        public CalendarService(IWorkScheduleFetchService workScheduleFetchService)
        {
            _workScheduleFetchService = workScheduleFetchService;
        }
    }
}
