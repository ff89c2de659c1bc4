/*
 * API model of a patient, deserialized from snake_case JSON by Newtonsoft. It also implements
 * IOfflineObject.
 */
using ValnoRo.Core.Common.Enums;
using ValnoRo.Core.Unit.OfflineData.Models;
using Newtonsoft.Json;
using System;

namespace ValnoRo.Core.Unit.Patients.Models
{
    public class Patient : IOfflineObject
    {
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }
        [JsonProperty(PropertyName = "last_name")]
        public string LastName { get; set; }
        [JsonProperty(PropertyName = "paternal_name")]
        public string PaternalName { get; set; }
        [JsonProperty(PropertyName = "phone")]
        public string Phone { get; set; }
        [JsonProperty(PropertyName = "email")]
        public string Email { get; set; }
        [JsonProperty(PropertyName = "gender")]
        public Gender Gender { get; set; }
        /// <summary>
        /// Nullable, so a missing or null birthday stays null and stays null after mapping.
        /// </summary>
        [JsonProperty(PropertyName = "birthday")]
        public DateTime? Birthday { get; set; }
        [JsonProperty(PropertyName = "comment")]
        public string Comment { get; set; }
        /// <summary>
        /// Long stamp that is compared with local data during actualization.
        /// </summary>
        [JsonProperty(PropertyName = "updated")]
        public long Updated { get; set; }
    }
}
