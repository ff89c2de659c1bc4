/*
 * Data string and its signature, serialized by Json.NET as data and signature.
 */
using Newtonsoft.Json;

namespace ValnoRo.Core.Common.Models
{
    public class LiqData
    {
        [JsonProperty(PropertyName = "data")] public string Data;
        [JsonProperty(PropertyName = "signature")] public string Signature;
    }
}
