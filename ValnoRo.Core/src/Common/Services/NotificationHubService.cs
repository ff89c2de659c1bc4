/*
 * Central event hub. Each method raises its matching event with the hub as sender, and does
 * nothing when no handler is attached. Handlers run synchronously on the caller's thread in
 * subscription order. An exception from one handler propagates to the caller and skips the
 * handlers after it.
 */
using System;
using System.Collections.Generic;
using ValnoRo.Core.Common.Enums;
using ValnoRo.Core.Common.Interfaces;
using ValnoRo.Core.Unit.Callouts.DbViews;
using ValnoRo.Core.Unit.Callouts.Models;
using ValnoRo.Core.Unit.Network.Enums;
using ValnoRo.Core.Unit.Orders.DbViews;

namespace ValnoRo.Core.Common.Services
{
    class NotificationHubService : INotificationHubService, IInternalNotificationHubService
    {
        #region INotificationHubService

        public event EventHandler<SocketStatus> OnSocketChanged;
        public event EventHandler<LogoutType> OnAutoLogout;
        public event EventHandler OnProfileUpdated;
        public event EventHandler<SyncStatus> OnSyncChanged;
        public event EventHandler<bool> OnShowFinishedCalloutsChanged;
        public event EventHandler<CalloutSum> OnCalloutSumUpdated;
        public event EventHandler<OrderView> OnOrderUpdated;
        public event EventHandler<CalloutView> OnCalloutChanged;
        public event EventHandler<IEnumerable<OrderView>> OnOrdersChanged;
        public event EventHandler<string> OnCalloutDeleted;
        public event EventHandler OnCalloutSynced;

        /// <summary>
        /// Passes only the id, since the deleted callout is no longer available to send.
        /// </summary>
        public void CalloutDeleted(string id) => OnCalloutDeleted?.Invoke(this, id);

        public void OrdersChanged(IEnumerable<OrderView> orders) => OnOrdersChanged?.Invoke(this, orders);

        public void CalloutChanged(CalloutView callout) => OnCalloutChanged?.Invoke(this, callout);

        public void SocketChanged(SocketStatus status) => OnSocketChanged?.Invoke(this, status);

        /// <summary>
        /// SynchronizeService raises this through its SyncStatus setter on every assignment,
        /// including assignments that repeat the current status.
        /// </summary>
        public void SyncChanged(SyncStatus status) => OnSyncChanged?.Invoke(this, status);

        #endregion

        #region IInternalNotificationHubService

        /// <summary>
        /// FilterService calls this only when the flag actually changes.
        /// </summary>
        public void ShowFinishedCalloutsChanged(bool value) => OnShowFinishedCalloutsChanged?.Invoke(this, value);

        public void AutoLogout(LogoutType logoutType) => OnAutoLogout?.Invoke(this, logoutType);

        /// <summary>
        /// ProfileUpdated and CalloutSynced carry no data, so they send EventArgs.Empty.
        /// </summary>
        public void ProfileUpdated() => OnProfileUpdated?.Invoke(this, EventArgs.Empty);

        public void CalloutSumUpdated(CalloutSum calloutSum) => OnCalloutSumUpdated?.Invoke(this, calloutSum);

        public void OrderUpdated(OrderView order) => OnOrderUpdated?.Invoke(this, order);

        public void CalloutSynced() => OnCalloutSynced?.Invoke(this, EventArgs.Empty);

        #endregion
    }
}
