namespace ValnoRo.Core.Common.Models
{
    /// <summary>
    /// Result with a message describing it.
    /// </summary>
    /// <typeparam name="TResult">The Result Type.</typeparam>
    public class TryDetailResult<TResult> : TryResult<TResult>
    {
        public string Message
        {
            get;
        }

        public TryDetailResult(bool operationSucceeded, TResult result, string message = null)
            : base(operationSucceeded, result)
        {
            Message = message;
        }
    }
}
