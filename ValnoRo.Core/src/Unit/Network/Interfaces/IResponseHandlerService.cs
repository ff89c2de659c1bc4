/*
 * Declares a check that passes or fails a server response, and a mapping from a server status to a
 * logout type.
 */
using ValnoRo.Core.Common.Enums;
using ValnoRo.Core.Unit.Network.Models;

namespace ValnoRo.Core.Unit.Network.Interfaces
{
    interface IResponseHandlerService
    {
        bool CheckResponse(ServerResponse response);
        LogoutType CheckUnauthorizedResponse(ServerStatus status);
    }
}
