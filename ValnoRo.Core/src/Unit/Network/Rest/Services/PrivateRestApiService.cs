/*
 * Sends commands to the private REST endpoint through the authenticated HTTP client and turns each
 * reply into a TryApiResult or TryOfflineApiResult. The four generic methods wrap the payload in a
 * ServerRequest and post it. They then check that the post succeeded, and then ask the response
 * handler whether the reply is acceptable. When a rejected reply has status Unauthorized, the
 * service requests an automatic logout through the notification hub, using a logout type chosen by
 * the response handler. The offline variants hand the request to the offline command store when
 * the post itself fails. TryPostAsyncOfflineCommand posts an already built request unchanged,
 * without queuing it or logging out.
 */
using System.Threading.Tasks;
using ValnoRo.Core.Common.Models;
using ValnoRo.Core.Settings;
using ValnoRo.Core.Unit.Network.Enums;
using ValnoRo.Core.Unit.Network.Factories;
using ValnoRo.Core.Unit.Network.Interfaces;
using ValnoRo.Core.Unit.Network.Models;
using ValnoRo.Core.Unit.Network.Rest.Interfaces;
using ValnoRo.Core.Unit.OfflineData.Abstractions;
using ValnoRo.Core.Unit.OfflineData.Models;
using ValnoRo.Core.Common.Enums;
using ValnoRo.Core.Common.Interfaces;
using ValnoRo.Core.Common.Network.Rest.Enums;

namespace ValnoRo.Core.Unit.Network.Rest.Services
{
    internal class PrivateRestApiService : IPrivateRestApiService
    {
        private readonly IHttpAuthRestService _restClientService;
        private readonly IResponseHandlerService _responseHandler;
        private readonly IOfflineCommandsOperationService _offlineCommandsOperationService;
        private readonly IInternalNotificationHubService _notificationHubService;

        public PrivateRestApiService(IHttpAuthRestService restClientService,
            IResponseHandlerService responseHandler,
            IOfflineCommandsOperationService offlineCommandsOperationService,
            IInternalNotificationHubService notificationHubService)
        {
            _restClientService = restClientService;
            _responseHandler = responseHandler;
            _offlineCommandsOperationService = offlineCommandsOperationService;
            _notificationHubService = notificationHubService;
        }
        /// <summary>
        /// Used whenever a caller passes a null or empty apiVersion.
        /// </summary>
        public string ApiVersion { get { return "1"; } }

        public async Task<TryApiResult<ResponseStatus>> TryPostAsync<TRequest>(TRequest request, string type, string command, string apiVersion = "")
        {
            var serverRequest = ServerRequestsFactory.CreateServerRestRequest(
                type,
                string.IsNullOrEmpty(apiVersion) ? ApiVersion : apiVersion,
                command,
                request);

            var result = await _restClientService.TryPostAsync<ServerRequest, ServerResponse>(serverRequest, SettingUriData.PrivateRestUri).ConfigureAwait(false);

            // When the post does not succeed there is no response to read, so a fixed message key
            // is returned in place of a server message.
            if (!result.OperationSucceeded)
                return TryApiResult.Unsucceed<ResponseStatus>("internet_or_server_error");

            var responseStatus = result.Result.Status.GetStatusCodeErrorPart;
            var messageOperation = result.Result.Status.Message;
            if (!_responseHandler.CheckResponse(result.Result))
            {
                // Only Unauthorized leads to a logout; other rejected statuses just return the
                // server's message.
                if(responseStatus == ResponseStatus.Unauthorized)
                {
                    // The handler derives the logout type from the status. AutoLogout is called
                    // before the failed result is returned.
                    LogoutType logoutType = _responseHandler.CheckUnauthorizedResponse(result.Result.Status);
                    _notificationHubService.AutoLogout(logoutType);
                }

                return TryApiResult.Unsucceed<ResponseStatus>(messageOperation);
            }

            // On success the value is the status code itself, for callers that need only the
            // outcome.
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

            // The reply is read as ServerResponseData so that its JSON data object can be
            // converted after the checks pass.
            var result = await _restClientService.TryPostAsync<ServerRequest, ServerResponseData>(serverRequest, SettingUriData.PrivateRestUri).ConfigureAwait(false);

            if (!result.OperationSucceeded)
                return TryApiResult.Unsucceed<TResponse>("internet_or_server_error");

            var responseStatus = result.Result.Status.GetStatusCodeErrorPart;
            var messageOperation = result.Result.Status.Message;
            if (!_responseHandler.CheckResponse(result.Result))
            {
                if(responseStatus == ResponseStatus.Unauthorized)
                {
                    LogoutType logoutType = _responseHandler.CheckUnauthorizedResponse(result.Result.Status);
                    _notificationHubService.AutoLogout(logoutType);
                }

                return TryApiResult.Unsucceed<TResponse>(messageOperation);
            }

            // Data.ToObject maps the raw JSON data object onto TResponse using Json.NET's default
            // serializer.
            return TryApiResult.Create<TResponse>(true, result.Result.Data.ToObject<TResponse>(), messageOperation);
        }

        /// <summary>
        /// The request's own Id becomes the ServerRequest id, so the sent request and any queued
        /// copy share that id.
        /// </summary>
        public async Task<TryOfflineApiResult<ResponseStatus>> TryPostAsyncWithOffline<TRequest>(TRequest request, string type, string command, string apiVersion = "") where TRequest : IOfflineObject
        {
            var serverRequest = ServerRequestsFactory.CreateServerRestRequest(
                type,
                string.IsNullOrEmpty(apiVersion) ? ApiVersion : apiVersion,
                command,
                request,
                request.Id);

            var result = await _restClientService.TryPostAsync<ServerRequest, ServerResponse>(serverRequest, SettingUriData.PrivateRestUri).ConfigureAwait(false);

            if (!result.OperationSucceeded)
            {
                // On a failed post the exact ServerRequest, id included, goes to the offline
                // command store. The result is then ApiResult.Exception with an empty message.
                await _offlineCommandsOperationService.AddOfflineCommand(serverRequest);
                return TryOfflineApiResult.Unsucceed<ResponseStatus>(ApiResult.Exception, "");
            }

            var messageOperation = result.Result.Status.Message;
            // A rejected reply is not queued. The server did answer, so the outcome is
            // ApiResult.ServerError with the server's message.
            if (!_responseHandler.CheckResponse(result.Result))
            {
                // Both branches return the same ServerError result; the Unauthorized branch only
                // adds the logout.
                if (result.Result.Status.GetStatusCodeErrorPart == ResponseStatus.Unauthorized)
                {
                    LogoutType logoutType = _responseHandler.CheckUnauthorizedResponse(result.Result.Status);
                    _notificationHubService.AutoLogout(logoutType);
                    return TryOfflineApiResult.Unsucceed<ResponseStatus>(ApiResult.ServerError, messageOperation);
                }

                return TryOfflineApiResult.Unsucceed<ResponseStatus>(ApiResult.ServerError, messageOperation);
            }

            // Success carries the status code as its value.
            return TryOfflineApiResult.Success(result.Result.Status.GetStatusCodeErrorPart);
        }

        public async Task<TryOfflineApiResult<TResponse>> TryPostAsyncWithOffline<TRequest, TResponse>(TRequest request, string type, string command, string apiVersion = "") 
            where TRequest : IOfflineObject 
            where TResponse : class
        {
            var serverRequest = ServerRequestsFactory.CreateServerRestRequest(
                type,
                string.IsNullOrEmpty(apiVersion) ? ApiVersion : apiVersion,
                command,
                request,
                request.Id);

            // Read as ServerResponseData so the payload can be converted into TResponse once the
            // checks pass.
            var result = await _restClientService.TryPostAsync<ServerRequest, ServerResponseData>(serverRequest, SettingUriData.PrivateRestUri).ConfigureAwait(false);

            if (!result.OperationSucceeded)
            {
                // As in the non-generic overload, only a failed post is queued. Replies the server
                // rejected are not.
                await _offlineCommandsOperationService.AddOfflineCommand(serverRequest);
                return TryOfflineApiResult.Unsucceed<TResponse>(ApiResult.Exception, "");
            }

            var responseStatus = result.Result.Status.GetStatusCodeErrorPart;
            var messageOperation = result.Result.Status.Message;
            if (!_responseHandler.CheckResponse(result.Result))
            {
                if(responseStatus == ResponseStatus.Unauthorized)
                {
                    LogoutType logoutType = _responseHandler.CheckUnauthorizedResponse(result.Result.Status);
                    _notificationHubService.AutoLogout(logoutType);
                    return TryOfflineApiResult.Unsucceed<TResponse>(ApiResult.ServerError, messageOperation);
                }

                return TryOfflineApiResult.Unsucceed<TResponse>(ApiResult.ServerError, messageOperation);
            }

            // The converted data object is the success value; no message is passed along.
            return TryOfflineApiResult.Success(result.Result.Data.ToObject<TResponse>());
        }

        /// <summary>
        /// Posts the given request unchanged, keeping its id and header, and reports the server
        /// status rather than a payload.
        /// </summary>
        public async Task<TryOfflineApiResult<ServerStatus>> TryPostAsyncOfflineCommand(ServerRequest request)
        {
            var result = await _restClientService.TryPostAsync<ServerRequest, ServerResponse>(request, SettingUriData.PrivateRestUri).ConfigureAwait(false);

            // A failed post returns ApiResult.Exception and the request is not queued again here.
            if (!result.OperationSucceeded)
                return TryOfflineApiResult.Unsucceed<ServerStatus>(ApiResult.Exception, "");

            // A rejected reply still passes true along with the full ServerStatus and
            // ApiResult.ServerError, so the caller can inspect the code. No logout happens on this
            // path.
            if (!_responseHandler.CheckResponse(result.Result))
                return TryOfflineApiResult.Create<ServerStatus>(true, result.Result.Status, ApiResult.ServerError);

            return TryOfflineApiResult.Success(result.Result.Status);
        }
    }
}
