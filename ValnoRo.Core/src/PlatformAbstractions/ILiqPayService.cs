using System.Threading.Tasks;
using ValnoRo.Core.Common.Enums;
using ValnoRo.Core.Common.Models;

namespace ValnoRo.Core.PlatformAbstractions
{
    /// <summary>
    /// Card payment through the LiqPay checkout of the platform.
    /// </summary>
    public interface ILiqPayService
    {
        /// <summary>
        /// The result carries the payment status; it succeeds only for "success".
        /// </summary>
        Task<TryResult<string>> PayForCard(PayPeriod period);
    }
}
