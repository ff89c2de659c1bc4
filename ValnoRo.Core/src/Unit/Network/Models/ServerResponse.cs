/*
 * Models the reply envelope that the REST services deserialize: ids, header fields and a status.
 * ServerResponseData adds a raw JSON data object that callers convert to their own type. The
 * internal constructor sets every string to empty and creates a default status, so properties
 * missing from the JSON stay non-null. Equality and hashing use Uuid alone. UnsuccedResponse
 * provides one shared instance with a fixed failure status.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ValnoRo.Core.Unit.Network.Enums;

namespace ValnoRo.Core.Unit.Network.Models
{
    /// <summary>
    /// Abstract model of server response
    /// </summary>
    public class ServerResponse
    {
        [JsonProperty(PropertyName = ServerResponseFileds.Uuid)]
        public string Uuid { get; set; }
        [JsonProperty(PropertyName = ServerResponseFileds.OriginUuid)]
        public string OriginUuid { get; set; }
        [JsonProperty(PropertyName = ServerResponseFileds.Type)]
        public string Type { get; set; }
        [JsonProperty(PropertyName = ServerResponseFileds.Version)]
        public string Version { get; set; }
        [JsonProperty(PropertyName = ServerResponseFileds.Command)]
        public string Command { get; set; }
        [JsonProperty(PropertyName = ServerResponseFileds.Status)]
        public ServerStatus Status { get; set; }
        
        internal ServerResponse()
        {
            Uuid = string.Empty;
            OriginUuid = string.Empty;
            Type = string.Empty;
            Version = string.Empty;
            Command = string.Empty;
            // A new ServerStatus has Code 0 and an empty message.
            Status = new ServerStatus();
        }

        public override bool Equals(object obj)
        {
            // The check is a type test, not an exact type match. A ServerResponseData can
            // therefore equal a plain ServerResponse with the same Uuid.
            if (!(obj is ServerResponse))
                return false;

            return Uuid == (obj as ServerResponse).Uuid;
        }

        public override int GetHashCode()
        {
            return Uuid.GetHashCode();
        }
    }

    public class ServerResponseData : ServerResponse
    {
        [JsonProperty(PropertyName = ServerResponseFileds.Data)]
        public JObject Data { get; set; }

        public ServerResponseData()
            :base()
        {

        }
    }
    
    /// <summary>
    /// Api unsucceed response data
    /// </summary>
    public class UnsuccedResponse : ServerResponseData
    {
        private UnsuccedResponse() { }

        /// <summary>
        /// This one object is shared by all users. Its status code 100999 and message are set once,
        /// in this initializer.
        /// </summary>
        public static readonly UnsuccedResponse Instance = new UnsuccedResponse()
        {
            Status = new ServerStatus()
            {
                Code = 100999,
                Message = "Unsuceed"
            }
        };
    }

    /// <summary>
    /// Server request response field name
    /// </summary>
    public class ServerResponseFileds
    {
        /// <summary>
        /// A response names the request it answers under "message_id". This is the same key
        /// ServerRequest writes its own id to.
        /// </summary>
        public const string OriginUuid = ServerRequestMessageFields.ResponseMessageId;
        public const string Uuid = "Uuid";
        public const string Status = "status";
        public const string Data = "data";
        public const string Type = "type";
        public const string Version = "version";
        public const string Command = "command";
    }
}
