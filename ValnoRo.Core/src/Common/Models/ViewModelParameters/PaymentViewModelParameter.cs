using welbeTra.Core.Units.Payments.Models;

namespace ValnoRo.Core.Common.Models.ViewModelParameters
{
    /// <summary>
    /// The visit to pay for, the amount owed and the chosen payment type.
    /// </summary>
    public class PaymentViewModelParameter
    {
        public string CalloutId { get; set; }

        public double Amount { get; set; }

        public PaymentType Type { get; set; }

        public PaymentViewModelParameter(string calloutId, double amount, PaymentType type)
        {
            CalloutId = calloutId;
            Amount = amount;
            Type = type;
        }
    }
}
