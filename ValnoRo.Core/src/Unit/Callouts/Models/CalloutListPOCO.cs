/*
 * Bindable state for a callout list shown one day at a time: the date text, the ranged item
 * collection, a loading flag, and the selected callout with its preview flag. Moving between days
 * and reloading are handed to the four actions passed in, and each of those commands clears the
 * selection after its action returns. Each command is created on first access and then reused.
 * Callout details and the filter screen are opened through the MvvmCross navigation service, which
 * is resolved at the time of the call.
 */
using System;
using System.Linq;
using ValnoRo.Core.Common.Collections;
using ValnoRo.Core.Common.Models.ViewModelParameters;
using ValnoRo.Core.Resources;
using ValnoRo.Core.Unit.Callouts.DbViews;
using ValnoRo.Core.ViewModels;
using ValnoRo.Core.ViewModels.Abstract;
using ValnoRo.Core.ViewModels.CallOut;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace ValnoRo.Core.Unit.Callouts.Models
{
    public class CalloutListPOCO : MvxNotifyPropertyChanged
    {
        /// <summary>
        /// The owner supplies these callbacks; any of them may be null, and the commands then skip
        /// it through ?.Invoke.
        /// </summary>
        private readonly Action _prevDayClicked;
        private readonly Action _nextDayClicked;
        private readonly Action _todayClicked;
        private readonly Action _reloadInvoked;
        /// <summary>
        /// Display text for the current day; the owner sets it, and nothing in this class changes
        /// it.
        /// </summary>
        private string _selectedDate;
        /// <summary>
        /// The owner fills this in; until then it is null, and ShowCalloutPreviewCommand allows for
        /// that through ?..
        /// </summary>
        private RangedCollection<CalloutPOCO, CalloutView> _itemsSource;
        private bool _isLoading;
        private MvxAsyncCommand _prevDayCommand;
        private MvxAsyncCommand _nextDayCommand;
        private MvxAsyncCommand _todayCommand;
        private MvxAsyncCommand _reloadCommand;
        private MvxAsyncCommand<CalloutPOCO> _showOpenCallOutCommand;
        private MvxAsyncCommand<string> _showCallOutViewOnMapCommand;
        private MvxAsyncCommand<string> _showCalloutPreviewCommand;
        private MvxCommand _hideCalloutPreviewCommand;
        private CalloutPOCO _selectedCallout;
        /// <summary>
        /// Bound flag for the callout preview; the SelectedCallout setter and
        /// SetSelectedCalloutToNull change it.
        /// </summary>
        private bool _calloutSelected;
        private MvxAsyncCommand _showFilterCommand;

        public CalloutListPOCO(Action prevDayClicked, Action nextDayClicked, Action todayClicked, Action reloadInvoked)
        {
            _prevDayClicked = prevDayClicked;
            _nextDayClicked = nextDayClicked;
            _todayClicked = todayClicked;
            _reloadInvoked = reloadInvoked;
        }

        public string SelectedDate
        {
            get => _selectedDate;
            set => SetProperty(ref _selectedDate, value);
        }

        public RangedCollection<CalloutPOCO, CalloutView> ItemsSource
        {
            get => _itemsSource;
            set => SetProperty(ref _itemsSource, value);
        }

        public bool IsLoading
        {
            get => _isLoading;
            set => SetProperty(ref _isLoading, value);
        }

        /// <summary>
        /// The action runs synchronously between the two IsLoading changes, so the flag is true
        /// only while the action and the clearing of the selection run.
        /// </summary>
        public IMvxAsyncCommand PrevDayCommand => _prevDayCommand ?? (_prevDayCommand = new MvxAsyncCommand(async () =>
                                                          {
                                                              IsLoading = true;
                                                              _prevDayClicked?.Invoke();
                                                              SetSelectedCalloutToNull();
                                                              IsLoading = false;
                                                          }));

        /// <summary>
        /// Unlike the previous-day and reload commands, this one does not change IsLoading.
        /// </summary>
        public IMvxAsyncCommand NextDayCommand => _nextDayCommand ?? (_nextDayCommand = new MvxAsyncCommand(async () =>
                                                          {
                                                              _nextDayClicked?.Invoke();
                                                              SetSelectedCalloutToNull();
                                                          }));

        /// <summary>
        /// Like the next-day command, this one does not change IsLoading.
        /// </summary>
        public IMvxAsyncCommand TodayCommand => _todayCommand ?? (_todayCommand = new MvxAsyncCommand(async () =>
                                                          {
                                                              _todayClicked?.Invoke();
                                                              SetSelectedCalloutToNull();
                                                          }));

        public IMvxAsyncCommand ReloadCommand => _reloadCommand ?? (_reloadCommand = new MvxAsyncCommand(async () =>
                                                          {
                                                              IsLoading = true;
                                                              _reloadInvoked?.Invoke();
                                                              SetSelectedCalloutToNull();
                                                              IsLoading = false;
                                                          }));

        /// <summary>
        /// Navigates to CallOutInfoViewModel with the given item's id wrapped in an IdParameter.
        /// </summary>
        public IMvxAsyncCommand<CalloutPOCO> ShowOpenCallOutCommand => _showOpenCallOutCommand ?? (_showOpenCallOutCommand = new MvxAsyncCommand<CalloutPOCO>(item => Mvx.Resolve<IMvxNavigationService>().Navigate<CallOutInfoViewModel, ViewModelParameter>(new ViewModelParameter(new IdParameter { Id = item.Id }))));

        /// <summary>
        /// The string argument is ignored. The id comes from SelectedCallout, and nothing happens
        /// when no callout is selected.
        /// </summary>
        public IMvxAsyncCommand<string> ShowCallOutViewOnMapCommand => _showCallOutViewOnMapCommand ?? (_showCallOutViewOnMapCommand = new MvxAsyncCommand<string>(async item =>
                                                          {
                                                              if (SelectedCallout == null)
                                                                  return;

                                                              await Mvx.Resolve<IMvxNavigationService>().Navigate<CallOutInfoViewModel, ViewModelParameter>(new ViewModelParameter(new IdParameter { Id = SelectedCallout.Id }));
                                                          }));

        /// <summary>
        /// Finds the callout by id among the current items; if no item matches or ItemsSource is
        /// null, SelectedCallout becomes null.
        /// </summary>
        public IMvxAsyncCommand<string> ShowCalloutPreviewCommand => _showCalloutPreviewCommand ?? (_showCalloutPreviewCommand = new MvxAsyncCommand<string>(async calloutId =>
        {
            SelectedCallout = ItemsSource?.FirstOrDefault(x => x.Id == calloutId);
            CalloutSelected = true;
        }));

        public IMvxCommand HideCalloutPreviewCommand => _hideCalloutPreviewCommand ?? (_hideCalloutPreviewCommand = new MvxCommand(SetSelectedCalloutToNull));

        /// <summary>
        /// The order matters: the SelectedCallout setter forces CalloutSelected to true, so the
        /// flag must be cleared after the callout.
        /// </summary>
        private void SetSelectedCalloutToNull()
        {
            SelectedCallout = null;
            CalloutSelected = false;
        }

        /// <summary>
        /// Every assignment, null included, sets CalloutSelected to true; code that clears the
        /// selection resets the flag afterwards, as SetSelectedCalloutToNull does.
        /// </summary>
        public CalloutPOCO SelectedCallout
        {
            get => _selectedCallout;
            set
            {
                SetProperty(ref _selectedCallout, value);
                CalloutSelected = true;
            }
        }

        public bool CalloutSelected
        {
            get => _calloutSelected;
            set => SetProperty(ref _calloutSelected, value);
        }

        /// <summary>
        /// Navigates to FilterViewModel without a parameter.
        /// </summary>
        public IMvxAsyncCommand ShowFilterCommand => _showFilterCommand ?? (_showFilterCommand = new MvxAsyncCommand(() => Mvx.Resolve<IMvxNavigationService>().Navigate<FilterViewModel>()));
    }
}
