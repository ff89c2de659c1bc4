/*
 * Holds a raw JWT together with its decoded payload and reports whether it is still usable. The
 * constructor decodes the token, so a malformed token throws there, and reads the exp claim once.
 * IsValid later compares that stored value with the clock.
 */
using System.Collections.Generic;
using ValnoRo.Core.Unit.Network.Extensions;

namespace ValnoRo.Core.Unit.Network.Models
{
    public class JWToken
    {
        private int? _exp;

        public JWToken(string token)
        {
            Token = token;
            Payload = Token.DecodeToObject<Dictionary<string, object>>();
            _exp = ParseExperation(Payload);
        }

        /// <summary>
        /// Token
        /// </summary>
        public string Token { get; private set; }

        /// <summary>
        /// Payload of token
        /// </summary>
        public Dictionary<string, object> Payload { get; private set; }

        /// <summary>
        /// True if payload has no experation value or time is not ellapsed
        /// </summary>
        public bool IsValid
        {
            get
            {
                // A token with no usable exp claim is treated as never expiring.
                if (!_exp.HasValue)
                    return true;

                // IsExpired adds 20 seconds to the current Unix time, so a token with exp 1000
                // counts as invalid from second 980 onward.
                return !_exp.Value.IsExpired();
            }
        }

        private int? ParseExperation(Dictionary<string, object> payload)
        {
            if (!payload.ContainsKey("exp") || payload["exp"] == null)
                return null;
            // exp is parsed from its string form. A fractional value such as 12.5, or one beyond
            // int range, gives null.
            if (!int.TryParse(payload["exp"].ToString(), out int result))
                return null;

            return result;
        }
    }
}
