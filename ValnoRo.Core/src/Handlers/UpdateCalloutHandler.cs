/*
 * Applies a server push that describes one callout to the local database, then announces the
 * refreshed callout. A deleted callout, or one assigned to a user other than the current profile,
 * loses its callout row, its order and service links, and its orders with their service, tube and
 * question rows. Otherwise the referenced patients and doctors are fetched first, the address is
 * saved, and link and child rows are cleared and rewritten from the message. Store services are
 * resolved from the MvvmCross container for each message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ValnoRo.Core.Common.Interfaces;
using ValnoRo.Core.Unit.Callouts.DbViews;
using ValnoRo.Core.Unit.Callouts.Entities;
using ValnoRo.Core.Unit.Callouts.Mappers;
using ValnoRo.Core.Unit.Callouts.Models;
using ValnoRo.Core.Unit.Callouts.Services.Abstractions;
using ValnoRo.Core.Unit.Database.Interfaces;
using ValnoRo.Core.Unit.Doctors.Services.Abstractions;
using ValnoRo.Core.Unit.Network.Models;
using ValnoRo.Core.Unit.Orders.Mappers;
using ValnoRo.Core.Unit.Orders.Services.Abstractions;
using ValnoRo.Core.Unit.Patients.Services.Abstractions;
using ValnoRo.Core.Unit.User.Interfaces;
using MvvmCross;

namespace ValnoRo.Core.Handlers
{
    class UpdateCalloutHandler : BaseSocketHandler
    {
        public override async Task HandleMessageAsync(ServerResponseData messageData)
        {
            var callout = messageData.Data.ToObject<SetCallout>();

            // A payload that does not deserialize and one without an Id are both ignored before
            // any store is touched.
            if (callout?.Id == null)
            {
                return;
            }

            var syncDataContextService = Mvx.Resolve<ISyncDataContextService>();
            var patientsFetchService = Mvx.Resolve<IPatientsFetchService>();
            var doctorsFetchService = Mvx.Resolve<IDoctorFetchService>();
            var profileService = Mvx.Resolve<IProfileService>();

            if (callout.Deleted)
            {
                await syncDataContextService.CalloutEntitySyncService.Delete(new List<string>() { callout.Id });
                await syncDataContextService.CalloutOrderEntitySyncService.Delete(new List<string>() { callout.Id });
                await syncDataContextService.CalloutServiceEntitySyncService.Delete(new List<string>() { callout.Id });
                // Order-keyed deletes take every id in the message's order list, so the callout's
                // orders are removed with it.
                await syncDataContextService.OrderEntitySyncService.Delete(callout.Orders.Select(x => x.Id).ToList());
                await syncDataContextService.OrderServiceEntitySyncService.Delete(callout.Orders.Select(x => x.Id).ToList());

                await syncDataContextService.OrderTubeEntitySyncService.Delete(callout.Orders.Select(x => x.Id).ToList()).ConfigureAwait(false);
                await syncDataContextService.OrderQuestionEntitySyncService.Delete(callout.Orders.Select(x => x.Id).ToList()).ConfigureAwait(false);
            }
            else
            {
                // A callout reassigned away from the current user is purged like a deleted one,
                // but this branch returns early, so no change notification is raised for it.
                if (callout.ResponsibleUserId != profileService.Profile.Id)
                {
                    await syncDataContextService.CalloutEntitySyncService.Delete(new List<string>() { callout.Id });
                    await syncDataContextService.CalloutOrderEntitySyncService.Delete(new List<string>() { callout.Id });
                    await syncDataContextService.CalloutServiceEntitySyncService.Delete(new List<string>() { callout.Id });

                    await syncDataContextService.OrderEntitySyncService.Delete(callout.Orders.Select(x => x.Id).ToList());
                    await syncDataContextService.OrderServiceEntitySyncService.Delete(callout.Orders.Select(x => x.Id).ToList());
                    await syncDataContextService.OrderTubeEntitySyncService.Delete(callout.Orders.Select(x => x.Id).ToList()).ConfigureAwait(false);
                    await syncDataContextService.OrderQuestionEntitySyncService.Delete(callout.Orders.Select(x => x.Id).ToList()).ConfigureAwait(false);
                    return;
                }

                var orders = callout.Orders.ToList();

                // Empty or missing ids are skipped, and repeated ids are passed through as they
                // are.
                var ordersPatientIds = orders.Where(x => !string.IsNullOrEmpty(x.PatientId)).Select(x => x.PatientId).ToList();
                var doctorIds = orders.Where(x => !string.IsNullOrEmpty(x.DoctorId)).Select(x => x.DoctorId).ToList();
                // These fetches complete before any order rows change.
                await patientsFetchService.FetchPatients(ordersPatientIds);
                await doctorsFetchService.FetchDoctors(doctorIds);

                var address = callout.Address;
                if (address != null)
                {
                    // The address is mapped to an entity and upserted as a one-item list; a null
                    // address leaves any stored address untouched.
                    await syncDataContextService.AddressEntitySyncService.InsertOrUpdate(new List<Unit.Addresses.Entities.AddressEntity>() { Unit.Addresses.Mappers.AddressMapper.ToEntity(address) });
                }

                // Clearing the callout's links before inserting means links for orders or services
                // dropped from the message do not survive the update.
                await syncDataContextService.CalloutServiceEntitySyncService.Delete(new List<string>() { callout.Id });
                await syncDataContextService.CalloutOrderEntitySyncService.Delete(new List<string>() { callout.Id });

                // Only orders flagged as deleted lose their order row. Service rows are cleared
                // for every order and rewritten below, like the callout's order links, only for
                // orders that are not deleted.
                await syncDataContextService.OrderEntitySyncService.Delete(orders.Where(x => x.IsDeleted).Select(x => x.Id).ToList());
                await syncDataContextService.OrderServiceEntitySyncService.Delete(orders.Select(x => x.Id).ToList());
                
                // Example: orders A (IsDeleted) and B. A loses its order row, both lose their
                // service, tube and question rows, and only B gets a link, an order row and fresh
                // child rows.
                await syncDataContextService.CalloutOrderEntitySyncService.InsertOrUpdate(CalloutOrderMapper.ToEntities(orders.Where(x => !x.IsDeleted).Select(x => x.Id), callout.Id).ToList());
                await syncDataContextService.CalloutServiceEntitySyncService.InsertOrUpdate(CalloutServiceMapper.ToEntities(callout.ServiceIds, callout.Id));
                await syncDataContextService.OrderEntitySyncService.InsertOrUpdateWithoutTime(OrderMapper.ToEntities(orders.Where(x => !x.IsDeleted)));
                await syncDataContextService.OrderServiceEntitySyncService.InsertOrUpdate(orders.Where(x => !x.IsDeleted).SelectMany(x => x.OrdersServices.ToEntities()).ToList());

                // Tubes and questions follow the same pattern as the service rows: clear for every
                // order, then rewrite only the orders that are not deleted.
                await syncDataContextService.OrderTubeEntitySyncService.Delete(orders.Select(x => x.Id).ToList());
                await syncDataContextService.OrderTubeEntitySyncService.InsertOrUpdate(orders.Where(x => !x.IsDeleted).SelectMany(x => x.Tubes.ToEntities(x.Id)).ToList());


                await syncDataContextService.OrderQuestionEntitySyncService.Delete(orders.Select(x => x.Id).ToList());
                await syncDataContextService.OrderQuestionEntitySyncService.InsertOrUpdate(orders.Where(x => !x.IsDeleted).SelectMany(x => x.Questions.ToEntities(x.Id)).ToList());


                // The callout row itself is written last, after all its links and orders.
                await syncDataContextService.CalloutEntitySyncService.InsertOrUpdateWithoutTime(new List<CalloutEntity>() { CalloutMapper.ToEntityFromSetCallout(callout) }).ConfigureAwait(false);
            }

            // Reached after both the deleted branch and a normal update; the view is read back
            // through the callout cache and passed to the internal notification hub.
            var internalNotificationsService = Mvx.Resolve<IInternalNotificationHubService>();
            var calloutView = await Mvx.Resolve<ICalloutCacheService>().GetCalloutView(callout.Id);
            internalNotificationsService.CalloutChanged(calloutView);
        }
    }
}
