/*
 * Represents one working interval as a start and end time, serialized under the from and to keys.
 */
using Newtonsoft.Json;
using System;

namespace ValnoRo.Core.Unit.WorkSchedules.Models
{
    public class WorkSchedule
    {
        [JsonProperty(PropertyName = "from")]
        public DateTime From;
        [JsonProperty(PropertyName = "to")]
        public DateTime To;
    }
}
