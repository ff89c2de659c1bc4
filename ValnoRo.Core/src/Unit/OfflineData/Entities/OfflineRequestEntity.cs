/*
 * Stores one queued offline request as a row of the OfflineRequests table, holding its identity,
 * header fields, serialized data, a priority and a creation timestamp.
 */
using ValnoRo.Core.Unit.Database.Models;
using SQLite;

namespace ValnoRo.Core.Unit.OfflineData.Entities
{
    [Table("OfflineRequests")]
    public class OfflineRequestEntity : Entity
    {
        /// <summary>
        /// Holds the request's Uuid, which OfflineSyncService passes to RemoveCommand once the
        /// request has been sent successfully.
        /// </summary>
        public string Id { get; set; }

        public string Type { get; set; }

        public string Version { get; set; }

        public string Command { get; set; }

        public string Data { get; set; }

        public string ServerStatus { get; set; }

        public int Priority { get; set; }

        public long Timestamp { get; set; }
    }
}
