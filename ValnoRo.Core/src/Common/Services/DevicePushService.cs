/*
 * Registers a push token with the server through the API service and converts the outcome into a
 * TryResult.
 */
using System.Threading.Tasks;
using ValnoRo.Core.Common.Interfaces;
using ValnoRo.Core.Common.Models;
using ValnoRo.Core.Unit.Authorization.API.Interfaces;
using ValnoRo.Core.Unit.Network.Enums;

namespace ValnoRo.Core.Common.Services
{
    public class DevicePushService : IDevicePushService
    {
        private readonly IDevicePushApiService _devicePushApiService;

        public DevicePushService(IDevicePushApiService devicePushApiService)
        {
            _devicePushApiService = devicePushApiService;
        }

        public async Task<TryResult<ResponseStatus>> RegisterDeviceForPushNotifications(string pushToken)
        {
            var registerDeviceResult = await _devicePushApiService.RegisterDeviceForPushNotification(pushToken);

            // A failed call yields an unsuccessful result with no response status. On success the
            // API's status is passed through unchanged.
            if (!registerDeviceResult.OperationSucceeded)
            {
                return TryResult.Unsucceed<ResponseStatus>();
            }

            return TryResult.Create(true, registerDeviceResult.Result);
        }
    }
}
