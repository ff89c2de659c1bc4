/*
 * Posts Android local notifications and keeps chat-message notifications keyed by conversation so
 * that later messages reuse the same notification id. SendLocalNotification gets or creates a
 * NotificationInfo through GetNotification, wraps a broadcast to PushNotificationBroadCastReceiver
 * in a PendingIntent, and passes both to ShowLocalNotification. The key dictionary and the id
 * counter are shared state guarded by _lock. CleanNotification cancels a tracked notification and
 * forgets its key. The constructor registers the channel first, because posts on Android 8 and
 * later name that channel.
 */
using System;
using Android.App;
using Android.OS;
using ValnoRo.Core.Common.Models;
using ValnoRo.Core.PlatformAbstractions;
using MvvmCross;
using System.Collections.Generic;
using ValnoRo.Core.Common.Enums;

namespace ValnoRo.Droid.PushNotifications
{
    public class DroidLocalNotificationService : ILocalNotificationService
    {
        readonly NotificationManager _notificationManager;
        /// <summary>
        /// Holds only ChatMessage notifications that have a non-null UniqueKey, and is what lets a
        /// key map back to its NotificationId.
        /// </summary>
        readonly Dictionary<string, NotificationInfo> _notificationDictionary = new Dictionary<string, NotificationInfo>();
        readonly Object _lock = new Object();

        /// <summary>
        /// Incremented before use, so the first id handed out is 1. The same id also serves as the
        /// PendingIntent request code.
        /// </summary>
        int globalNotificationCounter = 0;

        public DroidLocalNotificationService()
        {
            _notificationManager = (NotificationManager)Android.App.Application.Context.GetSystemService(Android.Content.Context.NotificationService);

            TryCreateNotificationChannel();
        }

        void TryCreateNotificationChannel()
        {
            // Channels exist only from API 26, so older devices skip registration.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O) //Android O
            {    
                var channel = new NotificationChannel("ovn_channel", "ovn_channel_name", Android.App.NotificationImportance.High);
                
                if (channel == null)
                    return;

                _notificationManager.CreateNotificationChannel(channel);
            }
        }

        public void CleanNotification(string conversationId)
        {
            lock (_lock)
            {
                if (String.IsNullOrEmpty(conversationId))
                    return;

                // An unknown or already-cleaned id does nothing.
                if (_notificationDictionary.ContainsKey(conversationId))
                {
                    // Cancels by the stored id, then drops the entry, so the next message for this
                    // conversation is given a fresh id.
                    _notificationManager.Cancel(_notificationDictionary[conversationId].NotificationId);
                    _notificationDictionary.Remove(conversationId);
                }
            }
        }

        void CleanAllNotifications()
        {
            _notificationDictionary.Clear();
        }

        NotificationInfo GetNotification(LocalNotification localNotification)
        {
            NotificationInfo notificationInfo = null;

            // Lookup and insert share one lock, so two concurrent calls with the same key cannot
            // both create an entry and make Add throw on the duplicate.
            lock (_lock)
            {
                if (localNotification.UniqueKey != null)
                {
                    _notificationDictionary.TryGetValue(localNotification.UniqueKey, out notificationInfo);
                }

                if (notificationInfo == null)
                {
                    // Example: the counter is 4 and key "c1" is new, so an info with id 5 is
                    // stored; the next "c1" message finds it, keeps id 5, and its Notify replaces
                    // the shown notification.
                    notificationInfo = new ChatMessageNotificationInfo(++globalNotificationCounter, localNotification);

                    // Other types, or a null key, get a new id on every call and are never
                    // tracked, so each one shows separately and CleanNotification cannot reach it.
                    if (localNotification.Type == LocalNotificationType.ChatMessage && localNotification.UniqueKey != null)
                        _notificationDictionary.Add(localNotification.UniqueKey, notificationInfo);
                }
            }

            // Refresh runs outside the lock and updates a reused info with the new message
            // content.
            notificationInfo?.Refresh(localNotification);

            return notificationInfo;
        }

        void ShowLocalNotification(NotificationInfo notificationInfo, PendingIntent intent)
        {
            Notification.Builder builder = new Notification.Builder(Application.Context);
            builder.SetSmallIcon(GetAppIcon()).SetContentText(notificationInfo.Text);

            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                builder.SetChannelId("ovn_channel");
            }

            builder.SetContentTitle(notificationInfo.Title);
            builder.SetContentText(notificationInfo.Text);
            builder.SetContentIntent(intent);
            builder.SetAutoCancel(true);

            var notification = builder.Build();
            // All defaults turns on the sound, vibration and lights.
            notification.Defaults = NotificationDefaults.All;

            // Priority and visibility govern pre-O devices, where there is no channel. Private
            // hides the content on a secure lock screen.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
            {
                notification.Priority = (int)NotificationPriority.High;
                notification.Visibility = NotificationVisibility.Private;
            }

            // Notifying with an id that is already shown replaces that notification.
            _notificationManager.Notify(notificationInfo.NotificationId, notification);
        }

        int GetAppIcon()
        {
            return 0;
        }

        Android.Support.V4.App.NotificationCompat.InboxStyle GetInboxStyle(NotificationInfo notificationInfo)
        {
            var notificationStyle = new Android.Support.V4.App.NotificationCompat.InboxStyle();

            // The summary line is set only for a non-empty subtitle.
            if (!String.IsNullOrEmpty(notificationInfo.SubTitle))
            {
                notificationStyle.SetSummaryText(notificationInfo.SubTitle);
            }

            notificationStyle.AddLine(notificationInfo.Text);

            return notificationStyle;
        }

        public void SendLocalNotification(LocalNotification localNotification)
        {
            var notificationInfo = GetNotification(localNotification);

            if (notificationInfo == null) return;

            var intent = new Android.Content.Intent(Android.App.Application.Context, typeof(PushNotificationBroadCastReceiver));
            // The receiver matches on this package-prefixed action.
            intent.SetAction(Android.App.Application.Context.PackageName + ".Handle_Push");
            intent.PutExtra("type", (int)localNotification.Type);

            // Using NotificationId as the request code gives each notification its own
            // PendingIntent. UpdateCurrent refreshes the extras when an id is reused.
            var pendingIntent = Android.App.PendingIntent.GetBroadcast(Android.App.Application.Context, notificationInfo.NotificationId, intent, PendingIntentFlags.UpdateCurrent);

            ShowLocalNotification(notificationInfo, pendingIntent);
        }
    }
}
