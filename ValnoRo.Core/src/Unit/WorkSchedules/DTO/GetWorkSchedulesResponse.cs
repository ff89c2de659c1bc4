/*
 * Defines the request body for a schedule query covering several users over a from/to range, and
 * the reply that groups per-day schedules under string keys.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using ValnoRo.Core.Unit.WorkSchedules.Models;

namespace ValnoRo.Core.Unit.WorkSchedules.DTO
{
    public class GetWorkSchedulesData
    {
        public GetWorkSchedulesData(List<string> userIds, System.DateTime from, System.DateTime to)
        {
            UserIds = userIds;
            From = from;
            To = to;
        }

        [JsonProperty(PropertyName = "user_ids")]
        public List<string> UserIds;
        [JsonProperty(PropertyName = "from")]
        public System.DateTime From;
        [JsonProperty(PropertyName = "to")]
        public System.DateTime To;
    }

    public class GetWorkSchedulesResponse
    {
        /// <summary>
        /// The attribute applies to the field below despite the blank line; the month view looks
        /// entries up by the current profile id as the key.
        /// </summary>
        [JsonProperty(PropertyName = "work_schedules")]

        public Dictionary<string, List<DayWorkSchedule>> WorkSchedules;
    }
}
