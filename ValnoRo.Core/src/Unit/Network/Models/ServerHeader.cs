/*
 * Describes the header part of a request message: the message type, the API version and the
 * command. They are serialized under the JSON names in ServerHeaderFields and set only through the
 * constructor.
 */
using System;
using Newtonsoft.Json;

namespace ValnoRo.Core.Unit.Network.Models
{
    public class ServerHeader
    {
        [JsonProperty(PropertyName = ServerHeaderFields.Type)]
        public string Type { get; private set; }
        [JsonProperty(PropertyName = ServerHeaderFields.ApiVersion)]
        public string Version { get; private set; }
        [JsonProperty(PropertyName = ServerHeaderFields.Command)]
        public string Command { get; private set; }
        public ServerHeader(string type, string version, string command)
        {
            this.Type = type;
            this.Version = version;
            this.Command = command;
        }
    }

    public class ServerHeaderFields
    {
        public const string Type = "type";
        /// <summary>
        /// The Version property is written under "version", the same key a response uses for its
        /// version.
        /// </summary>
        public const string ApiVersion = "version";
        public const string Command = "command";
    }
}
