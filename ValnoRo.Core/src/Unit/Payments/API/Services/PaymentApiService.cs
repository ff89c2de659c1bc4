/*
 * Sends a payment to the payment service through the private REST client's offline-capable POST.
 * It names the service and command to target and returns that call's result task as is.
 */
using System.Threading.Tasks;
using ValnoRo.Core.Common.Models;
using ValnoRo.Core.Unit.Network.Rest.Interfaces;
using ValnoRo.Core.Unit.Payments.API.Abstractions;
using ValnoRo.Core.Unit.Payments.DTO;
using ValnoRo.Core.Unit.Payments.Models;

namespace ValnoRo.Core.Unit.Payments.API.Services
{
    public class PaymentApiService : IPaymentApiService
    {
        private readonly IPrivateRestApiService _privateRestApiService;

        public PaymentApiService(IPrivateRestApiService privateRestApiService)
        {
            _privateRestApiService = privateRestApiService;
        }
        
        public Task<TryOfflineApiResult<AddPaymentResponse>> AddPayment(Payment payment)
        {
            // Unlike the service-info clients, this uses the WithOffline variant. The payment is
            // the request body and AddPaymentResponse is the expected reply.
            return _privateRestApiService.TryPostAsyncWithOffline<Payment, AddPaymentResponse>(payment,
                PaymentApiServiceName.PAYMENT_SERVICE.ToString(), PaymentApiCommand.AddPayment.Name);
        }
    }
}
