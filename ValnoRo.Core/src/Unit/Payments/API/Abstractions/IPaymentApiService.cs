/*
 * Sends one payment to the server and returns an offline-aware tried result.
 */
using System.Threading.Tasks;
using ValnoRo.Core.Common.Models;
using ValnoRo.Core.Unit.Payments.DTO;
using ValnoRo.Core.Unit.Payments.Models;

namespace ValnoRo.Core.Unit.Payments.API.Abstractions
{
    public interface IPaymentApiService
    {
        Task<TryOfflineApiResult<AddPaymentResponse>> AddPayment(Payment payment);
    }
}
