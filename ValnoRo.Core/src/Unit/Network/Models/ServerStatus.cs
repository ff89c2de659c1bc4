/*
 * Holds the code and message of a server status, read from the JSON keys "code" and "message".
 * GetStatusCodeErrorPart exposes the code as a ResponseStatus.
 */
using Newtonsoft.Json;
using ResponseStatus = ValnoRo.Core.Unit.Network.Enums.ResponseStatus;

namespace ValnoRo.Core.Unit.Network.Models
{
    public class ServerStatus
    {
        /// <summary>
        /// Status code of response
        /// </summary>
        [JsonProperty(PropertyName = ServerStatusFields.Code)]
        public long Code { get; set; }

        /// <summary>
        /// Detail message about status
        /// </summary>
        [JsonProperty(PropertyName = ServerStatusFields.Message)]
        public string Message { get; set; }

        public ServerStatus()
        {
            this.Message = string.Empty;
        }

        public ResponseStatus GetStatusCodeErrorPart
        {
            get
            {
                // The long code is cast to int first, so under default unchecked conversion a code
                // beyond int range keeps only its low 32 bits. A code that matches no
                // ResponseStatus member still converts, giving an unnamed enum value.
                return (ResponseStatus)(int)this.Code;
            }
        }
    }

    /// <summary>
    /// Server status response fields
    /// </summary>
    public class ServerStatusFields
    {
        public const string Code = "code";
        public const string Message = "message";
    }
}
