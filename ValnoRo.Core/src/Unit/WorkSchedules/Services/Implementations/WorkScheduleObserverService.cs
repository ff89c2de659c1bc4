/*
 * Keeps a month calendar filled with the signed-in user's work schedules. It starts at today's
 * month and loads at construction. The calendar's previous and next actions move SelectedDate by
 * one month and reload. Each load runs on the thread pool, fetches that month for the profile id,
 * stores the user's day list in a field and hands it to the calendar. A failed fetch also raises
 * ScheduleFetchingError with the API error key.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ValnoRo.Core.Unit.Calendar.Models;
using ValnoRo.Core.Unit.WorkSchedules.Models;
using ValnoRo.Core.Unit.WorkSchedules.Services.Abstractions;
using MvvmCross.ViewModels;
using System.Linq;
using ValnoRo.Core.Unit.User.Interfaces;

namespace ValnoRo.Core.Unit.WorkSchedules.Services.Implementations
{
    public class WorkScheduleObserverService : IWorkScheduleObserverService
    {
        private readonly IWorkScheduleFetchService _workScheduleFetchService;
        private readonly IProfileService _profileService;
        /// <summary>
        /// After a failed fetch this keeps the previous month's list. It is null when the reply has
        /// no entry for the profile id, because FirstOrDefault then returns a default pair.
        /// </summary>
        private List<DayWorkSchedule> _userMonthSchedule;

        public event EventHandler<string> ScheduleFetchingError;
        public CalendarPOCO Calendar { get; }
        private DateTime SelectedDate { get; set; }

        public WorkScheduleObserverService(IWorkScheduleFetchService workScheduleFetchService, IProfileService profileService)
        {
            _workScheduleFetchService = workScheduleFetchService;
            _profileService = profileService;
            SelectedDate = DateTime.Today;
            Calendar = new CalendarPOCO(PrevDateAction, NextDateAction);
            // Not awaited, so construction returns before the first month has loaded.
            InitItemsSource();
        }

        public Task RefreshWorkSchedules()
        {
            return InitItemsSource();
        }

        private async Task GetMonthSchedulesForUser()
        {
            var res = await _workScheduleFetchService.TryGetWorkSchedulesForMonth(_profileService.Profile.Id, SelectedDate);
            if (!res.OperationSucceeded)
            {
                ScheduleFetchingError?.Invoke(this, res.ErrorKey);
                return;
            }

            _userMonthSchedule = res.Result.WorkSchedules.FirstOrDefault(x => x.Key == _profileService.Profile.Id).Value;
        }

        private async void PrevDateAction()
        {
            // The month changes before the load starts, so an earlier load still running sees the
            // new date and skips its calendar update.
            SelectedDate = SelectedDate.AddMonths(-1);
            await InitItemsSource();
        }

        private async void NextDateAction()
        {
            SelectedDate = SelectedDate.AddMonths(1);
            await InitItemsSource();
        }

        private Task InitItemsSource()
        {
            return Task.Run(async () =>
            {
                var date = SelectedDate;
                await GetMonthSchedulesForUser();
                // Runs on a thread-pool thread after the fetch, successful or not; a fetch for a
                // month the user has already left is not shown.
                if (date == SelectedDate)
                    Calendar.InitItemsSource(SelectedDate, _userMonthSchedule);
            });
        }
    }
}
