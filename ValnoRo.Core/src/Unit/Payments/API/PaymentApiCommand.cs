/*
 * Typesafe enum for the payment commands; its one value, AddPayment, pairs number 0 with its
 * snake_case command name.
 */
using ValnoRo.Core.Unit.Network.Models;

namespace ValnoRo.Core.Unit.Payments.API
{
    internal sealed class PaymentApiCommand : TypesafeEnum
    {
        public static readonly PaymentApiCommand AddPayment = new PaymentApiCommand(0, "add_payment");

        public PaymentApiCommand(int value, string name) : base(value, name) { }
    }
}
