// Replacement for the app's real back end (not to be had here): work schedules
// (WorkScheduleApiCommand).
using System;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace ValnoRo.Server.Handlers
{
    public static class WorkScheduleHandlers
    {
        public static void Register(Dispatcher dispatcher)
        {
            dispatcher.Add("308", "get_work_schedules", Access.Session, Get);
            dispatcher.Add("308", "save_work_schedules", Access.Session, Save);
        }

        /// <summary>
        /// The calendar day of a date-time as the app sent it ("yyyy-MM-dd", its own local date).
        /// </summary>
        static string Day(JToken value)
        {
            var text = (string)value;
            if (text == null || text.Length < 10)
            {
                throw new FormatException("date expected");
            }

            return text.Substring(0, 10);
        }

        /// <summary>
        /// For each user asked for, the days from "from" to "to" (both included) that have a schedule.
        /// </summary>
        static Reply Get(Call call)
        {
            var from = Day(call.Data["from"]);
            var to = Day(call.Data["to"]);
            var result = new JObject();
            foreach (var userId in (call.Data["user_ids"] as JArray ?? new JArray()).Select(x => (string)x).Where(x => x != null).Distinct())
            {
                var days = call.State.Get("work_schedules")
                    .Where(x => (string)x["user_id"] == userId)
                    .Where(x => string.CompareOrdinal(Day(x["day"]), from) >= 0 && string.CompareOrdinal(Day(x["day"]), to) <= 0)
                    .OrderBy(x => Day(x["day"]))
                    .Select(x => new JObject
                    {
                        ["address_id"] = x["address_id"],
                        ["day"] = x["day"],
                        ["day_work_schedules"] = x["day_work_schedules"]?.DeepClone() ?? new JArray()
                    });
                result[userId] = new JArray(days);
            }

            return Reply.Ok(new JObject { ["work_schedules"] = result });
        }

        /// <summary>
        /// Replaces the user's schedule of that day with the intervals sent (none removes the day).
        /// The address must be one of the user's; each interval must end after it starts and not
        /// overlap or touch another (the same checks, and error keys, as the app's).
        /// </summary>
        static Reply Save(Call call)
        {
            var userId = (string)call.Data["user_id"];
            if (userId != call.UserId)
            {
                return Reply.Error("access_denied");
            }

            var addressId = (string)call.Data["address_id"];
            var addresses = call.Profile?["addresses"] as JArray ?? new JArray();
            if (!addresses.Any(x => (string)x["id"] == addressId))
            {
                return Reply.Error("ChooseAddressErrorText");
            }

            var intervals = (call.Data["work_schedules"] as JArray ?? new JArray()).OfType<JObject>()
                .Select(x => new
                {
                    Json = x,
                    From = DateTimeOffset.Parse((string)x["from"], CultureInfo.InvariantCulture),
                    To = DateTimeOffset.Parse((string)x["to"], CultureInfo.InvariantCulture)
                })
                .OrderBy(x => x.From)
                .ToList();
            if (intervals.Any(x => x.To <= x.From))
            {
                return Reply.Error("SelectedDateStartEqualsOrLessThenEndError");
            }

            if (intervals.Zip(intervals.Skip(1), (a, b) => b.From <= a.To).Any(x => x))
            {
                return Reply.Error("DateIntersectError");
            }

            var day = Day(call.Data["date"]);
            var schedules = call.State.Get("work_schedules");
            schedules.RemoveAll(x => (string)x["user_id"] == userId && Day(x["day"]) == day);
            if (intervals.Count > 0)
            {
                schedules.Add(new JObject
                {
                    ["user_id"] = userId,
                    ["address_id"] = addressId,
                    ["day"] = day + "T00:00:00",
                    ["day_work_schedules"] = new JArray(intervals.Select(x => x.Json.DeepClone()))
                });
            }

            return Reply.Ok();
        }
    }
}
