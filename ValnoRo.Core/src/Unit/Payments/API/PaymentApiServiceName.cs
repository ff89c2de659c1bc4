namespace ValnoRo.Core.Unit.Payments.API
{
    /// <summary>
    /// Server service name (the request type) of the payment commands.
    /// </summary>
    internal enum PaymentApiServiceName
    {
        PAYMENT_SERVICE
    }
}
