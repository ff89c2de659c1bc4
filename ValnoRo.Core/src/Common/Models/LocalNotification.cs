/*
 * Plain settable fields for one local notification; NotificationInfo copies Id, UniqueKey, Title,
 * Text, ImageUrl and Type from it.
 */
using ValnoRo.Core.Common.Enums;

namespace ValnoRo.Core.Common.Models
{
    public class LocalNotification
    {
        public string Id { get; set; }
        public string UniqueKey { get; set; }
        public string Title { get; set; }
        public string Text { get; set; }
        public string ImageUrl { get; set; }
        public LocalNotificationType Type { get; set; }
    }
}
