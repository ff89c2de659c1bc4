using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;

namespace ValnoRo.Core.Unit.Network.Extensions
{
    public static class JWTExtensions
    {
        private static byte[] Base64UrlDecode(string input)
        {
            var output = input;
            output = output.Replace('-', '+'); // 62nd char of encoding
            output = output.Replace('_', '/'); // 63rd char of encoding
            // Restores padding removed by base64url. Length 3 gains one "=" and length 2 gains
            // two. Length % 4 == 1 cannot be valid and throws.
            switch (output.Length % 4) // Pad with trailing '='s
            {
                case 0: break; // No pad chars in this case
                case 2:
                    output += "==";
                    break; // Two pad chars
                case 3:
                    output += "=";
                    break;  // One pad char
                default: throw new Exception("Illegal base64url string!");
            }
            var converted = Convert.FromBase64String(output); // Standard base64 decoder
            return converted;
        }

        /// <summary>
        /// Generic GetString
        /// </summary>
        private static string GetString(byte[] bytes)
        {
            if (bytes == null)
            {
                throw new ArgumentNullException(nameof(bytes));
            }

            return Encoding.UTF8.GetString(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Decode string and exclude signature
        /// </summary>
        public static string Decode(this string token)
        {
            // Only the middle, payload part is decoded. The header and the signature are not read.
            var parts = token.Split(new[] { '.' });
            if (parts.Length != 3)
            {
                throw new ArgumentException("Token must consist from 3 delimited by dot parts");
            }
            return GetString(Base64UrlDecode(parts[1]));
        }

        /// <summary>
        /// Decode to object
        /// </summary>
        public static object DecodeToObject(this string token)
        {
            // The non-generic overload always yields a string-keyed dictionary, typed as object.
            return JsonConvert.DeserializeObject<Dictionary<string, object>>(token.Decode());
            
        }

        public static T DecodeToObject<T>(this string token)
        {
            return JsonConvert.DeserializeObject<T>(token.Decode());
        }

        /// <summary>
        /// Is Token Expired
        /// </summary>
        public static bool IsExpired(this int exp)
        {
            // Adds 20 seconds, so a token counts as expired shortly before exp. For example, exp
            // 1000 with now at 980.4 rounds to 1000, which is already expired.
            var nowInSec = Math.Round((DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds + 20);
            return nowInSec >= exp;
        }
    }
}
