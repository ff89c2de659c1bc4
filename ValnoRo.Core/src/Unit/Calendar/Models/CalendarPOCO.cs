/*
 * Builds the day cells for a month page and exposes previous and next commands that call back into
 * the owner. InitItemsSource sets the calendar's current date, walks every date from the page's
 * first to last day, attaches the matching schedule and flags to each, and publishes the result as
 * a new collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValnoRo.Core.Common.Extensions;
using ValnoRo.Core.Unit.WorkSchedules.Models;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace ValnoRo.Core.Unit.Calendar.Models
{
    public class CalendarPOCO: MvxNotifyPropertyChanged
    {
        private readonly Action _prevDateAction;
        private readonly Action _nextDateAction;

        public Calendar Calendar
        {
            get => _calendar;
            set => SetProperty(ref _calendar, value);
        }
        
        private Calendar _calendar;

        public CalendarPOCO(Action prevDateAction, Action nextDateAction)
        {
            CalendarSource = new List<CalendarDayPOCO>();
            Calendar = new Calendar();
            
            _prevDateAction = prevDateAction;
            _nextDateAction = nextDateAction;
        }
        
        private MvxCommand _nextDateCommand;
        private MvxCommand _prevDateCommand;
        
        /// <summary>
        /// Commands are created on first access and cached; a null callback makes the command do
        /// nothing.
        /// </summary>
        public IMvxCommand NextDateCommand => _nextDateCommand ?? (_nextDateCommand = new MvxCommand(() => _nextDateAction?.Invoke()));
        public IMvxCommand PrevDateCommand => _prevDateCommand ?? (_prevDateCommand = new MvxCommand(() => _prevDateAction?.Invoke()));

        public List<CalendarDayPOCO> CalendarSource { get; set; }

        public void InitItemsSource(DateTime currentDate, List<DayWorkSchedule> schedules)
        {
            Calendar.CurrentDate =  currentDate;
            
            var min = Calendar.PageFirstDate;
            var max = Calendar.PageLastDate;
            
            CalendarSource.Clear();

            // Page dates come from the 1st of the month plus whole days, so they fall at midnight
            // and the less-than-one-day test against DateTime.Today matches only today's date. A
            // null schedules list leaves every cell without a schedule.
            for (var date = min; date <= max; date = date.AddDays(1))
            {
                CalendarSource.Add(new CalendarDayPOCO(schedules?.FirstOrDefault(x=>x.Day.DayPrecisionEquals(date)))
                {
                    Day = date,
                    IsInCurrentMonth = date.Month == currentDate.Month,
                    IsToday = Math.Abs((date - DateTime.Today).TotalDays) < 1
                });
            }
            
            // CalendarSource is reused and cleared on each call, while ItemsSource gets a fresh
            // collection copied from it, so bindings receive one property change for the whole
            // page.
            Calendar.ItemsSource = new MvxObservableCollection<CalendarDayPOCO>(CalendarSource);
        }
    }
}
