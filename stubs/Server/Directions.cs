// Replacement for the app's real back end (not to be had here): the route the map asks for, drawn
// through the points it sends (the callouts' own coordinates), in their order.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace ValnoRo.Server
{
    public static class Directions
    {
        /// <summary>
        /// The answer to GET /directions?origin=lat,lng&amp;destination=lat,lng[&amp;waypoints=a|b],
        /// in the shape of the directions web service: one route whose overview polyline joins the
        /// points. Null when a point does not parse.
        /// </summary>
        public static JObject Route(string origin, string destination, string waypoints)
        {
            var texts = new List<string> { origin };
            if (!string.IsNullOrEmpty(waypoints))
            {
                texts.AddRange(waypoints.Split('|'));
            }

            texts.Add(destination);

            var points = new List<(double Lat, double Lng)>();
            foreach (var text in texts)
            {
                var parts = text?.Split(',');
                if (parts == null || parts.Length != 2
                    || !double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var lat)
                    || !double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var lng))
                {
                    return null;
                }

                points.Add((lat, lng));
            }

            return new JObject
            {
                ["status"] = "OK",
                ["routes"] = new JArray(new JObject
                {
                    ["overview_polyline"] = new JObject { ["points"] = Encode(points) }
                })
            };
        }

        /// <summary>
        /// The encoded-polyline format: coordinates scaled by 1e5, each one the zigzag-signed
        /// difference to the point before, in 5-bit chunks offset by 63.
        /// </summary>
        public static string Encode(IEnumerable<(double Lat, double Lng)> points)
        {
            var result = new StringBuilder();
            long lastLat = 0, lastLng = 0;
            foreach (var point in points)
            {
                var lat = (long)Math.Round(point.Lat * 1e5);
                var lng = (long)Math.Round(point.Lng * 1e5);
                EncodeValue(lat - lastLat, result);
                EncodeValue(lng - lastLng, result);
                lastLat = lat;
                lastLng = lng;
            }

            return result.ToString();
        }

        static void EncodeValue(long value, StringBuilder result)
        {
            var shifted = value < 0 ? ~(value << 1) : value << 1;
            while (shifted >= 0x20)
            {
                result.Append((char)((0x20 | (shifted & 0x1f)) + 63));
                shifted >>= 5;
            }

            result.Append((char)(shifted + 63));
        }
    }
}
