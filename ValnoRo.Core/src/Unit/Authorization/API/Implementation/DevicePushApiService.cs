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
        private readonly IPrivateRestApiService _restAttempService;
        private readonly IPlatformService _platformSerive;

        public DevicePushApiService(
            IPrivateRestApiService restAttemptService,
            IPlatformService platformService)
        {
            _restAttempService = restAttemptService;
            _platformSerive = platformService;
        }

        public Task<TryApiResult<ResponseStatus>> RegisterDeviceForPushNotification(string pushToken)
        {
            return _restAttempService.TryPostAsync(
                new RegisterDeviceData(_platformSerive.Platform.ToString().ToLower(), pushToken),
                "300",
                DevicePushApiCommand.RegisterDevice.Name);
        }
    }
}
