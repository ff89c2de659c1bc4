// Replacement for the app's real back end (not to be had here): activation, sign-in, push token and
// the user's profile (ActivationApiCommand, AuthorizationApiCommand, DevicePushApiCommand,
// UserApiCommand).
using System.Linq;
using Newtonsoft.Json.Linq;

namespace ValnoRo.Server.Handlers
{
    public static class AccountHandlers
    {
        public static void Register(Dispatcher dispatcher)
        {
            dispatcher.Add("100", "activation", Access.Public, Activate);
            dispatcher.Add("200", "login", Access.Device, Login);
            dispatcher.Add("300", "set_push_token", Access.Session, SetPushToken);
            dispatcher.Add("300", "get_mobile_profile", Access.Session, GetProfile);
        }

        /// <summary>
        /// A seeded code activates the first device that sends it (and that device again later);
        /// the answer is the device's timeless token, which replaces any it had before.
        /// </summary>
        static Reply Activate(Call call)
        {
            var code = (string)call.Data["code"];
            var deviceId = (string)call.Data["device_id"];
            var activation = call.State.Get("activation_codes").FirstOrDefault(x => (string)x["code"] == code);
            if (string.IsNullOrEmpty(code) || string.IsNullOrEmpty(deviceId) || activation == null)
            {
                return Reply.Unauthorized("invalid_activation");
            }

            var boundDevice = (string)activation["device_id"];
            if (!string.IsNullOrEmpty(boundDevice) && boundDevice != deviceId)
            {
                return Reply.Unauthorized("invalid_activation");
            }

            activation["device_id"] = deviceId;
            activation["device_type"] = call.Data["device_type"];
            foreach (var old in call.State.DeviceTokens.Where(x => x.Value == deviceId).Select(x => x.Key).ToList())
            {
                call.State.DeviceTokens.Remove(old);
            }

            return Reply.Ok(new JObject { ["token"] = call.State.NewDeviceToken(deviceId) });
        }

        /// <summary>
        /// Sent with the device's timeless token; a known login and its password get a session
        /// token.
        /// </summary>
        static Reply Login(Call call)
        {
            var login = (string)call.Data["login"];
            var password = (string)call.Data["password"];
            var user = call.State.Get("users").FirstOrDefault(x => (string)x["login"] == login);
            if (user == null || string.IsNullOrEmpty(login) || (string)user["password"] != password)
            {
                return Reply.Unauthorized("invalid_credentials");
            }

            return Reply.Ok(new JObject { ["token"] = call.State.IssueSessionToken((string)user["id"], call.DeviceId) });
        }

        static Reply SetPushToken(Call call)
        {
            var pushTokens = call.State.Get("push_tokens");
            pushTokens.RemoveAll(x => (string)x["user_id"] == call.UserId);
            pushTokens.Add(new JObject
            {
                ["user_id"] = call.UserId,
                ["device_type"] = call.Data["device_type"],
                ["pushtoken"] = call.Data["pushtoken"]
            });
            return Reply.Ok();
        }

        static Reply GetProfile(Call call)
        {
            var profile = (JObject)call.Profile?.DeepClone() ?? new JObject();
            profile["id"] = call.UserId;
            return Reply.Ok(profile);
        }
    }
}
