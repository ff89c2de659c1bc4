/*
 * Lets screens and services subscribe to app-wide changes; each event's argument is the changed
 * value, while the plain EventHandler events only signal that something happened.
 */
using System;
using ValnoRo.Core.Common.Enums;
using ValnoRo.Core.Unit.Callouts.DbViews;
using ValnoRo.Core.Unit.Callouts.Models;
using ValnoRo.Core.Unit.Network.Enums;
using ValnoRo.Core.Unit.Orders.DbViews;

namespace ValnoRo.Core.Common.Interfaces
{
    /// <summary>
    /// Contract for subscribing to app-wide notifications.
    /// </summary>
    public interface INotificationHubService
    {
        event EventHandler<SocketStatus> OnSocketChanged;
        event EventHandler<LogoutType> OnAutoLogout;
        event EventHandler OnProfileUpdated;
        event EventHandler<SyncStatus> OnSyncChanged;
        event EventHandler<bool> OnShowFinishedCalloutsChanged;
        event EventHandler<CalloutSum> OnCalloutSumUpdated;
        event EventHandler<OrderView> OnOrderUpdated;
        event EventHandler<CalloutView> OnCalloutChanged;
        /// <summary>
        /// Passes a string instead of a CalloutView, unlike OnCalloutChanged.
        /// </summary>
        event EventHandler<string> OnCalloutDeleted;
        event EventHandler OnCalloutSynced;
    }
}
