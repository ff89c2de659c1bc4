/*
 * Sends commands to the private REST endpoint and turns each reply into a TryApiResult. Both
 * TryPostAsync overloads follow the same path. They pick the API version, wrap the payload with
 * ServerRequestsFactory, and post it with headers built from the stored timeless token. They then
 * map a transport failure, a reply rejected by the response handler, or an accepted reply onto the
 * result. The first overload returns only the reply status, and the second converts the reply's
 * Data into TResponse.
 */
using System;
using System.Threading.Tasks;
using ValnoRo.Core.Unit.Network.Interfaces;
using ValnoRo.Core.Unit.Network.Rest.Interfaces;
using ValnoRo.Core.Common.Attributes;
using ValnoRo.Core.Common.Models;
using ValnoRo.Core.Unit.Network.Extensions;
using ValnoRo.Core.Unit.Network.Factories;
using ValnoRo.Core.Unit.Network.Enums;
using ValnoRo.Core.Unit.Network.Models;
using ValnoRo.Core.Settings;

namespace ValnoRo.Core.Unit.Network.Rest.Services
{
    [OwnSingleton]
    class AuthRestApiService : IAuthRestApiService
    {
        readonly IRestClientService _restClientService;
        readonly IResponseHandlerService _responseHandler;
        readonly ITimelessTokenService _timelessTokenService;

        public AuthRestApiService(
            IRestClientService restClientService,
            IResponseHandlerService responseHandler,
            ITimelessTokenService timelessTokenService)
        {
            _restClientService = restClientService;
            _responseHandler = responseHandler;
            _timelessTokenService = timelessTokenService;
        }

        /// <summary>
        /// Fallback used whenever a caller passes null or an empty apiVersion; for example
        /// TryPostAsync(req, t, c) sends version "1", while TryPostAsync(req, t, c, "2") sends "2".
        /// </summary>
        public string ApiVersion => "1";

        public async Task<TryApiResult<ResponseStatus>> TryPostAsync<TRequest>(
            TRequest request,
            string type,
            string command,
            string apiVersion = "")
        {
            var actualApiVersion = string.IsNullOrEmpty(apiVersion) ? ApiVersion : apiVersion;
            var extendedRequest = ServerRequestsFactory
                .CreateServerRestRequest(type, actualApiVersion, command, request);

            // The timeless token is read on every call, so a token changed through
            // TimelessTokenService applies to the next request. ConfigureAwait(false) means the
            // rest of the method may run off the caller's synchronization context.
            var httpResult = await _restClientService.PostAsync<ServerRequest, ServerResponse>(
                extendedRequest,
                SettingUriData.PrivateRestUri,
                ServerHeaderExtensions.GetServerHeaders(_timelessTokenService.TimelessToken))
                .ConfigureAwait(false);

            if (!httpResult.OperationSucceeded)
            {
                // Transport-level failure: there is no server reply, so the result carries an
                // empty message instead of a server status message.
                return TryApiResult.Unsucceed<ResponseStatus>("");
            }

            // The message is read before the handler check so both the rejected and the accepted
            // result carry the server's own text.
            var resultMessage = httpResult.Result.Status.Message;
            if (!_responseHandler.CheckResponse(httpResult.Result))
            {
                return TryApiResult.Unsucceed<ResponseStatus>(resultMessage);
            }

            // On success the value is Status.GetStatusCodeErrorPart rather than a converted body,
            // returned together with the server message.
            return TryApiResult.Create(true, httpResult.Result.Status.GetStatusCodeErrorPart, resultMessage);
        }

        public async Task<TryApiResult<TResponse>> TryPostAsync<TRequest, TResponse>(
            TRequest request,
            string type,
            string command,
            string apiVersion = "") where TResponse : class
        {
            var actualApiVersion = string.IsNullOrEmpty(apiVersion) ? ApiVersion : apiVersion;
            var extendedRequest = ServerRequestsFactory
                .CreateServerRestRequest(type, actualApiVersion, command, request);

            // Unlike the first overload, this posts expecting ServerResponseData, whose Data
            // member holds the payload converted below.
            var httpResult = await _restClientService.PostAsync<ServerRequest, ServerResponseData>(
                extendedRequest,
                SettingUriData.PrivateRestUri,
                ServerHeaderExtensions.GetServerHeaders(_timelessTokenService.TimelessToken))
                .ConfigureAwait(false);

            if (!httpResult.OperationSucceeded)
            {
                return TryApiResult.Unsucceed<TResponse>("");
            }

            var resultMessage = httpResult.Result.Status.Message;
            if (!_responseHandler.CheckResponse(httpResult.Result))
            {
                return TryApiResult.Unsucceed<TResponse>(resultMessage);
            }

            // Data is converted only after the handler accepts the reply, so a rejected reply
            // never reaches ToObject.
            return TryApiResult.Create<TResponse>(
                true,
                httpResult.Result.Data.ToObject<TResponse>(),
                resultMessage);
        }
    }
}
