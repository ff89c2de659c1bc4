/*
 * Intent service that, on its worker thread, obtains a GCM token for this app instance, passes it
 * to the push notification service for server registration and subscribes it to the global topic.
 * Nothing is done when Google Play services are not available.
 */
using System;
using Android.App;
using Android.Gms.Gcm;
using Android.Gms.Iid;
using ValnoRo.Droid.Helpers;
using ValnoRo.Core.PlatformAbstractions;
using MvvmCross;
using Android.Content;

namespace ValnoRo.Droid.PushNotifications
{
    [Service(Exported = false)]
    public class RegistrationIntentService : IntentService
    {
        /// <summary>
        /// Static, so overlapping intents fetch and register tokens one at a time.
        /// </summary>
        private static object locker = new object();

        public RegistrationIntentService()
            : base("RegistrationIntentService")
        {
        }

        protected override void OnHandleIntent(Intent intent)
        {
            try
            {
                lock (locker)
                {
                    if (!GooglePlayServiceHelper.IsGooglePlayServicesAvailable())
                        return;

                    var instance = InstanceID.GetInstance(this);
                    var token = instance.GetToken("YOUR_GCM_SENDER_ID", "GCM", null);

                    // RegisterDevice is not awaited here, so subscribing goes ahead while the
                    // server call is still running.
                    SendRegistrationToAppServer(token);
                    Subscribe(token);
                }
            }
            catch (Exception)
            {
            }
        }

        async void SendRegistrationToAppServer(string token)
        {
            await Mvx.Resolve<IPushNotificationService>().RegisterDevice(token);
        }

        void Subscribe(string token)
        {
            var pubSub = GcmPubSub.GetInstance(this);
            pubSub.Subscribe(token, "/topics/global", null);
        }
    }
}
