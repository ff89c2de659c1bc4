/*
 * Holds the selected date and the day cells of one calendar page; the page bounds are recomputed
 * from the current date on every read.
 */
using System;
using ValnoRo.Core.Unit.Calendar.Extensions;
using MvvmCross.ViewModels;

namespace ValnoRo.Core.Unit.Calendar.Models
{
    public class Calendar : MvxNotifyPropertyChanged
    {
        private DateTime _currentDate;

        public DateTime CurrentDate
        {
            get => _currentDate;
            set
            {
                // SetProperty notifies only CurrentDate, so bindings on PageFirstDate and
                // PageLastDate pick up new values only when they read them again.
                SetProperty(ref _currentDate, value);
            }
        }

        public DateTime PageFirstDate => _currentDate.GetPageFirstDay();
        public DateTime PageLastDate => _currentDate.GetPageLastDay();

        private MvxObservableCollection<CalendarDayPOCO> _itemsSource = new MvxObservableCollection<CalendarDayPOCO>();

        public MvxObservableCollection<CalendarDayPOCO> ItemsSource { get => _itemsSource; set => SetProperty(ref _itemsSource, value); }
    }
}
