/*
 * Broadcast receiver that makes sure MvvmCross setup exists and then opens MainActivity in a new
 * task with ClearTop, so an existing MainActivity there is brought forward and the activities
 * above it are finished.
 */
using Android.App;
using Android.Content;
using ValnoRo.Core.Common.Enums;
using ValnoRo.Droid.Views;
using MvvmCross;
using MvvmCross.Logging;
using MvvmCross.Platforms.Android.Core;
using System;

namespace ValnoRo.Droid.PushNotifications
{
    [BroadcastReceiver(Enabled = true), IntentFilter(new[] { "com.example.app.PushBroadcastReceiver" })]
    public class PushNotificationBroadCastReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            try
            {
                // The receiver can run before any screen has started the app; if setup fails, the
                // broadcast is dropped after logging.
                MvxAndroidSetupSingleton.EnsureSingletonAvailable(context).EnsureInitialized();
            }
            catch (Exception ex)
            {
                Mvx.Resolve<IMvxLog>().Error("EnsureSingletonAvailable " + ex.Message, ex.StackTrace);
                return;
            }

            // A missing extra gives 0.
            var type = (LocalNotificationType)intent.GetIntExtra("type", 0);

            context.StartActivity(GetHomeIntent(context, type));
        }

        private Intent GetHomeIntent(Context context, LocalNotificationType type)
        {
            var intent = new Intent(context, typeof(MainActivity));
            // NewTask is required because a receiver's context is not an activity.
            intent.AddFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);                       
            return intent;
        }
    }
}
