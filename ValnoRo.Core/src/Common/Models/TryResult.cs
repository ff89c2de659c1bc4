/*
 * Success-or-failure wrappers for operation outcomes. Try carries only the flag, and TryResult<T>
 * adds a result value. The static classes are factories whose Unsucceed methods fill the result
 * with default(T). The detail, API and offline-API factories also attach a message, an error key
 * or an ApiResult.
 */
using ValnoRo.Core.Common.Network.Rest.Enums;

namespace ValnoRo.Core.Common.Models
{
    public class Try
    {
        public bool OperationSucceeded
        {
            get;
        }

        /// <summary>
        /// A parameterless Try means success.
        /// </summary>
        public Try() : this(true) { }

        public Try(bool operationSucceeded)
        {
            OperationSucceeded = operationSucceeded;
        }
    }

    public static class TryResult
    {
        public static TryResult<TResult> Create<TResult>(bool operationSucceeded, TResult result)
        {
            return new TryResult<TResult>(operationSucceeded, result);
        }

        public static TryResult<TResult> Unsucceed<TResult>()
        {
            // default(T) is null for reference types and zero for numeric types, so callers must
            // check OperationSucceeded before using Result.
            return new TryResult<TResult>(false, default);
        }
    }

    public class TryResult<TResult>
    {
        public bool OperationSucceeded
        {
            get;
            // The private setter limits assignment to the constructor, so outside code cannot
            // change a result after it is built.
            private set;
        }

        public TResult Result
        {
            get;
            private set;
        }

        /// <summary>
        /// The result is optional: new TryResult&lt;int&gt;(false) gives Result 0.
        /// </summary>
        public TryResult(bool operationSucceeded, TResult result = default)
        {
            OperationSucceeded = operationSucceeded;
            Result = result;
        }
    }

    public static class TryDetailResult
    {
        public static TryDetailResult<TResult> Create<TResult>(bool operationSucceeded, TResult result, string message = null)
        {
            return new TryDetailResult<TResult>(operationSucceeded, result, message);
        }

        public static TryDetailResult<TResult> Unsucceed<TResult>(string message = null)
        {
            return new TryDetailResult<TResult>(false, default, message);
        }
    }

    public static class TryApiResult
    {
        /// <summary>
        /// Create always takes an error key, even when the operation succeeded.
        /// </summary>
        public static TryApiResult<TResult> Create<TResult>(bool operationSucceeded, TResult result, string errorKey)
        {
            return new TryApiResult<TResult>(operationSucceeded, result, errorKey);
        }

        public static TryApiResult<TResult> Unsucceed<TResult>(string errorKey = "")
        {
            return new TryApiResult<TResult>(false, default, errorKey);
        }
    }
    
    public static class TryOfflineApiResult
    {
        public static TryOfflineApiResult<TResult> Success<TResult>(TResult result)
        {
            // Success pairs true with ApiResult.Success and an empty error key.
            return new TryOfflineApiResult<TResult>(true, result, ApiResult.Success, string.Empty);
        }
        public static TryOfflineApiResult<TResult> Create<TResult>(bool operationSucceeded, TResult result, ApiResult apiResult)
        {
            // Create always leaves the error key empty, whatever the flag is; only Unsucceed
            // carries one.
            return new TryOfflineApiResult<TResult>(operationSucceeded, result, apiResult, string.Empty);
        }

        /// <summary>
        /// Failures state their ApiResult so callers can tell one kind of failure from another.
        /// </summary>
        public static TryOfflineApiResult<TResult> Unsucceed<TResult>(ApiResult apiResult, string errorKey = "")
        {
            return new TryOfflineApiResult<TResult>(false, default, apiResult, errorKey);
        }
    }
}
