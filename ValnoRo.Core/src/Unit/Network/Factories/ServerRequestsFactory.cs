/*
 * Gives services one place to build a ServerRequest; a null guid makes the request generate a
 * fresh id.
 */
using ValnoRo.Core.Unit.Network.Models;

namespace ValnoRo.Core.Unit.Network.Factories
{
    public class ServerRequestsFactory
    {
        public static ServerRequest CreateServerRestRequest(string type, string apiVersion, string command, object data,
            string guid = null)
        {
            return new ServerRequest(type, apiVersion, command, data, guid);
        }
    }
}
