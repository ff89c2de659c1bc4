/*
 * Activates the device in one round trip. The code, the persistent device id and the Mobile device
 * kind go to the public endpoint, and on success the returned token is kept in
 * ITimelessTokenService. Callers get only a success flag and the error key, never the token
 * itself.
 */
using System.Threading.Tasks;
using ValnoRo.Core.Common.Models;
using ValnoRo.Core.PlatformAbstractions;
using ValnoRo.Core.Unit.Activation.Abstractions;
using ValnoRo.Core.Unit.Activation.API;
using ValnoRo.Core.Unit.Activation.DTO;
using ValnoRo.Core.Unit.Activation.Enums;
using ValnoRo.Core.Unit.Network.Interfaces;
using ValnoRo.Core.Unit.Network.Rest.Interfaces;

namespace ValnoRo.Core.Unit.Activation.Implementation
{
    /// <summary>
    /// Sends the activation code with this device's id to the public endpoint and keeps the
    /// returned timeless token, whose presence marks the device as activated.
    /// </summary>
    public class ActivationService : IActivationService
    {
        private readonly IPublicRestApiService _publicRestApiService;
        private readonly ITimelessTokenService _timelessTokenService;
        private readonly IUniqueDeviceIdService _uniqueDeviceIdService;

        public ActivationService(
            IPublicRestApiService publicRestApiService,
            ITimelessTokenService timelessTokenService,
            IUniqueDeviceIdService uniqueDeviceIdService)
        {
            _publicRestApiService = publicRestApiService;
            _timelessTokenService = timelessTokenService;
            _uniqueDeviceIdService = uniqueDeviceIdService;
        }

        public async Task<TryResult<string>> Activate(string activationCode)
        {
            // The outcome is read from OperationSucceeded and ErrorKey, and Result is used only
            // after success.
            var apiResult = await _publicRestApiService.TryPostAsync<ActivationData, ActivationResponse>(
                new ActivationData(activationCode, _uniqueDeviceIdService.UniqueDeviceId, DeviceType.Mobile),
                "100",
                ActivationApiCommand.Activation.Name);

            // On failure nothing is written, so any token stored earlier stays as it was.
            if (!apiResult.OperationSucceeded)
                return TryResult.Create<string>(false, apiResult.ErrorKey);

            _timelessTokenService.TimelessToken = apiResult.Result.Token;

            // Success also passes apiResult.ErrorKey through as Result, whatever the server put
            // there.
            return TryResult.Create<string>(true, apiResult.ErrorKey);
        }
    }
}
