// Replacement for the app's real back end (not to be had here): callouts (CalloutsApiCommand) and the
// update_callout socket message.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace ValnoRo.Server.Handlers
{
    public static class CalloutHandlers
    {
        public const string Type = "404";

        /// <summary>
        /// CalloutStatusEnum.Finished.
        /// </summary>
        const int Finished = 3;

        /// <summary>
        /// OrderTypes.Repeat: not counted into a callout's total.
        /// </summary>
        const int RepeatOrder = 2;

        public static void Register(Dispatcher dispatcher)
        {
            dispatcher.Add(Type, "get_updated_callouts", Access.Session, GetUpdated);
            dispatcher.Add(Type, "edit_callout_services", Access.Session, EditServices);
            dispatcher.Add(Type, "delete_order_from_callout", Access.Session, DeleteOrder);
            dispatcher.Add(Type, "add_order_to_callout", Access.Session, AddOrder);
            dispatcher.Add(Type, "close_callout", Access.Session, Close);
        }

        /// <summary>
        /// Callouts of the user's department changed after last_updated_after (deleted ones too,
        /// flagged), in the GetCallout shape.
        /// </summary>
        static Reply GetUpdated(Call call)
        {
            var department = (string)call.Profile?["department_id"];
            var callouts = call.State.UpdatedAfter(
                call.State.Get("callouts").Where(x => (string)x["department_id"] == department),
                call.Data.Value<long?>("last_updated_after") ?? 0,
                call.Data.Value<int?>("count") ?? 0);
            return Reply.Ok(new JObject { ["callouts"] = new JArray(callouts.Select(x => x.DeepClone())) });
        }

        static Reply EditServices(Call call)
        {
            var callout = call.State.Find("callouts", (string)call.Data["id"]);
            if (callout == null || callout.Value<bool>("deleted"))
            {
                return Reply.Error("callout_not_found");
            }

            callout["service_ids"] = new JArray((call.Data["service_ids"] as JArray ?? new JArray()).Select(x => (string)x));
            return Changed(call, callout);
        }

        /// <summary>
        /// Takes the order out of the callout and marks it deleted.
        /// </summary>
        static Reply DeleteOrder(Call call)
        {
            var callout = call.State.Find("callouts", (string)call.Data["callout_id"]);
            if (callout == null || callout.Value<bool>("deleted"))
            {
                return Reply.Error("callout_not_found");
            }

            var orderId = (string)call.Data["order_id"];
            var orderIds = OrderIds(callout);
            if (!orderIds.Remove(orderId))
            {
                return Reply.Error("order_not_found");
            }

            callout["order_ids"] = new JArray(orderIds);
            var order = call.State.Find("orders", orderId);
            var removed = new List<JObject>();
            if (order != null)
            {
                order["deleted"] = true;
                call.State.Touch(order);
                removed.Add(order);
                OrderHandlers.PushOrder(call, order);
            }

            return Changed(call, callout, removed);
        }

        /// <summary>
        /// Stores the order sent (new or changed) and links it to the callout.
        /// </summary>
        static Reply AddOrder(Call call)
        {
            var callout = call.State.Find("callouts", (string)call.Data["id"]);
            if (callout == null || callout.Value<bool>("deleted"))
            {
                return Reply.Error("callout_not_found");
            }

            if (!(call.Data["order"] is JObject sent) || string.IsNullOrEmpty((string)sent["id"]))
            {
                return Reply.Error("invalid_data");
            }

            var order = OrderHandlers.Store(call, sent);
            var orderIds = OrderIds(callout);
            if (!orderIds.Contains((string)order["id"]))
            {
                orderIds.Add((string)order["id"]);
                callout["order_ids"] = new JArray(orderIds);
            }

            OrderHandlers.PushOrder(call, order);
            return Changed(call, callout);
        }

        static Reply Close(Call call)
        {
            var callout = call.State.Find("callouts", (string)call.Data["id"]);
            if (callout == null || callout.Value<bool>("deleted"))
            {
                return Reply.Error("callout_not_found");
            }

            callout["status"] = Finished;
            callout["execution_date_time"] = call.Data["execution_date_time"];
            callout["payment_type"] = call.Data["payment_type"];
            return Changed(call, callout);
        }

        /// <summary>
        /// Recounts the totals, stamps the callout, pushes update_callout and answers its stamp.
        /// </summary>
        static Reply Changed(Call call, JObject callout, List<JObject> removedOrders = null)
        {
            Recount(call.State, callout);
            call.State.Touch(callout);
            PushCallout(call, callout, removedOrders);
            return Reply.Updated(callout.Value<long>("updated"));
        }

        public static List<string> OrderIds(JObject callout)
        {
            return (callout["order_ids"] as JArray ?? new JArray()).Select(x => (string)x).ToList();
        }

        /// <summary>
        /// Orders total: amounts of the callout's orders that are not repeats; services total: each
        /// service's price in the callout's department (its default price where the department has
        /// none).
        /// </summary>
        public static void Recount(ServerState state, JObject callout)
        {
            var ordersTotal = OrderIds(callout)
                .Select(id => state.Find("orders", id))
                .Where(x => x != null && !x.Value<bool>("deleted") && x.Value<int>("order_type") != RepeatOrder)
                .Sum(x => x.Value<double>("amount"));

            var department = (string)callout["department_id"];
            var servicesTotal = (callout["service_ids"] as JArray ?? new JArray())
                .Select(x => (string)x)
                .Sum(serviceId =>
                {
                    var info = state.Get("department_service_info").FirstOrDefault(x =>
                        (string)x["service_id"] == serviceId && (string)x["department_id"] == department && !x.Value<bool>("deleted"));
                    return info?.Value<double>("price") ?? state.Find("services", serviceId)?.Value<double>("default_price") ?? 0;
                });

            callout["orders_total_amount"] = ordersTotal;
            callout["services_total_amount"] = servicesTotal;
            callout["total_amount"] = ordersTotal + servicesTotal;
        }

        /// <summary>
        /// The update_callout message: the callout in the SetCallout shape, with its orders in full
        /// (and those just taken out of it, flagged deleted).
        /// </summary>
        public static void PushCallout(Call call, JObject callout, IEnumerable<JObject> removedOrders = null)
        {
            var message = (JObject)callout.DeepClone();
            message.Remove("order_ids");
            var orders = OrderIds(callout).Select(id => call.State.Find("orders", id)).Where(x => x != null)
                .Concat(removedOrders ?? Enumerable.Empty<JObject>())
                .Select(OrderHandlers.Complete);
            message["orders"] = new JArray(orders);
            call.Push(Type, "update_callout", message);
        }

        /// <summary>
        /// The callouts an order belongs to.
        /// </summary>
        public static IEnumerable<JObject> OfOrder(ServerState state, string orderId)
        {
            return state.Get("callouts").Where(x => OrderIds(x).Contains(orderId));
        }
    }
}
