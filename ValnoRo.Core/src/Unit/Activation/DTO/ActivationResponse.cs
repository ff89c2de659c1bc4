using Newtonsoft.Json;

namespace ValnoRo.Core.Unit.Activation.DTO
{
    /// <summary>
    /// The long-lived token the server issues for an activated device.
    /// </summary>
    public class ActivationResponse
    {
        [JsonProperty("token")]
        public string Token;
    }
}
