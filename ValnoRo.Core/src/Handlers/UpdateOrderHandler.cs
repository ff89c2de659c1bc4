/*
 * Applies a server push that describes one order to the local database, then announces the order.
 * A deleted order loses its order row and its service, tube and question rows. Otherwise its
 * doctor and patient are fetched, the order row is upserted, and each child table is cleared for
 * the order and refilled from the message. Store services are resolved from the MvvmCross
 * container for each message.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ValnoRo.Core.Common.Interfaces;
using ValnoRo.Core.Unit.Database.Interfaces;
using ValnoRo.Core.Unit.Doctors.Services.Abstractions;
using ValnoRo.Core.Unit.Network.Models;
using ValnoRo.Core.Unit.Orders.Entities;
using ValnoRo.Core.Unit.Orders.Mappers;
using ValnoRo.Core.Unit.Orders.Models;
using ValnoRo.Core.Unit.Orders.Services.Abstractions;
using ValnoRo.Core.Unit.Patients.Services.Abstractions;
using MvvmCross;

namespace ValnoRo.Core.Handlers
{
    class UpdateOrderHandler : BaseSocketHandler
    {
        public override async Task HandleMessageAsync(ServerResponseData messageData)
        {
            var order = messageData.Data.ToObject<Order>();

            // A payload that fails to deserialize or has no Id is dropped without a notification.
            if (order?.Id == null)
            {
                return;
            }

            var syncDataContextService = Mvx.Resolve<ISyncDataContextService>();
            var orderCacheService = Mvx.Resolve<IOrderCacheService>();
            var patientsFetchService = Mvx.Resolve<IPatientsFetchService>();
            var doctorFetchService = Mvx.Resolve<IDoctorFetchService>();


            if (order.IsDeleted)
            {
                await syncDataContextService.OrderEntitySyncService.Delete(new List<string>() { order.Id }).ConfigureAwait(false);
                await syncDataContextService.OrderServiceEntitySyncService.Delete(new List<string>() { order.Id }).ConfigureAwait(false);
                await syncDataContextService.OrderTubeEntitySyncService.Delete(new List<string>() { order.Id }).ConfigureAwait(false);
                await syncDataContextService.OrderQuestionEntitySyncService.Delete(new List<string>() { order.Id }).ConfigureAwait(false);
            }
            else
            {
                // Fetches are skipped for an empty or missing id, so an order without a doctor or
                // patient is still saved.
                if (!string.IsNullOrEmpty(order.DoctorId))
                {
                    await doctorFetchService.FetchDoctors(new List<string>() { order.DoctorId });
                }

                if (!string.IsNullOrEmpty(order.PatientId))
                {
                    await patientsFetchService.FetchPatients(new List<string>() { order.PatientId });
                }

                // The order row is written before its child rows are replaced.
                await syncDataContextService.OrderEntitySyncService.InsertOrUpdateWithoutTime(new List<OrderEntity>() { order.ToEntity() }).ConfigureAwait(false);

                // Deleting and then inserting in each child table makes the stored services, tubes
                // and questions match the message exactly, removing entries the server dropped.
                await syncDataContextService.OrderServiceEntitySyncService.Delete(new List<string>() { order.Id }).ConfigureAwait(false);
                await syncDataContextService.OrderServiceEntitySyncService.InsertOrUpdate(order.OrdersServices.ToEntities()).ConfigureAwait(false);

                await syncDataContextService.OrderTubeEntitySyncService.Delete(new List<string>() { order.Id });
                await syncDataContextService.OrderTubeEntitySyncService.InsertOrUpdate(order.Tubes.ToEntities(order.Id));

                await syncDataContextService.OrderQuestionEntitySyncService.Delete(new List<string>() { order.Id });
                await syncDataContextService.OrderQuestionEntitySyncService.InsertOrUpdate(order.Questions.ToEntities(order.Id));
            }

            // Runs for deleted and updated orders alike; the hub receives a one-element array
            // holding the view read from the order cache.
            var internalNotificationsService = Mvx.Resolve<IInternalNotificationHubService>();
            var orderView = await orderCacheService.GetOrderView(order.Id);
            internalNotificationsService.OrdersChanged(new[] { orderView });
        }
    }
}
