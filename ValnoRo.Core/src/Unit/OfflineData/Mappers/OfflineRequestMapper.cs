/*
 * Converts between a server request and its stored offline form. ToEntity copies the UUID and
 * header fields, serializes the data to JSON, stamps the current UTC time and computes the
 * priority from the command. ToRequest rebuilds a request from the stored type, version, command,
 * data and id.
 */
using ValnoRo.Core.Unit.Network.Models;
using ValnoRo.Core.Unit.OfflineData.Entities;
using ValnoRo.Core.Unit.OfflineData.Factories;
using Newtonsoft.Json;
using static ValnoRo.Core.Helpers.DateConvertor;

namespace ValnoRo.Core.Unit.OfflineData.Mappers
{
    public static class OfflineRequestMapper
    {
        public static OfflineRequestEntity ToEntity(this ServerRequest serverRequest)
        {
            return new OfflineRequestEntity
            {
                Id = serverRequest.Uuid,
                Type = serverRequest.Header.Type,
                Command = serverRequest.Header.Command,
                Version = serverRequest.Header.Version,
                Data = JsonConvert.SerializeObject(serverRequest.Data),
                Timestamp = GetCurrentTimeInUtc,
                Priority = OfflineCommandProirityFactory.GetOfflineCommandPriority(serverRequest.Header.Command)
            };
        }

        public static ServerRequest ToRequest(this OfflineRequestEntity entity)
        {
            // Data is deserialized without a target type, so the rebuilt request holds Json.NET's
            // generic values such as JObject, not the original data type.
            return new ServerRequest(entity.Type, entity.Version, entity.Command, JsonConvert.DeserializeObject(entity.Data), entity.Id);
        }
    }
}
