using System.Threading.Tasks;
using ValnoRo.Core.Common.Models;
using ValnoRo.Core.Unit.Network.Enums;

namespace ValnoRo.Core.Common.Interfaces
{
    /// <summary>
    /// Contract for registering the device for push notifications.
    /// </summary>
    public interface IDevicePushService
    {
        Task<TryResult<ResponseStatus>> RegisterDeviceForPushNotifications(string pushToken);
    }
}
