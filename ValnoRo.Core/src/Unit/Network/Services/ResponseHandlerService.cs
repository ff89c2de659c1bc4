/*
 * Reads server status values. CheckResponse reports whether a response status's error part equals
 * Success, and CheckUnauthorizedResponse maps an unauthorized status message to a logout reason.
 */
using ValnoRo.Core.Common.Enums;
using ValnoRo.Core.Unit.Network.Enums;
using ValnoRo.Core.Unit.Network.Interfaces;
using ValnoRo.Core.Unit.Network.Models;

namespace ValnoRo.Core.Unit.Network.Services
{
    internal class ResponseHandlerService : IResponseHandlerService
    {
        public bool CheckResponse(ServerResponse response)
        {
            if (response.Status.GetStatusCodeErrorPart == ResponseStatus.Success)
            {
                return true;
            }

            return false;
        }

        public LogoutType CheckUnauthorizedResponse(ServerStatus status)
        {
            // Any message other than exactly invalid_credentials, including null or an unknown
            // value, is mapped to InvalidActivation.
            if (status.Message == "invalid_credentials")
            {
                return LogoutType.InvalidCredentials;
            }
            return LogoutType.InvalidActivation;
        }
    }
}
