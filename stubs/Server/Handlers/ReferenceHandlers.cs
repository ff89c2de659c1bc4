// Replacement for the app's real back end (not to be had here): the reference data the app syncs by
// "updated since" (ServicesApiCommand, ServiceCategoriesApiCommand, MaterialsApiCommand,
// MaterialCategoriesApiCommand, DiscountsApiCommand).
using System.Linq;
using Newtonsoft.Json.Linq;

namespace ValnoRo.Server.Handlers
{
    public static class ReferenceHandlers
    {
        public static void Register(Dispatcher dispatcher)
        {
            Add(dispatcher, "SERVICE_SERVICE_INFO", "get_updated_services", "services", "services");
            Add(dispatcher, "SERVICE_SERVICE_INFO", "get_updated_department_services_info", "department_service_info", "department_service_info");
            Add(dispatcher, "SERVICE_INFO_V2", "get_updated_service_categories", "service_categories", "service_categories");
            Add(dispatcher, "311", "get_updated_materials", "materials", "materials");
            Add(dispatcher, "314", "get_updated_material_categories", "material_categories", "material_categories");
            Add(dispatcher, "315", "get_updated_discounts", "discounts", "discounts");
        }

        /// <summary>
        /// The collection's items changed after last_updated_after (deleted ones too, flagged),
        /// oldest change first, at most count, under the given key.
        /// </summary>
        static void Add(Dispatcher dispatcher, string type, string command, string collection, string key)
        {
            dispatcher.Add(type, command, Access.Session, call =>
            {
                var items = call.State.UpdatedAfter(
                    call.State.Get(collection),
                    call.Data.Value<long?>("last_updated_after") ?? 0,
                    call.Data.Value<int?>("count") ?? 0);
                return Reply.Ok(new JObject { [key] = new JArray(items.Select(x => x.DeepClone())) });
            });
        }
    }
}
