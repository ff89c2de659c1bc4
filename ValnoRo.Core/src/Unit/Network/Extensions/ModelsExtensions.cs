/*
 * Treats a server message as a reply to an earlier request when it carries a non-empty origin id.
 */
using ValnoRo.Core.Unit.Network.Models;

namespace ValnoRo.Core.Unit.Network.Extensions
{
    public static class ModelsExtensions
    {
        public static bool IsResponse(this ServerResponseData message)
        {
            return !string.IsNullOrEmpty(message.OriginUuid);
        }
    }
}
