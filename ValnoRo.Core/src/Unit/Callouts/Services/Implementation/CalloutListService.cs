/*
 * Keeps the visible list of callouts for one selected day in step with the local cache and with
 * hub events. The constructor subscribes to four hub events, sets the day to today, builds
 * CalloutListPOCO with the four navigation and reload callbacks, and starts a first background
 * load. Day navigation changes SelectedDate, refreshes the label and reloads through InitCallouts.
 * Change and delete events edit the existing collection by callout id instead of reloading, while
 * sync and filter events trigger a full reload.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ValnoRo.Core.Common.Collections;
using ValnoRo.Core.Common.Extensions;
using ValnoRo.Core.Common.Interfaces;
using ValnoRo.Core.Unit.Callouts.DbViews;
using ValnoRo.Core.Unit.Callouts.Models;
using ValnoRo.Core.Unit.Callouts.Comparers;
using ValnoRo.Core.Unit.Callouts.Enums;
using ValnoRo.Core.Unit.Callouts.Services.Abstractions;
using ValnoRo.Core.Unit.Orders.Services.Abstractions;

namespace ValnoRo.Core.Unit.Callouts.Services.Implementation
{
    public class CalloutListService : ICalloutListService
    {
        /// <summary>
        /// Bound model whose ItemsSource stays null until the first InitCallouts run finishes.
        /// </summary>
        public CalloutListPOCO CalloutList { get; private set; }

        private readonly ICalloutCacheService _calloutCacheService;
        private readonly INotificationHubService _notificationHubService;
        private readonly ICalloutSyncService _calloutSyncService;
        private readonly IOrderSyncService _orderSyncService;
        private readonly IServerCommandWrapperService _serverCommandWrapperService;
        private readonly ISynchronizeService _synchronizeService;

        /// <summary>
        /// Starts false and changes only through the hub event. It is passed to the cache query and
        /// also checked when a single callout changes, so both paths apply the same filter.
        /// </summary>
        private bool _showFinishedCallout;

        /// <summary>
        /// The only record of the shown day. InitCallouts reads it before and after its await to
        /// spot a day switch made during the load.
        /// </summary>
        private DateTime SelectedDate { get; set; }

        public CalloutListService(ICalloutCacheService calloutCacheService,
            INotificationHubService notificationHubService,
            ICalloutSyncService calloutSyncService,
            IServerCommandWrapperService serverCommandWrapperService,
            IOrderSyncService orderSyncService,
            ISynchronizeService synchronizeService)
        {
            _synchronizeService = synchronizeService;
            _calloutCacheService = calloutCacheService;
            _notificationHubService = notificationHubService;
            _calloutSyncService = calloutSyncService;
            _orderSyncService = orderSyncService;
            _serverCommandWrapperService = serverCommandWrapperService;

            // No handler is detached anywhere in this class, so these subscriptions last as long
            // as the hub keeps this instance.
            _notificationHubService.OnShowFinishedCalloutsChanged += ShowFinishedCalloutChanged;
            _notificationHubService.OnCalloutChanged += CalloutChanged;
            _notificationHubService.OnCalloutDeleted += CalloutDeleted;
            _notificationHubService.OnCalloutSynced += CalloutSynced;


            SelectedDate = DateTime.Today;
            // The callbacks are passed positionally, so their order must match the CalloutListPOCO
            // constructor: previous day, next day, today, reload.
            CalloutList = new CalloutListPOCO(PrevDayClicked, NextDayClicked, TodayClicked, ReloadInvoked);
            // The label is set before the load starts, so the date shows while the callouts are
            // still being read.
            SetSelectedDate();
            // Runs on the thread pool, so the constructor returns without waiting for the cache
            // read.
            Task.Run(() => InitCallouts());
        }

        private void CalloutSynced(object sender, EventArgs e)
        {
            // A sync can add or drop any callout, so the whole selected day is reloaded instead of
            // being patched.
            InitCallouts();
        }

        private void CalloutDeleted(object sender, string calloutId)
        {
            // Remove takes a list of ids, so the single id is wrapped in a one-item list.
            CalloutList.ItemsSource.Remove(new List<string>{calloutId});
        }

        private void CalloutChanged(object sender, CalloutView callout)
        {
            // A callout moved to another day leaves this list. For example, with Tuesday selected
            // and a callout rescheduled to Wednesday, its row is removed.
            if (!callout.ScheduleDate.DayPrecisionEquals(SelectedDate))
            {
                CalloutList.ItemsSource.Remove(new List<string> { callout.Id });
                return;
            }

            // Finished callouts are removed unless the show-finished flag is on, which mirrors the
            // filter passed to the cache query.
            if (callout.CalloutStatus == CalloutStatusEnum.Finished && !_showFinishedCallout)
            {
                CalloutList.ItemsSource.Remove(new List<string>{callout.Id});
                return;
            }

            // Every other change goes through HandleRange as a one-item range, the same call a
            // full reload uses.
            CalloutList.ItemsSource.HandleRange(new List<CalloutView>{callout});
        }

        private void ShowFinishedCalloutChanged(object sender, bool showFinished)
        {
            // The flag is stored before the reload so the cache query uses the new value.
            _showFinishedCallout = showFinished;
            InitCallouts();
        }

        private void TodayClicked()
        {
            // This callback does not reset SelectedDate. It only asks for a device sync.
            _synchronizeService.SynchronizeDevice();
        }

        private async void ReloadInvoked()
        {
            // Runs in order: callouts are synced, then orders, then the list is reloaded. The
            // reload waits for both syncs, and all three steps run inside the wrapper.
            await _serverCommandWrapperService.InternetServerCommandWrapperWithBusy(async () =>
            {
                await _calloutSyncService.SyncCallouts();
                await _orderSyncService.SyncOrders();
                await Task.Run(() => InitCallouts());
            });
        }

        /// <summary>
        /// Called from Task.Run and from hub handlers. Any exception, including one from the cache
        /// read, is passed to the resolved exception handler.
        /// </summary>
        private async void InitCallouts()
        {
            try
            {
                var date = SelectedDate;
                var callouts = await _calloutCacheService.GetCallouts(date, _showFinishedCallout);
                // A load for a day the user has already left is dropped.
                if (date != SelectedDate)
                    return;
                // An empty day clears the list; the first load creates the collection even when
                // empty, so that hub events find a list to change.
                if (callouts.Count == 0 && CalloutList.ItemsSource != null)
                {
                    CalloutList.ItemsSource?.Clear();
                    return;
                }
                // The collection is created on the first load, with CalloutComparer fixing the
                // order.
                if (CalloutList.ItemsSource == null)
                {
                    CalloutList.ItemsSource =
                        new RangedCollection<CalloutPOCO, CalloutView>(callouts, CalloutComparer.Instance);
                    return;
                }
                // Later loads clear and refill the same collection instance rather than replacing
                // it, so the existing ItemsSource reference stays in use.
                CalloutList.ItemsSource.Clear();
                CalloutList.ItemsSource.HandleRange(callouts);
            }
            catch (Exception e)
            {
                MvvmCross.Mvx.Resolve<IExceptionHandlerService>().HandleException(e);
            }
        }

        private void PrevDayClicked()
        {
            // Steps back one calendar day, then refreshes the label and reloads. A load still
            // running for the old day is dropped by the date check in InitCallouts.
            SelectedDate = SelectedDate.AddDays(-1);
            SetSelectedDate();
            Task.Run(() => InitCallouts());
        }

        private void NextDayClicked()
        {
            // Steps forward one calendar day, with the same refresh, reload and stale-load
            // handling as the previous-day callback.
            SelectedDate = SelectedDate.AddDays(1);
            SetSelectedDate();
            Task.Run(() => InitCallouts());
        }

        private void SetSelectedDate()
        {
            // Produces the weekday name, then a two-digit day, a two-digit month and a four-digit
            // year separated by dots. The current culture picks the weekday's language.
            CalloutList.SelectedDate = $"{SelectedDate:dddd, dd.MM.yyyy}";
        }
    }
}
