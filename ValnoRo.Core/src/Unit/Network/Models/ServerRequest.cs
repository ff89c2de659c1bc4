/*
 * Defines the request body sent to the REST endpoints: an id, a header and an arbitrary data
 * payload. The id is serialized under ServerResponseFileds.OriginUuid, which resolves to
 * "message_id". That is the same key a response uses to refer back to its request.
 */
using System;
using Newtonsoft.Json;

namespace ValnoRo.Core.Unit.Network.Models
{
    /// <summary>
    /// Server request message body
    /// </summary>
    public struct ServerRequest
    {
        [JsonProperty(PropertyName = ServerResponseFileds.OriginUuid)]
        public string Uuid { get; private set; }
        [JsonProperty(PropertyName = ServerRequestMessageFields.Header)]
        public ServerHeader Header { get; private set; }
        [JsonProperty(PropertyName = ServerRequestMessageFields.Data)]
        public object Data { get; private set; }

        public ServerRequest(string type, string version, string command, object data, string uuid = null)
        {
            // A caller-supplied id is kept as is. With null, a new GUID string is generated, so
            // every request has an id.
            Uuid = uuid ?? Guid.NewGuid().ToString();
            Header = new ServerHeader(type, version, command);
            Data = data;
        }
    }

    /// <summary>
    /// Server Request Json Fields
    /// </summary>
    public class ServerRequestMessageFields
    {
        public const string Header = "header";
        public const string Data = "data";
        public const string ResponseMessageId = "message_id";
    }
}
