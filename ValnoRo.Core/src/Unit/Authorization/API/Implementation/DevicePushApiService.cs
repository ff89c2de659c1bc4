/*
 * Registers the current device for push notifications by posting its platform name and push token
 * through the private REST service.
 */
using System.Threading.Tasks;
using ValnoRo.Core.Common.Models;
using ValnoRo.Core.PlatformAbstractions;
using ValnoRo.Core.Unit.Authorization.API.Interfaces;
using ValnoRo.Core.Unit.Authorization.DTO;
using ValnoRo.Core.Unit.Network.Enums;
using ValnoRo.Core.Unit.Network.Rest.Interfaces;

namespace ValnoRo.Core.Unit.Authorization.API.Implementation
{
    class DevicePushApiService : IDevicePushApiService
    {
        private readonly IPrivateRestApiService _privateRestApiService;
        private readonly IPlatformService _platformService;

        public DevicePushApiService(
            IPrivateRestApiService privateRestApiService,
            IPlatformService platformService)
        {
            _privateRestApiService = privateRestApiService;
            _platformService = platformService;
        }

        /// <summary>
        /// The device type is the platform enum's member name in lower case, so a member named
        /// Android would be sent as "android"; the body and ResponseStatus types are inferred from
        /// the arguments, and the task is returned unawaited.
        /// </summary>
        public Task<TryApiResult<ResponseStatus>> RegisterDeviceForPushNotification(string pushToken)
        {
            return _privateRestApiService.TryPostAsync(
                new RegisterDeviceData(_platformService.Platform.ToString().ToLower(), pushToken),
                "300",
                DevicePushApiCommand.RegisterDevice.Name);
        }
    }
}
