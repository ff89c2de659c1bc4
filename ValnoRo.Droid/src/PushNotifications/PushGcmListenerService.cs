using Android.App;
using Android.Gms.Gcm;
using ValnoRo.Core.Common.Interfaces;
using ValnoRo.Core.PlatformAbstractions;
using MvvmCross;
using MvvmCross.Platforms.Android.Core;
using Android.Content;
using Android.OS;

namespace ValnoRo.Droid.PushNotifications
{
    [Service(Exported = false), IntentFilter(new[] { "com.google.android.c2dm.intent.RECEIVE" })]
    public class PushGcmListenerService : GcmListenerService
    {
        // GCM can start this service while no UI is running, so MvvmCross must be initialised
        // before anything is resolved.
        public override void OnMessageReceived(string from, Bundle data)
        {
            MvxAndroidSetupSingleton.EnsureSingletonAvailable(this).EnsureInitialized();

            // Pushes are dropped when the user has no credentials.
            if (!Mvx.Resolve<IApplicationAccessService>().HasCredentials)
                return;

            // The value is true only when the application reports it is not in the foreground.
            // A null application gives false.
            var isInBackground = (Application as MainApplication)?.IsAppInForeground == false;
            if (isInBackground)
                Mvx.Resolve<IPushNotificationService>().HandlePushNotification(data, true);
        }
    }
}
