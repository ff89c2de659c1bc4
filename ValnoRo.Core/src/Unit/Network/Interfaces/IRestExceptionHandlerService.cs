/*
 * Turns an HTTP status code into a string.
 */
using System.Net;

namespace ValnoRo.Core.Unit.Network.Interfaces
{
    interface IRestExceptionHandlerService
    {
        string Handle(HttpStatusCode status);
    }
}
