/*
 * Holds a saved login and password and turns them into the AuthorizationData request body used for
 * logging in.
 */
using ValnoRo.Core.Unit.Authorization.DTO;

namespace ValnoRo.Core.Unit.Authorization.Models
{
    public class Credentials
    {
        public string Login;
        public string Password;

        public AuthorizationData ToLoginData()
        {
            return new AuthorizationData(Login, Password);
        }
    }
}
