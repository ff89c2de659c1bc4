/*
 * Builds the header dictionary for authenticated calls from either a JWToken or a raw token
 * string. Both overloads return an empty dictionary when the token is null or empty, because the
 * thrown exception is caught and ignored. Otherwise the dictionary holds one entry, keyed by
 * SettingUriData.SecureHeader, whose value is the raw token.
 */
using System;
using System.Collections.Generic;
using ValnoRo.Core.Settings;
using ValnoRo.Core.Unit.Network.Models;

namespace ValnoRo.Core.Unit.Network.Extensions
{
    internal static class ServerHeaderExtensions
    {
        public static Dictionary<string, string> GetServerHeaders(this JWToken token)
        {
            var result = new Dictionary<string, string>();
            try
            {
                // A null JWToken also ends here through the caught exception, so this method never
                // throws to its caller.
                if (string.IsNullOrEmpty(token.Token)) throw new Exception("token is empty");
                result.Add(SettingUriData.SecureHeader, token.Token);
            }
            catch (Exception)
            {

            }

            return result;
        }

        public static Dictionary<string, string> GetServerHeaders(this string token)
        {
            var result = new Dictionary<string, string>();
            try
            {
                if (string.IsNullOrEmpty(token)) throw new Exception("token is empty");
                result.Add(SettingUriData.SecureHeader, token);
            }
            catch (Exception)
            {

            }

            return result;
        }
    }
}
