/*
 * Groups one day's work intervals at one address; the month fetch returns lists of these per user,
 * and the calendar is filled from them.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace ValnoRo.Core.Unit.WorkSchedules.Models
{
    public class DayWorkSchedule
    {
        [JsonProperty(PropertyName = "address_id")]
        public string AddressId;
        [JsonProperty(PropertyName = "day")]
        public DateTime Day;
        [JsonProperty(PropertyName = "day_work_schedules")]
        public List<WorkSchedule> DayWorkSchedules;
    }
}
