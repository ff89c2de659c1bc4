/*
 * Login credentials held in public fields, which Newtonsoft.Json serializes under the keys login
 * and password.
 */
using Newtonsoft.Json;

namespace ValnoRo.Core.Unit.Authorization.DTO
{
    public class AuthorizationData
    {
        [JsonProperty(PropertyName = "login")]
        public string Login;

        [JsonProperty(PropertyName = "password")]
        public string Password;

        /// <summary>
        /// Stores both values as given, including null.
        /// </summary>
        public AuthorizationData(string login, string password)
        {
            this.Login = login;
            this.Password = password;
        }
    }
}
