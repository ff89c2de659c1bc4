using ValnoRo.Core.Common.Models;

namespace ValnoRo.Core.Common.Interfaces
{
    /// <summary>
    /// Contract for showing local notifications.
    /// </summary>
    public interface INotifyService
    {
        void SendLocalNotification(LocalNotification localNotification);
    }
}
