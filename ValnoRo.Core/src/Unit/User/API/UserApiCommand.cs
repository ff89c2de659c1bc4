/*
 * Defines a fixed set of user API commands, each pairing an integer value with a request name
 * string.
 */
using ValnoRo.Core.Unit.Network.Models;


namespace ValnoRo.Core.Unit.User.API
{
    sealed class UserApiCommand : TypesafeEnum
    {
        public UserApiCommand(int value, string name) : base(value, name) {}
        public static readonly ValnoRo.Core.Unit.User.API.UserApiCommand GetProfile = new ValnoRo.Core.Unit.User.API.UserApiCommand(1, "get_mobile_profile");

    }

}
