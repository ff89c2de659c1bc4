/*
 * Exposes a calendar, a refresh call, and an event whose string argument carries the text of a
 * fetch error.
 */
using System;
using System.Threading.Tasks;
using ValnoRo.Core.Unit.Calendar.Models;

namespace ValnoRo.Core.Unit.WorkSchedules.Services.Abstractions
{
    public interface IWorkScheduleObserverService
    {
        event EventHandler<string> ScheduleFetchingError;

        CalendarPOCO Calendar { get; }
        Task RefreshWorkSchedules();
    }
}
