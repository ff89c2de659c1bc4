/*
 * Sends commands to the public REST endpoint through IRestClientService instead of the
 * authenticated client. Each method wraps the payload in a ServerRequest with a fresh id and posts
 * it to SettingUriData.PublicRestUri. It reports failure when the post fails or when the response
 * handler rejects the reply. Unlike the private service, it never requests a logout and never
 * queues requests offline, and a failed post carries an empty message.
 */
using System.Threading.Tasks;
using ValnoRo.Core.Common.Models;
using ValnoRo.Core.Settings;
using ValnoRo.Core.Unit.Network.Enums;
using ValnoRo.Core.Unit.Network.Factories;
using ValnoRo.Core.Unit.Network.Interfaces;
using ValnoRo.Core.Unit.Network.Models;
using ValnoRo.Core.Unit.Network.Rest.Interfaces;

namespace ValnoRo.Core.Unit.Network.Rest.Services
{
    internal class PublicRestApiService : IPublicRestApiService
    {
        private readonly IRestClientService _restClientService;

        private readonly IResponseHandlerService _responseHandler;

        public PublicRestApiService(
            IRestClientService restClientService,
            IResponseHandlerService responseHandler)
        {
            _restClientService = restClientService;
            _responseHandler = responseHandler;
        }

        /// <summary>
        /// Used when the caller passes a null or empty apiVersion.
        /// </summary>
        public string ApiVersion { get { return "1"; } }

        public async Task<TryApiResult<ResponseStatus>> TryPostAsync<TRequest>(TRequest request, string type, string command, string apiVersion = "")
        {
            var serverRequest = ServerRequestsFactory.CreateServerRestRequest(
                type,
                string.IsNullOrEmpty(apiVersion) ? ApiVersion : apiVersion,
                command,request);
            var result = await _restClientService.PostAsync<ServerRequest, ServerResponse>(serverRequest, SettingUriData.PublicRestUri).ConfigureAwait(false);
            // No response exists to read here, so the failure message is empty.
            if(!result.OperationSucceeded) return TryApiResult.Unsucceed<ResponseStatus>("");

            var messageOperation = result.Result.Status.Message;
            // A rejected reply surfaces the server's status message, whatever the status code.
            if(!_responseHandler.CheckResponse(result.Result)) return TryApiResult.Unsucceed<ResponseStatus>(messageOperation);

            // On success the value is the status code converted to ResponseStatus.
            return TryApiResult.Create<ResponseStatus>(true,result.Result.Status.GetStatusCodeErrorPart,messageOperation);
        }

        public async Task<TryApiResult<TResponse>> TryPostAsync<TRequest, TResponse>(TRequest request, string type, string command, string apiVersion = "")
            where TResponse : class
        {
            var serverRequest = ServerRequestsFactory.CreateServerRestRequest(
                type,
                string.IsNullOrEmpty(apiVersion) ? ApiVersion : apiVersion,
                command,
                request);

            // Read as ServerResponseData so that its data object can be mapped onto TResponse.
            var result = await _restClientService.PostAsync<ServerRequest, ServerResponseData>(serverRequest, SettingUriData.PublicRestUri).ConfigureAwait(false);
            if(!result.OperationSucceeded) return TryApiResult.Unsucceed<TResponse>("");

            var messageOperation = result.Result.Status.Message;
            if(!_responseHandler.CheckResponse(result.Result)) return TryApiResult.Unsucceed<TResponse>(messageOperation);

            // ToObject converts the raw JSON data into TResponse with Json.NET's default
            // serializer.
            return TryApiResult.Create<TResponse>(true, result.Result.Data.ToObject<TResponse>(),messageOperation);
        }
    }
}
