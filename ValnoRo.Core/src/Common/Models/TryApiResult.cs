namespace ValnoRo.Core.Common.Models
{
    /// <summary>
    /// Result of an API call; ErrorKey carries the server's message, which callers use as a
    /// resource key.
    /// </summary>
    /// <typeparam name="TResult">The Result Type.</typeparam>
    public class TryApiResult<TResult> : TryResult<TResult>
    {
        public string ErrorKey
        {
            get;
        }

        public TryApiResult(bool operationSucceeded, TResult result, string errorKey)
            : base(operationSucceeded, result)
        {
            ErrorKey = errorKey;
        }
    }
}
