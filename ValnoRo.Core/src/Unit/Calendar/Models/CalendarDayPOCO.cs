/*
 * One day cell of a calendar page with bindable flags for having events, being today and belonging
 * to the shown month, plus the work schedule behind it.
 */
using System;
using ValnoRo.Core.Unit.WorkSchedules.Models;
using MvvmCross.ViewModels;

namespace ValnoRo.Core.Unit.Calendar.Models
{
    public class CalendarDayPOCO : MvxNotifyPropertyChanged
    {
        private DayWorkSchedule _workSchedule;
        private DateTime _day;
        private bool _hasEvent;
        private bool _isToday;
        private bool _isInCurrentMonth;
        
        public CalendarDayPOCO()
        {
            
        }
        
        /// <summary>
        /// A null schedule is accepted and leaves HasEvent false; otherwise HasEvent is true only
        /// when the schedule's DayWorkSchedules list exists and has at least one entry. Day and the
        /// other flags are set afterwards by the caller, as CalendarPOCO does with an object
        /// initializer.
        /// </summary>
        public CalendarDayPOCO(DayWorkSchedule workSchedule)
        {
            WorkSchedule = workSchedule;
            if (workSchedule != null)
            {
                HasEvent = workSchedule.DayWorkSchedules != null && workSchedule.DayWorkSchedules.Count > 0;
            }
        }
        
        public DayWorkSchedule WorkSchedule
        {
            get => _workSchedule;
            set => SetProperty(ref _workSchedule, value);
        }
        
        public DateTime Day
        {
            get => _day;
            set => SetProperty(ref _day, value);
        }

        public bool HasEvent
        {
            get => _hasEvent;
            set => SetProperty(ref _hasEvent, value);
        }

        public bool IsToday
        {
            get => _isToday;
            set => SetProperty(ref _isToday, value);
        }

        public bool IsInCurrentMonth
        {
            get => _isInCurrentMonth;
            set => SetProperty(ref _isInCurrentMonth, value);
        }
    }
}
