/*
 * Runs one order sync and returns a bool outcome.
 */
using System.Threading.Tasks;
using ValnoRo.Core.Unit.Orders.DbViews;

namespace ValnoRo.Core.Unit.Orders.Services.Abstractions
{
    public interface IOrderSyncService
    {
        Task<bool> SyncOrders();
    }
}
