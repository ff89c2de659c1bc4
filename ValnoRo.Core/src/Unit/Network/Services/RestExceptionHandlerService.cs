using System.Net;
using ValnoRo.Core.Unit.Network.Interfaces;

namespace ValnoRo.Core.Unit.Network.Services
{
    /// <summary>
    /// Reports an unsuccessful HTTP answer by its status code and name.
    /// </summary>
    internal class RestExceptionHandlerService : IRestExceptionHandlerService
    {
        public string Handle(HttpStatusCode status)
        {
            return $"{(int)status} {status}";
        }
    }
}
