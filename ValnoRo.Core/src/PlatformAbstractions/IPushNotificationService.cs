using System.Threading.Tasks;

namespace ValnoRo.Core.PlatformAbstractions
{
    /// <summary>
    /// Platform side of push notifications: registration of the device and incoming pushes.
    /// </summary>
    public interface IPushNotificationService
    {
        string DevicePushToken { get; set; }

        /// <summary>
        /// True once the server has confirmed the current push token.
        /// </summary>
        bool EnsureTokenOnServer { get; set; }

        void HandlePushNotification(object notificationData, bool fromStart);

        void RegisterAppForRemoteNotification();

        /// <summary>
        /// Sends the push token to the server when it is new or not yet confirmed.
        /// </summary>
        Task RegisterDevice(string pushToken);

        Task UnregisterDevice();
    }
}
