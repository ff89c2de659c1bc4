/*
 * Forwards local notifications to the platform notification service and keeps a subscription flag
 * that repeated subscribe or unsubscribe calls leave unchanged.
 */
using ValnoRo.Core.Common.Interfaces;
using ValnoRo.Core.Common.Models;
using ValnoRo.Core.PlatformAbstractions;

namespace ValnoRo.Core.Common.Services
{
    public class NotifyService : INotifyService
    {
        private readonly ILocalNotificationService _localNotificationService;
        private readonly INotificationHubService _notificationHubService;

        private bool _isSubscribed = false;

        public NotifyService(ILocalNotificationService localNotificationService,
            INotificationHubService notificationHubService)
        {
            _localNotificationService = localNotificationService;
            _notificationHubService = notificationHubService;
        }

        public void SubscribeNotifications()
        {
            // Subscribing twice is a no-op because of this guard.
            if (_isSubscribed) return;

            _isSubscribed = true;
        }

        public void UnsubscribeNotifications()
        {
            if (!_isSubscribed) return;

            _isSubscribed = false;
        }

        public void SendLocalNotification(LocalNotification localNotification)
        {
            // Passes the notification through unchanged; showing it is left to the platform
            // service.
            _localNotificationService.SendLocalNotification(localNotification);
        }
    }
}
