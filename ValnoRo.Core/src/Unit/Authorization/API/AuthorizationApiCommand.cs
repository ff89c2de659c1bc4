/*
 * Authorization API commands, each pairing an integer value with a name.
 */
using ValnoRo.Core.Unit.Network.Models;

namespace ValnoRo.Core.Unit.Authorization.API
{
    internal sealed class AuthorizationApiCommand : TypesafeEnum
    {
        /// <summary>
        /// A private constructor keeps Login the only instance.
        /// </summary>
        private AuthorizationApiCommand(int value, string name) : base(value, name) { }

        public static readonly AuthorizationApiCommand Login = new AuthorizationApiCommand(1, "login");
    }
}
