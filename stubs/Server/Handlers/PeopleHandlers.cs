// Replacement for the app's real back end (not to be had here): patients (PatientApiCommand) and
// doctors (DoctorApiCommand).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace ValnoRo.Server.Handlers
{
    public static class PeopleHandlers
    {
        public static void Register(Dispatcher dispatcher)
        {
            dispatcher.Add("301", "autocomplete_patients", Access.Session, call => Autocomplete(call, "patients", PatientText));
            dispatcher.Add("301", "save_partial_patient", Access.Session, SavePatient);
            dispatcher.Add("301", "actualize_patients", Access.Session, call => Actualize(call, "patients", "patients_info"));
            dispatcher.Add("301", "get_patients_info", Access.Session, call => ByIds(call, "patients"));

            dispatcher.Add("302", "autocomplete_doctors", Access.Session, call => Autocomplete(call, "doctors", DoctorText));
            dispatcher.Add("302", "actualize_doctors", Access.Session, call => Actualize(call, "doctors", "doctors_info"));
            dispatcher.Add("302", "get_doctors_info", Access.Session, call => ByIds(call, "doctors"));
        }

        static IEnumerable<string> PatientText(JObject x)
        {
            return new[] { (string)x["last_name"], (string)x["name"], (string)x["paternal_name"], (string)x["phone"], (string)x["email"] };
        }

        static IEnumerable<string> DoctorText(JObject x)
        {
            return new[] { (string)x["last_name"], (string)x["name"], (string)x["paternal_name"], (string)x["clinic_names"] };
        }

        /// <summary>
        /// People whose names (or phone, e-mail, clinics) contain every word of the query, sorted by
        /// name, one page (page counts from 0) of count items.
        /// </summary>
        static Reply Autocomplete(Call call, string collection, Func<JObject, IEnumerable<string>> text)
        {
            var words = ((string)call.Data["query"] ?? string.Empty)
                .Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            var count = call.Data.Value<int?>("count") ?? 20;
            var page = call.Data.Value<int?>("page") ?? 0;

            var found = call.State.Get(collection)
                .Where(x => !x.Value<bool>("deleted"))
                .Where(x => words.All(word => text(x).Any(field => field != null && field.IndexOf(word, StringComparison.OrdinalIgnoreCase) >= 0)))
                .OrderBy(x => (string)x["last_name"]).ThenBy(x => (string)x["name"])
                .Skip(Math.Max(page, 0) * count)
                .Take(count);
            return Reply.Ok(new JObject { [collection] = new JArray(found.Select(x => x.DeepClone())) });
        }

        /// <summary>
        /// Of the people the app holds (id and its "updated"), those changed on the server since.
        /// </summary>
        static Reply Actualize(Call call, string collection, string listName)
        {
            var changed = new List<JToken>();
            foreach (var info in (call.Data[listName] as JArray ?? new JArray()).OfType<JObject>())
            {
                var item = call.State.Find(collection, (string)info["id"]);
                if (item != null && item.Value<long>("updated") > (info.Value<long?>("updated") ?? 0))
                {
                    changed.Add(item.DeepClone());
                }
            }

            return Reply.Ok(new JObject { [collection] = new JArray(changed) });
        }

        static Reply ByIds(Call call, string collection)
        {
            var ids = (call.Data["ids"] as JArray ?? new JArray()).Select(x => (string)x).Distinct();
            var found = ids.Select(id => call.State.Find(collection, id)).Where(x => x != null);
            return Reply.Ok(new JObject { [collection] = new JArray(found.Select(x => x.DeepClone())) });
        }

        /// <summary>
        /// Creates the patient or changes the fields sent; answers the new "updated".
        /// </summary>
        static Reply SavePatient(Call call)
        {
            var id = (string)call.Data["id"];
            if (string.IsNullOrEmpty(id))
            {
                return Reply.Error("invalid_data");
            }

            var patient = call.State.Find("patients", id);
            if (patient == null)
            {
                patient = new JObject { ["id"] = id };
                call.State.Get("patients").Add(patient);
            }

            foreach (var property in call.Data.Properties().Where(x => x.Name != "id" && x.Name != "updated"))
            {
                patient[property.Name] = property.Value.DeepClone();
            }

            call.State.Touch(patient);
            return Reply.Updated(patient.Value<long>("updated"));
        }
    }
}
