/*
 * Pulls changed discounts from the API page by page and writes them, with their department and
 * service links, into the local database. SyncDiscounts starts after the largest stored
 * LastUpdated, and SyncRecursiveDiscounts handles one page and then calls itself for the next
 * until a short page arrives. Any exception on any page ends in the shared exception handler with
 * a false result, and pages already written stay in the database.
 */
using ValnoRo.Core.Common.Extensions;
using ValnoRo.Core.Common.Interfaces;
using ValnoRo.Core.Common.Models;
using ValnoRo.Core.Settings;
using ValnoRo.Core.Unit.Database.Interfaces;
using ValnoRo.Core.Unit.Discounts.API.Abstractions;
using ValnoRo.Core.Unit.Discounts.DTO;
using ValnoRo.Core.Unit.Discounts.Mappers;
using ValnoRo.Core.Unit.Discounts.Models;
using ValnoRo.Core.Unit.Discounts.Services.Adstractions;
using ValnoRo.Core.Unit.Services.Mappers;
using ValnoRo.Core.Unit.Services.Models;
using MvvmCross;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace ValnoRo.Core.Unit.Discounts.Services.Implementation
{
    internal class DiscountssSyncService : IDiscountssSyncService
    {
        #region Fields

        private readonly ISyncDataContextService _syncDataContextService;
        private readonly IDiscountsApiService _discountsApiService;

        private readonly IDataContextService _dataContextService;
        #endregion

        #region Constructors

        public DiscountssSyncService(
            ISyncDataContextService syncDataContextService,
            IDiscountsApiService discountsApiService,
            IDataContextService dataContextService)
        {
            _syncDataContextService = syncDataContextService;
            _discountsApiService = discountsApiService;
            _dataContextService = dataContextService;
        }

        #endregion

        #region Public methods

        public async Task<bool> SyncDiscounts()
        {
            try
            {
                // IFNULL turns the MAX of an empty table into 0, so a first sync asks for changes
                // after 0.
                var lastUpdated = await _dataContextService.DiscountsRepository
                    .ExecuteScalarAsync<long>($"SELECT IFNULL(MAX(LastUpdated), 0) FROM Discounts");

                return await SyncRecursiveDiscounts(lastUpdated);
            }
            catch (Exception ex)
            {
                // The handler is resolved from the MvvmCross container only when an exception is
                // caught.
                Mvx.Resolve<IExceptionHandlerService>().HandleException(ex);
                return false;
            }
        }

        private async Task<bool> SyncRecursiveDiscounts(long from)
        {
            var result = await _discountsApiService.GetUpdatedDiscounts(from).ConfigureAwait(false);

            // A failed request stops the whole chain with false, without undoing earlier pages.
            if (!result.OperationSucceeded)
            {
                return false;
            }

            var discounts = result.Result.Discounts;

            // The upsert keeps the server's LastUpdated, which the next SyncDiscounts reads back
            // through MAX.
            await _syncDataContextService.DiscountsEntitySyncService.InsertOrUpdate(discounts.ToEntities()).ConfigureAwait(false);

            // Clears the department links of every discount on the page first, so one that now
            // lists no departments, and so adds no rows below, still loses its old links.
            await _syncDataContextService.DiscountDepartmentEntitySyncService
                .Delete(discounts.Select(x => x.Id).ToList());

            var discountDepartmentEntities = discounts.SelectMany(x => x.DepartmentIds.ToDiscountDepartmentEntities(x.Id)).ToList();

            await _syncDataContextService.DiscountDepartmentEntitySyncService
                .ReplaceDiscountDepartments(discountDepartmentEntities);

            // ReplaceDiscountServices deletes only for discounts present in its rows, so without
            // this delete a discount whose service list became empty would keep its old links.
            await _syncDataContextService.DiscountServiceEntitySyncService
                .Delete(discounts.Select(x => x.Id).ToList());

            var discountServiceEntities = discounts.SelectMany(x => x.DiscountServicesIds.ToEntities(x.Id)).ToList();

            await _syncDataContextService.DiscountServiceEntitySyncService
                .ReplaceDiscountServices(discountServiceEntities);

            // A short page means the server has nothing more. A full page continues after the
            // largest timestamp on it below its MAX, so discounts sharing the MAX across the page
            // boundary come again instead of being skipped; a page of 50 with 1100 and MAX 1200
            // requests changes after 1100. A page all of one timestamp continues after it, past
            // the rest of that timestamp's discounts.
            if (discounts.Count() < AppSettings.DefaultPageSize)
            {
                return true;
            }

            return await SyncRecursiveDiscounts(discounts.Select(x => x.LastUpdated).NextPageCursor());
        }
        #endregion
    }
}
