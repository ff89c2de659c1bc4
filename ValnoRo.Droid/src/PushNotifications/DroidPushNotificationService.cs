/*
 * Android side of push notifications: it starts token retrieval through RegistrationIntentService,
 * registers tokens with the server, unsubscribes from the global topic, and turns incoming message
 * bundles into local notifications. The push token and a flag saying whether the server holds it
 * are kept in fields and written to settings on every assignment, so they persist across restarts.
 * RegisterDevice is where both values are brought up to date after the server confirms a token.
 */
using System;
using System.Threading.Tasks;
using ValnoRo.Core.Common.Interfaces;
using ValnoRo.Core.Common.Models;
using ValnoRo.Core.PlatformAbstractions;
using ValnoRo.Core.Unit.Authorization.API.Interfaces;
using ValnoRo.Core.Unit.Network.Enums;
using Android.Gms.Gcm;
using Android.Content;
using MvvmCross;
using MvvmCross.Logging;
using Newtonsoft.Json;
using Android.OS;


namespace ValnoRo.Droid.PushNotifications
{
    public class DroidPushNotificationService : IPushNotificationService
    {
        private readonly ISettingsBaseService _settingsBaseService;
        private readonly IDevicePushApiService _registerDeviceService;
        private readonly INotifyService _notifyService;

        /// <summary>
        /// Last token handed to RegisterDevice that the server accepted, or null after
        /// UnregisterDevice.
        /// </summary>
        private string _devicePushToken;

        /// <summary>
        /// True once a registration call has succeeded; read at construction from settings.
        /// </summary>
        private bool _ensureTokenOnServer;

        public DroidPushNotificationService(ISettingsBaseService settingsBaseService, IDevicePushApiService registerDeviceService, INotifyService notifyService)
        {
            _settingsBaseService = settingsBaseService;
            _registerDeviceService = registerDeviceService;
            _notifyService = notifyService;

            // Both values are reloaded from settings under their property names, the same keys the
            // setters write.
            _devicePushToken = _settingsBaseService.Get<string>(null, nameof(DevicePushToken));
            _ensureTokenOnServer = _settingsBaseService.Get<bool>(false, nameof(EnsureTokenOnServer));
        }
        public string DevicePushToken
        {
            get => _devicePushToken;
            set
            {
                // Every assignment, null included, is written to settings at once.
                _devicePushToken = value;
                _settingsBaseService.Set(_devicePushToken, nameof(DevicePushToken));
            }
        }
        public bool EnsureTokenOnServer
        {
            get => _ensureTokenOnServer;
            set
            {
                _ensureTokenOnServer = value;
                _settingsBaseService.Set(_ensureTokenOnServer, nameof(EnsureTokenOnServer));
            }
        }

        /// <summary>
        /// Reads body and title strings from a Bundle payload; any other payload type yields a
        /// notification with null text and title, and any exception is only logged.
        /// </summary>
        public async void HandlePushNotification(object notificationData, bool fromStart)
        {
            try
            {
                var localNotification = new LocalNotification();

                var gcmData = notificationData as Bundle;
                var type = gcmData?.GetString("type");
                localNotification.Text = gcmData?.GetString("body");
                localNotification.Title = gcmData?.GetString("title");

               _notifyService.SendLocalNotification(localNotification);
            }
            catch (Exception ex)
            {
                Mvx.Resolve<IMvxLog>().Error(ex.Message, ex.StackTrace);
            }
        }

        public void RegisterAppForRemoteNotification()
        {
            // Starts the intent service, which fetches a token on a worker thread and then calls
            // RegisterDevice.
            var intent = new Intent(global::Android.App.Application.Context, typeof(RegistrationIntentService));
            global::Android.App.Application.Context.StartService(intent);
        }

        public async Task RegisterDevice(string pushToken)
        {
            var devicePushToken = DevicePushToken;

            try
            {
                // The server is called when no token is stored, the token changed, or the server
                // has not confirmed it; with stored token A confirmed, a new A skips the call
                // while a new B triggers it.
                if (string.IsNullOrEmpty(devicePushToken) || !devicePushToken.Equals(pushToken) || !EnsureTokenOnServer)
                {
                    var responseStatus = await _registerDeviceService.RegisterDeviceForPushNotification(pushToken);

                    // On failure both stored values stay as they were, so the next call with the
                    // same token tries again.
                    if (!responseStatus.OperationSucceeded)
                        return;
                }

                // Reached after a successful call or when the token was already confirmed, in
                // which case the same values are simply written again.
                EnsureTokenOnServer = true;
                DevicePushToken = pushToken;
            }
            catch (Exception ex)
            {
                Mvx.Resolve<IMvxLog>().Error(ex.Message, ex.StackTrace);
            }
        }

        public async Task UnregisterDevice()
        {
            try
            {
                // Unsubscribes the stored token from the same global topic that
                // RegistrationIntentService subscribes to, then forgets it; EnsureTokenOnServer
                // keeps its value.
                GcmPubSub.GetInstance(global::Android.App.Application.Context).Unsubscribe(DevicePushToken, "/topics/global");
                DevicePushToken = null;
            }
            catch (Exception ex)
            {
                Mvx.Resolve<IMvxLog>().Error(ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// JSON shape for extra push fields, mapping snake_case keys to properties.
        /// </summary>
        public class PushExtensionInfo
        {
            [JsonProperty(PropertyName = "conversation_id")]
            public string ConversationId { get; set; }

            [JsonProperty(PropertyName = "name")]
            public string Name { get; set; }

            [JsonProperty(PropertyName = "logo_image_uri")]
            public string LogoImageUri { get; set; }
        }
    }
}
