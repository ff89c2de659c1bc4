namespace ValnoRo.Core.Common.Models.ViewModelParameters
{
    /// <summary>
    /// The visit to pay for and the amount owed.
    /// </summary>
    public class PaymentMethodViewModelParameter
    {
        public string CalloutId { get; set; }

        public double Amount { get; set; }

        public PaymentMethodViewModelParameter(string calloutId, double amount)
        {
            CalloutId = calloutId;
            Amount = amount;
        }
    }
}
