/*
 * Holds the token the login endpoint returns, read from the JSON field "token".
 */
using Newtonsoft.Json;

namespace ValnoRo.Core.Unit.Authorization.DTO
{
    public class AuthorizationResponse
    {
        [JsonProperty("token")]
        public string Token;
    }
}
