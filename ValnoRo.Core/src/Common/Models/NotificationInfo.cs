/*
 * Merges repeated local notifications into one displayed entry. The base class holds display
 * fields that only subclasses can set. ChatMessageNotificationInfo takes Type, key, title and
 * image from the first notification, then lets Refresh update title and text from later ones.
 * Counter is set to 0 and not changed here.
 */
using System.Collections.Generic;
using ValnoRo.Core.Common.Enums;

namespace ValnoRo.Core.Common.Models
{
    public abstract class NotificationInfo
    {
        public abstract void Refresh(LocalNotification localNotification);

        public LocalNotificationType Type { get; protected set; }
        public int NotificationId { get; protected set; }
        public List<string> Ids { get; set; }
        public string UniqueKey { get; protected set; }
        public string Title { get; protected set; }
        public string SubTitle { get; protected set; }
        public string ImageUrl { get; protected set; }
        public string Text { get; protected set; }
        public int Counter { get; protected set; }
    }

    public class ChatMessageNotificationInfo : NotificationInfo
    {
        public ChatMessageNotificationInfo(int newNotificationId, LocalNotification localNotification)
        {
            Type = localNotification.Type;
            NotificationId = newNotificationId;
            UniqueKey = localNotification.UniqueKey;
            Title = localNotification.Title;
            ImageUrl = localNotification.ImageUrl;
            Counter = 0;
            // Ids starts empty, and the constructor does not record the first notification's Id,
            // so refreshing with that same notification still applies it; Text stays null until
            // the first Refresh.
            Ids = new List<string>();
        }

        public override void Refresh(LocalNotification localNotification)
        {
            // CheckId both tests and records: an unseen Id is added and returns false, so the
            // update goes ahead, and a repeat returns true. Example: ids "a" then "a" update once.
            // Null or empty ids are never stored, so they always update.
            if (CheckId(localNotification.Id)) return;

            Title = localNotification.Title;
            // SubTitle is cleared on every applied refresh.
            SubTitle = string.Empty;
            Text = localNotification.Text;
        }

        private bool CheckId(string localNotificationId)
        {
            if (string.IsNullOrEmpty(localNotificationId))
            {
                return false;
            }

            if (Ids.Contains(localNotificationId))
            {
                return true;
            }
            else
            {
                Ids.Add(localNotificationId);
                return false;
            }
        }
    }
}
