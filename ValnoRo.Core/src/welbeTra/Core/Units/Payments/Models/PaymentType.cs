/*
 * Payment methods: cash, card or bank.
 */
namespace welbeTra.Core.Units.Payments.Models
{
    public enum PaymentType
    {
        Cash,
        Card,
        Bank
    }
}
