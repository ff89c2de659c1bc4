using ValnoRo.Core.Common.Models;

namespace ValnoRo.Core.PlatformAbstractions
{
    /// <summary>
    /// Shows notifications on the device.
    /// </summary>
    public interface ILocalNotificationService
    {
        void SendLocalNotification(LocalNotification localNotification);

        /// <summary>
        /// Removes the notification shown for the given conversation, if any.
        /// </summary>
        void CleanNotification(string conversationId);
    }
}
