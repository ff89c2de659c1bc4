/*
 * Shows the work schedule calendar taken from the schedule observer service and reports that
 * service's fetch errors as alerts. The constructor subscribes to the error event and OnDestroy
 * unsubscribes, so the service stops holding this view model once it is gone. Choosing a day in
 * the current month opens the working days screen for that day.
 */
using ValnoRo.Core.Helpers;
using ValnoRo.Core.Unit.Calendar.Models;
using ValnoRo.Core.Unit.WorkSchedules.Services.Abstractions;
using MvvmCross.Commands;
using ValnoRo.Core.ViewModels.Abstract;

namespace ValnoRo.Core.ViewModels.Profile
{
    public class CalendarViewModel : BaseViewModel
    {
        private readonly IWorkScheduleObserverService _workScheduleObserverService;

        public override string Title => GetText("ScheduleString");

        public CalendarViewModel(IWorkScheduleObserverService workScheduleObserverService)
        {
            _workScheduleObserverService                    = workScheduleObserverService;
            Calendar                                        = _workScheduleObserverService.Calendar;
            _workScheduleObserverService.ScheduleFetchingError += WorkScheduleObserverServiceOnScheduleFetchingError;
            
        }

        /// <summary>
        /// The error message is used as a resource key for the alert text.
        /// </summary>
        private async void WorkScheduleObserverServiceOnScheduleFetchingError(object sender, string errorMessage)
        {
            await UserInteractionService.AlertAsync(GetText(errorMessage), string.Empty, "OK");
        }

        private CalendarPOCO _calendar;

        public CalendarPOCO Calendar
        {
            get => _calendar;
            set => SetProperty(ref _calendar, value);
        }
        
        private MvxAsyncCommand<CalendarDayPOCO> _selectionChangedCommand;

        public MvxAsyncCommand<CalendarDayPOCO> SelectionChangedCommand => _selectionChangedCommand ?? (_selectionChangedCommand = new MvxAsyncCommand<CalendarDayPOCO>(async item =>
        {
            // Days from the neighbouring months shown in the grid are ignored.
            if (!item.IsInCurrentMonth)
                return;
            
            await NavigationService.Navigate<WorkingDaysViewModel, ViewModelParameter>(new ViewModelParameter(item.Day));
        }));

        public override void OnDestroy()
        {
            // Without this unsubscribe the service keeps a reference to this view model and would
            // keep showing its alerts.
            _workScheduleObserverService.ScheduleFetchingError -= WorkScheduleObserverServiceOnScheduleFetchingError;
            
            base.OnDestroy();
        }
    }
}
