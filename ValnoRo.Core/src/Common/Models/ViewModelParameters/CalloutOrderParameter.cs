namespace ValnoRo.Core.Common.Models.ViewModelParameters
{
    /// <summary>
    /// Opens an order of a visit: the operation, the order id (none for a new order) and the visit
    /// id.
    /// </summary>
    public class CalloutOrderParameter : ViewModelOperationParameter
    {
        public string CalloutId { get; set; }
    }
}
