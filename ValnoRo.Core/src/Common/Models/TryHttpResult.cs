using System.Net;

namespace ValnoRo.Core.Common.Models
{
    public static class TryHttpResult
    {
        public static TryHttpResult<TResult> Create<TResult>(bool operationSucceeded, TResult result, string message, HttpStatusCode statusCode)
        {
            return new TryHttpResult<TResult>(operationSucceeded, result, message, statusCode);
        }

        /// <summary>
        /// Result is default(TResult); the message says what went wrong.
        /// </summary>
        public static TryHttpResult<TResult> Unsucceed<TResult>(string message, HttpStatusCode statusCode)
        {
            return new TryHttpResult<TResult>(false, default, message, statusCode);
        }
    }

    /// <summary>
    /// Result of one HTTP request with the error message and the status code of the reply.
    /// </summary>
    /// <typeparam name="TResult">The Result Type.</typeparam>
    public class TryHttpResult<TResult> : TryResult<TResult>
    {
        public string Message
        {
            get;
        }

        public HttpStatusCode StatusCode
        {
            get;
        }

        public TryHttpResult(bool operationSucceeded, TResult result, string message, HttpStatusCode statusCode)
            : base(operationSucceeded, result)
        {
            Message = message;
            StatusCode = statusCode;
        }
    }
}
