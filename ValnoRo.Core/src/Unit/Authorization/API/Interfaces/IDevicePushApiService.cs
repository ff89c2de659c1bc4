/*
 * Declares an async call that registers a push token and returns a TryApiResult wrapping a
 * ResponseStatus.
 */
using System.Threading.Tasks;
using ValnoRo.Core.Common.Models;
using ValnoRo.Core.Unit.Network.Enums;

namespace ValnoRo.Core.Unit.Authorization.API.Interfaces
{
    public interface IDevicePushApiService
    {
        Task<TryApiResult<ResponseStatus>> RegisterDeviceForPushNotification(string pushToken);
    }
}
