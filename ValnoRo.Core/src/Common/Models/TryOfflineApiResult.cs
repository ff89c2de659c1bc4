using ValnoRo.Core.Common.Network.Rest.Enums;

namespace ValnoRo.Core.Common.Models
{
    /// <summary>
    /// TryOffline API Result.
    /// </summary>
    /// <typeparam name="TResult">The Result Type.</typeparam>
    public class TryOfflineApiResult<TResult> : TryApiResult<TResult>
    {
        /// <summary>
        /// The API result.
        /// </summary>
        public readonly ApiResult ApiResult;

        /// <summary>
        /// The success flag, result and error key go to the base result, and only apiResult is kept
        /// here.
        /// </summary>
        public TryOfflineApiResult(bool operationSucceeded, TResult result, ApiResult apiResult, string errorKey)
            : base(operationSucceeded: operationSucceeded, result: result, errorKey: errorKey)
        {
            // The field is readonly, so it can be set only here and stays fixed afterwards.
            this.ApiResult = apiResult;
        }
    }
}
