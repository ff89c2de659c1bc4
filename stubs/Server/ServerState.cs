// Replacement for the app's real back end (not to be had here): the server's in-memory state,
// seeded from seed.json beside the program.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ValnoRo.Server
{
    /// <summary>
    /// Everything the server knows, as JSON objects in the shapes the app reads and writes.
    /// Handlers run one at a time under <see cref="Lock"/>.
    /// </summary>
    public class ServerState
    {
        public readonly object Lock = new object();

        /// <summary>
        /// Collections of the seed, by name ("callouts", "orders", "patients", ...).
        /// </summary>
        public Dictionary<string, List<JObject>> Collections { get; } = new Dictionary<string, List<JObject>>();

        public JObject Seed { get; }

        /// <summary>
        /// Timeless tokens of activated devices: token -> device id.
        /// </summary>
        public Dictionary<string, string> DeviceTokens { get; } = new Dictionary<string, string>();

        /// <summary>
        /// Session tokens issued at sign-in and not yet expired: token id (jti) -> user id.
        /// </summary>
        public Dictionary<string, string> Sessions { get; } = new Dictionary<string, string>();

        public int TokenLifetimeSeconds { get; }

        readonly byte[] _secret = RandomNumberGenerator.GetBytes(32);
        long _lastStamp;

        public static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings
        {
            DateParseHandling = DateParseHandling.None
        };

        public ServerState(string seedPath)
        {
            Seed = (JObject)JsonConvert.DeserializeObject(File.ReadAllText(seedPath), JsonSettings);
            ResolveRelativeDates(Seed);
            TokenLifetimeSeconds = Seed.Value<int?>("token_lifetime_seconds") ?? 3600;

            foreach (var property in Seed.Properties().Where(x => x.Value is JArray))
            {
                var items = property.Value.OfType<JObject>().ToList();
                Collections[property.Name] = items;
                foreach (var item in items)
                {
                    if (item["updated"] != null)
                    {
                        _lastStamp = Math.Max(_lastStamp, item.Value<long>("updated"));
                    }
                }
            }

            // Items of the seed that carry no change stamp get one now, in seed order.
            foreach (var item in Collections.Values.SelectMany(x => x).Where(x => x["updated"] == null && x["id"] != null))
            {
                item["updated"] = NextStamp();
            }
        }

        public List<JObject> Get(string collection)
        {
            if (!Collections.TryGetValue(collection, out var items))
            {
                items = new List<JObject>();
                Collections[collection] = items;
            }

            return items;
        }

        public JObject Find(string collection, string id)
        {
            return id == null ? null : Get(collection).FirstOrDefault(x => (string)x["id"] == id);
        }

        /// <summary>
        /// A new change stamp: milliseconds since 1970, always greater than the one before, so
        /// "updated after" paging never skips or repeats an item.
        /// </summary>
        public long NextStamp()
        {
            var now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            _lastStamp = Math.Max(now, _lastStamp + 1);
            return _lastStamp;
        }

        public void Touch(JObject item)
        {
            item["updated"] = NextStamp();
        }

        /// <summary>
        /// Items changed after the stamp, oldest change first, at most count of them.
        /// </summary>
        public List<JObject> UpdatedAfter(IEnumerable<JObject> items, long after, int count)
        {
            return items.Where(x => x.Value<long>("updated") > after)
                .OrderBy(x => x.Value<long>("updated"))
                .Take(count > 0 ? count : int.MaxValue)
                .ToList();
        }

        public JObject User(string userId)
        {
            return Get("users").FirstOrDefault(x => (string)x["id"] == userId);
        }

        public JObject Profile(string userId)
        {
            return (JObject)User(userId)?["profile"];
        }

        /// <summary>
        /// A session token in JWT form (the app reads its "exp"), signed with this run's secret.
        /// </summary>
        public string IssueSessionToken(string userId, string deviceId)
        {
            var jti = Guid.NewGuid().ToString("N");
            var exp = DateTimeOffset.UtcNow.AddSeconds(TokenLifetimeSeconds).ToUnixTimeSeconds();
            var header = Base64Url(Encoding.UTF8.GetBytes("{\"alg\":\"HS256\",\"typ\":\"JWT\"}"));
            var payload = Base64Url(Encoding.UTF8.GetBytes(new JObject
            {
                ["sub"] = userId,
                ["device"] = deviceId,
                ["jti"] = jti,
                ["exp"] = exp
            }.ToString(Formatting.None)));
            Sessions[jti] = userId;
            return header + "." + payload + "." + Sign(header + "." + payload);
        }

        /// <summary>
        /// The user of a session token, or null when it is malformed, not signed here, expired or
        /// not issued by this run.
        /// </summary>
        public string CheckSessionToken(string token)
        {
            var parts = token?.Split('.');
            if (parts == null || parts.Length != 3 || Sign(parts[0] + "." + parts[1]) != parts[2])
            {
                return null;
            }

            JObject payload;
            try
            {
                payload = JObject.Parse(Encoding.UTF8.GetString(Base64UrlDecode(parts[1])));
            }
            catch (Exception)
            {
                return null;
            }

            var jti = (string)payload["jti"];
            if (jti == null || !Sessions.TryGetValue(jti, out var userId))
            {
                return null;
            }

            if (payload.Value<long>("exp") <= DateTimeOffset.UtcNow.ToUnixTimeSeconds())
            {
                Sessions.Remove(jti);
                return null;
            }

            return userId;
        }

        public string NewDeviceToken(string deviceId)
        {
            var token = Convert.ToHexString(RandomNumberGenerator.GetBytes(24)).ToLowerInvariant();
            DeviceTokens[token] = deviceId;
            return token;
        }

        string Sign(string data)
        {
            using (var hmac = new HMACSHA256(_secret))
            {
                return Base64Url(hmac.ComputeHash(Encoding.UTF8.GetBytes(data)));
            }
        }

        static string Base64Url(byte[] bytes)
        {
            return Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }

        static byte[] Base64UrlDecode(string text)
        {
            var s = text.Replace('-', '+').Replace('_', '/');
            return Convert.FromBase64String(s.PadRight(s.Length + (4 - s.Length % 4) % 4, '='));
        }

        static readonly Regex RelativeDate = new Regex(@"^([@#])today([+-]\d+)?(?:T(\d\d):(\d\d))?$");

        /// <summary>
        /// Seed values "@today+N[THH:mm]" become that local date-time as ISO text, and
        /// "#today+N[THH:mm]" its ticks (the form order times take), so the seeded day's
        /// callouts and schedules are always current.
        /// </summary>
        static void ResolveRelativeDates(JContainer token)
        {
            foreach (var value in token.DescendantsAndSelf().OfType<JValue>().Where(x => x.Type == JTokenType.String).ToList())
            {
                var match = RelativeDate.Match((string)value.Value);
                if (!match.Success)
                {
                    continue;
                }

                var date = DateTime.Today.AddDays(match.Groups[2].Success ? int.Parse(match.Groups[2].Value) : 0);
                if (match.Groups[3].Success)
                {
                    date = date.AddHours(int.Parse(match.Groups[3].Value)).AddMinutes(int.Parse(match.Groups[4].Value));
                }

                value.Replace(match.Groups[1].Value == "#"
                    ? new JValue(date.Ticks)
                    : new JValue(date.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture)));
            }
        }
    }
}
