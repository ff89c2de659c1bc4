/*
 * Edits the work schedule of one day within a month. Prepare fixes the date and the month title.
 * InitData loads that day's slots and address from the observer service's cached calendar. Slots
 * are added through AddScheduleViewModel and removed through RemoveScheduleMessage, and the
 * address is picked through SelectAddressViewModel; each of these sets _hasChanges, which makes
 * day stepping ask before discarding edits. Saving checks the address, then that every slot starts
 * before it ends, then that no slots overlap, before sending the day's full slot list. It then
 * refreshes the cache and closes the screen. Day stepping never leaves the selected month.
 */
using ValnoRo.Core.Common.Models.Messages;
using ValnoRo.Core.Common.Extensions;
using ValnoRo.Core.ViewModels.Abstract;
using ValnoRo.Core.Unit.WorkSchedules.API.Abstractions;
using ValnoRo.Core.Unit.WorkSchedules.DTO;
using ValnoRo.Core.Unit.WorkSchedules.Services.Abstractions;
using ValnoRo.Core.Unit.User.Interfaces;
using ValnoRo.Core.Unit.User.Models;
using ValnoRo.Core.Unit.WorkSchedules.Models;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using ValnoRo.Core.Unit.Network.Enums;

namespace ValnoRo.Core.ViewModels.Profile
{
    public class WorkingDaysViewModel : BaseViewModel
    {
        private readonly IWorkScheduleObserverService _workScheduleObserverService;
        private readonly IProfileService _profileService;
        private readonly IWorkSchedulesApiService _workSchedulesApiService;

        /// <summary>
        /// Null until the cached day supplies one or the user picks one; saving is refused while it
        /// is null.
        /// </summary>
        private UserAddress _address;
        private DateTime _selectedDate;
        private MvxObservableCollection<WorkSchedulePOCO> _itemsSource = new MvxObservableCollection<WorkSchedulePOCO>();
        /// <summary>
        /// Set by any add, remove or address pick and cleared only by InitData, which runs on load
        /// and on each day step.
        /// </summary>
        private bool _hasChanges;

        private MvxAsyncCommand _saveChangesCommand;
        private MvxAsyncCommand _selectAddressCommand;
        private MvxAsyncCommand _prevDayCommand;
        private MvxAsyncCommand _nextDayCommand;
        private MvxAsyncCommand _addScheduleCommand;

        public WorkingDaysViewModel(IWorkScheduleObserverService workScheduleObserverService, 
            IProfileService profileService,
            IWorkSchedulesApiService workSchedulesApiService)
        {
            _workScheduleObserverService = workScheduleObserverService;
            _profileService = profileService;
            _workSchedulesApiService = workSchedulesApiService;

            // The subscription token is kept in Subscriptions. Any RemoveScheduleMessage received
            // removes its slot from the current day's list.
            Subscriptions.Add(Messenger.Subscribe<RemoveScheduleMessage>(msg =>
            {
                OnRemoveScheduleMessage(msg.WorkSchedule);
            }));
        }

        private void OnRemoveScheduleMessage(WorkSchedulePOCO workSchedule)
        {
            // Removes the instance carried by the message; if it is not in the list nothing is
            // removed, yet the day is still marked changed.
            ItemsSource.Remove(workSchedule);

            _hasChanges = true;
        }

        public override void Prepare(ViewModelParameter parameter)
        {
            // Only a null parameter falls back to today; otherwise the parameter's date is used as
            // given.
            SelectedDate = parameter?.Deserialize<DateTime>() ?? DateTime.Today;

            // Month name and year in the current culture; it is not updated on day steps, which
            // stay inside the month anyway.
            Title = $"{this.SelectedDate:MMMM yyyy}";
        }

        public override async Task Initialize()
        {
            InitData();
        }

        /// <summary>
        /// Rebuilds the whole view from the cache, dropping any unsaved edits. It finds the cache
        /// entry matching SelectedDate through DayPrecisionEquals.
        /// </summary>
        private void InitData()
        {
            _hasChanges = false;

            var currentDaySchedule = _workScheduleObserverService
                .Calendar.CalendarSource.FirstOrDefault(x => x.Day.DayPrecisionEquals(SelectedDate));
            
            var dayWorkSchedules = currentDaySchedule?.WorkSchedule?.DayWorkSchedules;

            // A day missing from the cache has no address and no slots yet.
            if (dayWorkSchedules == null)
            {
                Address = null;
                ItemsSource = new MvxObservableCollection<WorkSchedulePOCO>();
                return;
            }

            // The address is looked up by the cached AddressId among the profile's addresses; no
            // match leaves it null, so saving then asks for one.
            Address = _profileService.Profile?.Addresses?.FirstOrDefault(x => x.Id == currentDaySchedule?.WorkSchedule.AddressId);

            // A new collection replaces the old one, so bindings see a single ItemsSource change
            // rather than one event per item.
            ItemsSource = new MvxObservableCollection<WorkSchedulePOCO>(dayWorkSchedules.Select(x => new WorkSchedulePOCO(x)).ToList());
        }

        public UserAddress Address
        {
            get => _address;
            set => SetProperty(ref _address, value);
        }

        public DateTime SelectedDate
        {
            get => _selectedDate;
            set => SetProperty(ref _selectedDate, value);
        }

        public MvxObservableCollection<WorkSchedulePOCO> ItemsSource
        {
            get => _itemsSource;
            set => SetProperty(ref _itemsSource, value);
        }

        /// <summary>
        /// The checks run in order (address, slot order, overlap), and the first failure shows its
        /// alert and stops. Nothing is sent until all three pass.
        /// </summary>
        public IMvxAsyncCommand SaveChangesCommand => _saveChangesCommand ?? (_saveChangesCommand = new MvxAsyncCommand(async () =>
            {
                if (Address == null)
                {
                    await AsyncAlertFromResources("ChooseAddressErrorText");

                    return;
                }

                if (IsDateEqualsOrLess())
                {
                    await AsyncAlertFromResources("SelectedDateStartEqualsOrLessThenEndError");

                    return;
                }

                if (IsDateIntersect())
                {
                    await AsyncAlertFromResources("DateIntersectError");

                    return;
                }

                await ServerCommandWrapperService.ServerCommandWrapperWithBusy(async () =>
                {
                    // Sends every slot currently listed for the day together with the user, the
                    // address and the date.
                    var dayWorkScheduleData = new DayWorkSheduleData
                    {
                        UserId = _profileService.Profile.Id,
                        AddressId = Address.Id,
                        Date = SelectedDate,
                        WorkSchedules = ItemsSource.Select(x => x.Schedule).ToList()
                    };

                    var result = await _workSchedulesApiService.SaveWorkSchedules(dayWorkScheduleData);

                    if (!result.OperationSucceeded)
                    {
                        // ErrorKey is used as the resource key for the alert; the screen stays
                        // open with the edits intact.
                        await AsyncAlertFromResources(result.ErrorKey);

                        return;
                    }

                    // The refresh comes before closing so the calendar and any later InitData read
                    // the saved slots.
                    await _workScheduleObserverService.RefreshWorkSchedules();

                    await NavigationService.Close(this);
                });
            }));

        /// <summary>
        /// True when any slot ends at or before its start, e.g. 10:00–10:00 counts; an empty list
        /// gives false.
        /// </summary>
        private bool IsDateEqualsOrLess()
        {
            foreach (var workSchedulePoco in ItemsSource)
            {
                if (workSchedulePoco.Schedule.From >= workSchedulePoco.Schedule.To)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Compares each slot with every other slot, using inclusive bounds. Example: 9–12 and
        /// 11–14 intersect because 11 lies within 9..12. Touching slots 9–12 and 12–14 also count,
        /// since 12 is within both ranges. A slot wholly inside another is caught from the outer
        /// slot's side. One slot alone returns false because the filtered list is empty.
        /// </summary>
        private bool IsDateIntersect()
        {
            foreach (var scheduleUnit in ItemsSource)
            {
                var filteredSource = ItemsSource.Where(x => x != scheduleUnit).ToList();

                if (!filteredSource.Any())
                    return false;

                if (filteredSource.Any(x => x.Schedule.From >= scheduleUnit.Schedule.From
                                        && x.Schedule.From <= scheduleUnit.Schedule.To))
                    return true;

                if (filteredSource.Any(x => x.Schedule.To >= scheduleUnit.Schedule.From
                                     && x.Schedule.To <= scheduleUnit.Schedule.To))
                    return true;
            }

            return false;
        }


        public IMvxAsyncCommand SelectAddressCommand => _selectAddressCommand ?? (_selectAddressCommand =
                                                            new MvxAsyncCommand(async () =>
                                                            {
                                                                var result = await NavigationService
                                                                    .Navigate<SelectAddressViewModel, ViewModelResult>();

                                                                // Backing out of the picker gives no result, and the
                                                                // current address stays.
                                                                var address = result?.Deserialize<UserAddress>();

                                                                if (address == null)
                                                                    return;

                                                                Address = address;

                                                                _hasChanges = true;
                                                            }));

        public IMvxAsyncCommand PrevDayCommand => _prevDayCommand ?? (_prevDayCommand =
                                                      new MvxAsyncCommand(async () =>
                                                      {
                                                          // With unsaved edits the user must confirm;
                                                          // declining keeps the current day and its edits.
                                                          if (_hasChanges && !await UserInteractionService
                                                                  .ConfirmAsync(GetText("ChangesNotSavedString")))
                                                              return;

                                                          // Example: on the first of a month the previous day
                                                          // belongs to another month, so an alert is shown and
                                                          // the date stays.
                                                          if (SelectedDate.Month != SelectedDate.AddDays(-1).Month)
                                                          {
                                                              await AsyncAlertFromResources("ClickBackToSeeWorkSchedulesForAnotherMonthString");

                                                              return;
                                                          }

                                                          SelectedDate = SelectedDate.AddDays(-1);

                                                          // Reloads the new day from the cache, discarding
                                                          // unsaved edits, which the user has already
                                                          // confirmed.
                                                          InitData();
                                                      }));

        public IMvxAsyncCommand NextDayCommand => _nextDayCommand ?? (_nextDayCommand =
                                                      new MvxAsyncCommand(async () =>
                                                      {
                                                          if (_hasChanges && !await UserInteractionService
                                                                  .ConfirmAsync(GetText("ChangesNotSavedString")))
                                                              return;

                                                          if (SelectedDate.Month != SelectedDate.AddDays(1).Month)
                                                          {
                                                              await AsyncAlertFromResources("ClickBackToSeeWorkSchedulesForAnotherMonthString");

                                                              return;
                                                          }

                                                          SelectedDate = SelectedDate.AddDays(1);

                                                          InitData();
                                                      }));

        public IMvxAsyncCommand AddScheduleCommand => _addScheduleCommand ?? (_addScheduleCommand =
                                                          new MvxAsyncCommand(async () =>
                                                          {
                                                              // The add screen gets SelectedDate and returns a
                                                              // WorkSchedule in the result; cancelling yields null
                                                              // and nothing is added.
                                                              var result = await NavigationService
                                                                  .Navigate<AddScheduleViewModel, ViewModelParameter,
                                                                      ViewModelResult>(new ViewModelParameter(SelectedDate));

                                                              var schedule = result?.Deserialize<WorkSchedule>();

                                                              if (schedule == null)
                                                                  return;

                                                              // If the list is null, a new one holding just this
                                                              // slot replaces it; otherwise the slot is appended.
                                                              if (ItemsSource == null)
                                                              {
                                                                  ItemsSource = new MvxObservableCollection<WorkSchedulePOCO>(new[] { new WorkSchedulePOCO(schedule) });
                                                              }
                                                              else
                                                              {
                                                                  ItemsSource.Add(new WorkSchedulePOCO(schedule));
                                                              }

                                                              // The added slot is only checked for order and
                                                              // overlap when saving.
                                                              _hasChanges = true;
                                                          }));
    }
}
