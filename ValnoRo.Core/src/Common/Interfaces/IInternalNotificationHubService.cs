/*
 * Declares one call for each kind of app-wide change, mostly passing the new state or the changed
 * record to whatever raises the matching notification.
 */
using System.Collections.Generic;
using ValnoRo.Core.Common.Enums;
using ValnoRo.Core.Unit.Callouts.DbViews;
using ValnoRo.Core.Unit.Callouts.Models;
using ValnoRo.Core.Unit.Network.Enums;
using ValnoRo.Core.Unit.Orders.DbViews;

namespace ValnoRo.Core.Common.Interfaces
{
    /// <summary>
    /// Contract for the services that raise the app-wide notifications.
    /// </summary>
    public interface IInternalNotificationHubService
    {
        void SocketChanged(SocketStatus status);
        void SyncChanged(SyncStatus status);
        void CalloutChanged(CalloutView callout);
        /// <summary>
        /// Takes a whole set of orders at once; OrderUpdated passes a single order.
        /// </summary>
        void OrdersChanged(IEnumerable<OrderView> orders);
        void ShowFinishedCalloutsChanged(bool value);
        /// <summary>
        /// Passes why the server refused the session: a bad activation or bad credentials.
        /// </summary>
        void AutoLogout(LogoutType logoutType);
        void ProfileUpdated();
        void CalloutSumUpdated(CalloutSum calloutSum);
        void OrderUpdated(OrderView order);
        void CalloutSynced();
    }
}
