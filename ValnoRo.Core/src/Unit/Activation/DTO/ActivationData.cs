/*
 * Request body for activating a device: the entered code, this device's persistent id and the
 * device kind, sent under the snake_case JSON names below.
 */
using Newtonsoft.Json;
using ValnoRo.Core.Unit.Activation.Enums;

namespace ValnoRo.Core.Unit.Activation.DTO
{
    public class ActivationData
    {
        [JsonProperty(PropertyName = "code")]
        public string Code;

        /// <summary>
        /// ActivationService fills this from IUniqueDeviceIdService.
        /// </summary>
        [JsonProperty(PropertyName = "device_id")]
        public string DeviceId;

        [JsonProperty(PropertyName = "device_type")]
        public DeviceType DeviceType;

        public ActivationData(string code, string deviceId, DeviceType deviceType)
        {
            Code = code;
            DeviceId = deviceId;
            DeviceType = deviceType;
        }
    }
}
