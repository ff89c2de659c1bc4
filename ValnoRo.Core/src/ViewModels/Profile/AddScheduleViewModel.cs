/*
 * Collects a start and end time for one work day and returns them as a WorkSchedule through the
 * close result. Prepare receives the day and sets the title from it. Changing either time also
 * raises a change for its HH:mm display string. The save command rejects a missing time, times off
 * the 15-minute grid, and a start that is not before the end.
 */
using System;
using ValnoRo.Core.Unit.WorkSchedules.Models;
using ValnoRo.Core.ViewModels.Abstract;
using MvvmCross.Commands;

namespace ValnoRo.Core.ViewModels.Profile
{
    public class AddScheduleViewModel : BaseViewModel
    {
        private DateTime? _day;
        
        public DateTime? Day   
        { 
            get => _day; 
            set => SetProperty(ref _day, value); 
        }

        public override void Prepare(ViewModelParameter parameter)
        {
            // A null day gives an empty title, because formatting a null value yields an empty
            // string.
            Day     = parameter.Deserialize<DateTime?>();
            // The title uses the two-digit day, the full month name and the four-digit year.
            Title   = $"{Day:dd MMMM yyyy}";
        }

        private IMvxAsyncCommand _saveScheduleCommand;

        public IMvxAsyncCommand SaveScheduleCommand => _saveScheduleCommand ?? (_saveScheduleCommand = new MvxAsyncCommand(async () =>
        {
            if (FromDateTime == null || ToDateTime == null)
            {
                await AsyncAlertFromResources("StartOrEndDateNotSelected", string.Empty);
                return;
            }
            
            // Minutes must be 0, 15, 30 or 45: 09:45 passes, and 09:50 fails with a remainder of
            // 5.
            if (FromDateTime?.Minute % 15 != 0 || ToDateTime?.Minute % 15 != 0)
            {
                await AsyncAlertFromResources("TimeMustBeDevide15", string.Empty);
                return;
            }

            // The whole DateTime values are compared, so the date parts take part in the
            // comparison along with the times.
            if (FromDateTime >= ToDateTime)
            {
                await AsyncAlertFromResources("SelectedDateStartEqualsOrLessThenEndError", string.Empty);
                return;
            }

            // Only the time fields go into the result; Day is not part of it.
            await NavigationService.Close(this, new ViewModelResult(new WorkSchedule
            {
                From    = FromDateTime.Value,
                To      = ToDateTime.Value
            }));
        }));

        private DateTime? _fromDateTime;

        public DateTime? FromDateTime    
        {
            get => _fromDateTime;
            set
            {
                SetProperty(ref _fromDateTime, value);
                // The display string is computed from FromDateTime, so a separate change
                // notification is needed for bindings to refresh it.
                RaisePropertyChanged(() => SelectedDateFromString);
            } 
        }

        private DateTime? _toDateTime;

        public DateTime? ToDateTime    
        {
            get => _toDateTime;
            set
            {
                SetProperty(ref _toDateTime, value); 
                RaisePropertyChanged(() => SelectedDateToString);
            }
        }

        public string SelectedDateFromString   => $"{FromDateTime:HH:mm}";
        
        public string SelectedDateToString     => $"{ToDateTime:HH:mm}";
    }
}
