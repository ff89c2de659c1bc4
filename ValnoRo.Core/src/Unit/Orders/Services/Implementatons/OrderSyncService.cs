/*
 * Pulls changed orders from the server page by page and stores them, with their patients, doctors,
 * services, tubes and questions, through the sync services. SyncOrders takes the largest
 * LastUpdated in the local Orders table as its starting point and passes it to
 * SyncRecursiveOrders, which handles one page and calls itself for the next. Within a page,
 * patients and doctors are written before orders, and each child table is cleared for the page's
 * order ids before it is refilled. The result is true when paging ends normally, and false on a
 * failed API call or any exception.
 */
using ValnoRo.Core.Common.Extensions;
using ValnoRo.Core.Common.Interfaces;
using ValnoRo.Core.Common.Models;
using ValnoRo.Core.Settings;
using ValnoRo.Core.Unit.Database.Interfaces;
using ValnoRo.Core.Unit.Doctors.API.Interfaces;
using ValnoRo.Core.Unit.Doctors.Mappers;
using ValnoRo.Core.Unit.Orders.API.Abstractions;
using ValnoRo.Core.Unit.Orders.Mappers;
using ValnoRo.Core.Unit.Orders.Services.Abstractions;
using ValnoRo.Core.Unit.Patients.API.Interfaces;
using ValnoRo.Core.Unit.Patients.Mappers;
using MvvmCross;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace ValnoRo.Core.Unit.Orders.Services.Implementatons
{
    internal class OrderSyncService : IOrderSyncService
    {
        #region properties
        private readonly ISyncDataContextService _syncDataContextService;
        private readonly IOrdersApiService _ordersApiService;
        private readonly IDataContextService _dataContextService;
        private readonly IOrderCacheService _orderCacheService;
        private readonly IInternalNotificationHubService _notificationHubService;
        private readonly IPatientsApiService _patientsApiService;
        private readonly IDoctorsApiService _doctorsApiService;
        #endregion
        #region ctor
        public OrderSyncService(ISyncDataContextService syncDataContextService,
                                IOrdersApiService ordersApiService,
                                IDataContextService dataContextService,
                                IInternalNotificationHubService notificationHubService,
                                IOrderCacheService orderCacheService,
                                IPatientsApiService patientsApiService,
                                IDoctorsApiService doctorsApiService)

        {
            _syncDataContextService = syncDataContextService;
            _ordersApiService = ordersApiService;
            _dataContextService = dataContextService;
            _notificationHubService = notificationHubService;
            _orderCacheService = orderCacheService;
            _patientsApiService = patientsApiService;
            _doctorsApiService = doctorsApiService;
        }
        #endregion

        #region methods

        /// <summary>
        /// Sync orders
        /// </summary>
        /// <returns>sync result</returns>
        public async Task<bool> SyncOrders()
        {
            try
            {
                // IFNULL turns an empty Orders table into 0, so the first run requests orders from
                // the very start.
                var lastUpdated = await _dataContextService.OrdersRepository.ExecuteScalarAsync("SELECT IFNULL(MAX(LastUpdated), 0) FROM Orders");
                return await SyncRecursiveOrders(lastUpdated);
            }
            catch (Exception ex)
            {
                // Exceptions from any page, including deeper recursive calls, end up here. Pages
                // already written stay in the database, and the next run starts again from the
                // largest LastUpdated stored.
                Mvx.Resolve<IExceptionHandlerService>().HandleException(ex);
                return false;
            }
        }

        /// <summary>
        /// Sync recux orders
        /// </summary>
        /// <param name="from">from version</param>
        /// <returns>isValid</returns>
        private async Task<bool> SyncRecursiveOrders(long from)
        {
            var ordersResult = await _ordersApiService.GetUpdatedOrders(from).ConfigureAwait(false);
            // A failed order request ends the sync with false, and nothing from this page is
            // written.
            if (!ordersResult.OperationSucceeded)
            {
                return false;
            }

            // An empty page ends paging with success.
            if (!ordersResult.Result.Orders.Any())
            {
                return true;
            }

            // Orders without a patient id are skipped, and the ids are sent without removing
            // duplicates; doctor ids are collected the same way.
            var ordersPatientIds = from x in ordersResult.Result.Orders where (!string.IsNullOrEmpty(x.PatientId)) select x.PatientId;
            if (ordersPatientIds.Any())
            {
                var result = await _patientsApiService.GetPatientsInfo(ordersPatientIds.ToList());
                if (!result.OperationSucceeded)
                {
                    // A failed patient or doctor lookup stops the sync before any order of this
                    // page is written, although patients stored just before stay stored.
                    return false;
                }

                await _syncDataContextService.PatientEntitySyncService.InsertOrUpdate(PatientMapper.ToEntities(result.Result.Patients));
            }

            var ordersDoctorIds = from x in ordersResult.Result.Orders where (!string.IsNullOrEmpty(x.DoctorId)) select x.DoctorId;
            if (ordersDoctorIds.Any())
            {
                var result = await _doctorsApiService.GetDoctorsInfo(ordersDoctorIds.ToList());
                if (!result.OperationSucceeded)
                {
                    return false;
                }

                await _syncDataContextService.DoctorsEntitySyncService.InsertOrUpdate(DoctorMapper.ToEntities(result.Result.Doctors));
            }

            var orders = ordersResult.Result.Orders.ToList();

            // Orders flagged IsDeleted are removed by id, and all other orders in the page are
            // upserted.
            await _syncDataContextService.OrderEntitySyncService.Delete(orders.Where(x => x.IsDeleted).Select(x => x.Id).ToList());
            await _syncDataContextService.OrderEntitySyncService.InsertOrUpdate(OrderMapper.ToEntities(orders.Where(x => !x.IsDeleted))).ConfigureAwait(false);

            // Service rows are deleted for every order in the page, deleted or not, and then
            // rebuilt only from non-deleted orders. Tubes and questions follow the same pattern,
            // so each order's child rows end up exactly as in this page.
            await _syncDataContextService.OrderServiceEntitySyncService.Delete(orders.Select(x => x.Id).ToList()).ConfigureAwait(false);
            await _syncDataContextService.OrderServiceEntitySyncService.InsertOrUpdate(orders.Where(x => !x.IsDeleted)
                                                                                             .SelectMany(x => OrderServiceMapper.ToEntities(x.OrdersServices))
                                                                                             .ToList()).ConfigureAwait(false);

            await _syncDataContextService.OrderTubeEntitySyncService.Delete(orders.Select(x => x.Id).ToList()).ConfigureAwait(false);
            await _syncDataContextService.OrderTubeEntitySyncService.InsertOrUpdate(orders.Where(x => !x.IsDeleted)
                                                                                          .SelectMany(x => OrderTubesMapper.ToEntities(x.Tubes, x.Id))
                                                                                          .ToList()).ConfigureAwait(false);

            await _syncDataContextService.OrderQuestionEntitySyncService.Delete(orders.Select(x => x.Id).ToList()).ConfigureAwait(false);
            await _syncDataContextService.OrderQuestionEntitySyncService.InsertOrUpdate(orders.Where(x => !x.IsDeleted)
                                                                                          .SelectMany(x => OrderQuestionsMapper.ToEntities(x.Questions, x.Id))
                                                                                          .ToList()).ConfigureAwait(false);
            // A page shorter than AppSettings.DefaultPageSize is treated as the last one. For
            // example, with a page size of 50, receiving 50 orders fetches another page and
            // receiving 49 stops.
            if (orders.Count < AppSettings.DefaultPageSize)
            {
                return true;
            }

            // The next call starts from the cursor that NextPageCursor builds from this page's
            // LastUpdated values, and each full page adds one level of recursion.
            return await SyncRecursiveOrders(orders.Select(x => x.LastUpdated).NextPageCursor());
        }
        #endregion
    }
}
