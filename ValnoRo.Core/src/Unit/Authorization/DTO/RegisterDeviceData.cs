/*
 * Request body for device registration; the attributes fix the JSON names "device_type" and
 * "pushtoken", so renaming the fields does not change what is sent.
 */
using Newtonsoft.Json;

namespace ValnoRo.Core.Unit.Authorization.DTO
{
    public class RegisterDeviceData
    {
        [JsonProperty("device_type")]
        public string DeviceType;

        [JsonProperty("pushtoken")]
        public string PushToken;

        public RegisterDeviceData(string deviceType, string pushToken)
        {
            DeviceType = deviceType;
            PushToken = pushToken;
        }
    }
}
