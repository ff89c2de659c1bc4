/*
 * Device push API commands, each an integer value paired with a name.
 */
using ValnoRo.Core.Unit.Network.Models;

namespace ValnoRo.Core.Unit.Authorization.API
{
    internal sealed class DevicePushApiCommand : TypesafeEnum
    {
        /// <summary>
        /// Unlike the authorization command's constructor, this one is public, so other code can
        /// create further instances.
        /// </summary>
        public DevicePushApiCommand(int value, string name) : base(value, name) { }

        public static readonly DevicePushApiCommand RegisterDevice = new DevicePushApiCommand(1, "set_push_token");
    }
}
