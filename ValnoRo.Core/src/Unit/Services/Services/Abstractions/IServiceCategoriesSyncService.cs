/*
 * Runs one service category sync and returns a bool outcome.
 */
using System.Threading.Tasks;
using ValnoRo.Core.Unit.Services.DbViews;

namespace ValnoRo.Core.Unit.Services.Services.Abstractions
{
    public interface IServiceCategoriesSyncService
    {
        Task<bool> SyncServiceCategories();
    }
}
