using System.Threading.Tasks;

namespace ValnoRo.Core.Unit.Discounts.Services.Adstractions
{
    /// <summary>
    /// Contract for syncing discounts.
    /// </summary>
    public interface IDiscountssSyncService
    {
        Task<bool> SyncDiscounts();
    }
}
