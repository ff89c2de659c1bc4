/*
 * Holds one user's work intervals at one address on one date, with the JSON attributes mapping
 * each field to a snake_case key such as user_id or work_schedules.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using ValnoRo.Core.Unit.WorkSchedules.Models;

namespace ValnoRo.Core.Unit.WorkSchedules.DTO
{
    public class DayWorkSheduleData
    {
        [JsonProperty(PropertyName = "user_id")]
        public string UserId;
        [JsonProperty(PropertyName = "address_id")]
        public string AddressId;
        [JsonProperty(PropertyName = "date")]
        public DateTime Date;
        [JsonProperty(PropertyName = "work_schedules")]
        public List<WorkSchedule> WorkSchedules;
    }
}
