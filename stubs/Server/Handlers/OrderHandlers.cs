// Replacement for the app's real back end (not to be had here): orders and preanalytics
// (OrderApiCommand), payments (PaymentApiCommand) and the update_order socket message.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace ValnoRo.Server.Handlers
{
    public static class OrderHandlers
    {
        /// <summary>
        /// The order commands are sent with ResponseStatus.Authorized's name as their type.
        /// </summary>
        public const string Type = "Authorized";

        /// <summary>
        /// OrderStatus values.
        /// </summary>
        const int ProceededOrder = 2;
        const int BarcodeFix = 4;

        public static void Register(Dispatcher dispatcher)
        {
            dispatcher.Add(Type, "get_updated_orders", Access.Session, GetUpdated);
            dispatcher.Add(Type, "save_order", Access.Session, Save);
            dispatcher.Add(Type, "proceed_order", Access.Session, Proceed);
            dispatcher.Add(Type, "delete_order", Access.Session, Delete);
            dispatcher.Add(Type, "update_order_barcode", Access.Session, UpdateBarcode);
            dispatcher.Add(Type, "preanalytics", Access.Session, Preanalytics);
            dispatcher.Add("PAYMENT_SERVICE", "add_payment", Access.Session, AddPayment);
        }

        static Reply GetUpdated(Call call)
        {
            var department = (string)call.Profile?["department_id"];
            var orders = call.State.UpdatedAfter(
                call.State.Get("orders").Where(x => (string)x["department_id"] == department),
                call.Data.Value<long?>("last_updated_after") ?? 0,
                call.Data.Value<int?>("count") ?? 0);
            return Reply.Ok(new JObject { ["orders"] = new JArray(orders.Select(Complete)) });
        }

        static Reply Save(Call call)
        {
            if (string.IsNullOrEmpty((string)call.Data["id"]))
            {
                return Reply.Error("invalid_data");
            }

            var order = Store(call, call.Data);
            OrderChanged(call, order);
            return Reply.Updated(order.Value<long>("updated"));
        }

        /// <summary>
        /// Sends the order to the lab. A barcode that is not 8 or 10 digits, or that another order
        /// already has, parks the order in BarcodeFix and answers invalid_barcode.
        /// </summary>
        static Reply Proceed(Call call)
        {
            if (string.IsNullOrEmpty((string)call.Data["id"]))
            {
                return Reply.Error("invalid_data");
            }

            var valid = IsBarcodeValid(call.State, (string)call.Data["id"], call.Data.Value<long?>("barcode") ?? 0);
            var order = Store(call, call.Data);
            order["status"] = valid ? ProceededOrder : BarcodeFix;
            OrderChanged(call, order);
            return valid ? Reply.Updated(order.Value<long>("updated")) : Reply.Error("invalid_barcode");
        }

        static Reply Delete(Call call)
        {
            var order = call.State.Find("orders", (string)call.Data["order_id"]);
            if (order == null)
            {
                return Reply.Error("order_not_found");
            }

            order["deleted"] = true;
            call.State.Touch(order);
            PushOrder(call, order);
            foreach (var callout in CalloutHandlers.OfOrder(call.State, (string)order["id"]).ToList())
            {
                callout["order_ids"] = new JArray(CalloutHandlers.OrderIds(callout).Where(x => x != (string)order["id"]));
                CalloutHandlers.Recount(call.State, callout);
                call.State.Touch(callout);
                CalloutHandlers.PushCallout(call, callout, new[] { order });
            }

            return Reply.Ok();
        }

        static Reply UpdateBarcode(Call call)
        {
            var order = call.State.Find("orders", (string)call.Data["order_id"]);
            if (order == null || order.Value<bool>("deleted"))
            {
                return Reply.Error("order_not_found");
            }

            var barcode = call.Data.Value<long?>("barcode") ?? 0;
            if (!IsBarcodeValid(call.State, (string)order["id"], barcode))
            {
                order["status"] = BarcodeFix;
                call.State.Touch(order);
                PushOrder(call, order);
                return Reply.Error("invalid_barcode");
            }

            order["barcode"] = barcode;
            if (order.Value<int>("status") == BarcodeFix)
            {
                order["status"] = ProceededOrder;
            }

            call.State.Touch(order);
            PushOrder(call, order);
            return Reply.Updated(order.Value<long>("updated"));
        }

        /// <summary>
        /// The questions and tubes the given services need, from the seed's "preanalytics" (one
        /// entry per service code): questions once each, tubes once each with the largest quantity
        /// any service asks for. Ids are left for the app to give.
        /// </summary>
        static Reply Preanalytics(Call call)
        {
            var codes = (call.Data["service_codes"] as JArray ?? new JArray()).Select(x => (string)x).ToList();
            var entries = call.State.Get("preanalytics").Where(x => codes.Contains((string)x["service_code"])).ToList();

            var questions = entries.SelectMany(x => x["questions"] as JArray ?? new JArray()).OfType<JObject>()
                .GroupBy(x => x.Value<int>("ext_id"))
                .Select(x => new JObject
                {
                    ["id"] = null,
                    ["ext_id"] = x.Key,
                    ["question"] = x.First()["question"],
                    ["answer"] = null,
                    ["info_only"] = x.First().Value<bool>("info_only")
                });
            var tubes = entries.SelectMany(x => x["tubes"] as JArray ?? new JArray()).OfType<JObject>()
                .GroupBy(x => x.Value<int>("ext_id"))
                .Select(x => new JObject
                {
                    ["id"] = null,
                    ["ext_id"] = x.Key,
                    ["name"] = x.First()["name"],
                    ["color"] = x.First()["color"],
                    ["quantity"] = x.Max(t => t.Value<int>("quantity"))
                });

            return Reply.Ok(new JObject { ["questions"] = new JArray(questions), ["tubes"] = new JArray(tubes) });
        }

        /// <summary>
        /// Keeps the payment (a payment sent again, e.g. from the offline queue, replaces itself).
        /// </summary>
        static Reply AddPayment(Call call)
        {
            var id = (string)call.Data["id"];
            if (string.IsNullOrEmpty(id))
            {
                return Reply.Error("invalid_data");
            }

            var payments = call.State.Get("payments");
            payments.RemoveAll(x => (string)x["id"] == id);
            var payment = (JObject)call.Data.DeepClone();
            payment["user_id"] = payment["user_id"] ?? call.UserId;
            call.State.Touch(payment);
            payments.Add(payment);
            return Reply.Updated(payment.Value<long>("updated"));
        }

        /// <summary>
        /// Stores the order as sent, in place of the one with its id, stamped and not deleted.
        /// </summary>
        public static JObject Store(Call call, JObject sent)
        {
            var order = (JObject)sent.DeepClone();
            order["deleted"] = false;
            var orders = call.State.Get("orders");
            var index = orders.FindIndex(x => (string)x["id"] == (string)order["id"]);
            if (index >= 0)
            {
                orders[index] = order;
            }
            else
            {
                orders.Add(order);
            }

            call.State.Touch(order);
            return order;
        }

        /// <summary>
        /// Pushes the order, and its callouts with their new totals.
        /// </summary>
        static void OrderChanged(Call call, JObject order)
        {
            PushOrder(call, order);
            foreach (var callout in CalloutHandlers.OfOrder(call.State, (string)order["id"]).ToList())
            {
                CalloutHandlers.Recount(call.State, callout);
                call.State.Touch(callout);
                CalloutHandlers.PushCallout(call, callout);
            }
        }

        public static void PushOrder(Call call, JObject order)
        {
            call.Push(Type, "update_order", Complete(order));
        }

        /// <summary>
        /// A copy of the order with its lists present (empty where it has none).
        /// </summary>
        public static JObject Complete(JObject order)
        {
            var copy = (JObject)order.DeepClone();
            foreach (var list in new[] { "orders_services", "questions", "tubes" })
            {
                if (!(copy[list] is JArray))
                {
                    copy[list] = new JArray();
                }
            }

            return copy;
        }

        static bool IsBarcodeValid(ServerState state, string orderId, long barcode)
        {
            var digits = barcode.ToString().Length;
            if (barcode <= 0 || (digits != 8 && digits != 10))
            {
                return false;
            }

            return !state.Get("orders").Any(x => (string)x["id"] != orderId && !x.Value<bool>("deleted") && x.Value<long?>("barcode") == barcode);
        }
    }
}
