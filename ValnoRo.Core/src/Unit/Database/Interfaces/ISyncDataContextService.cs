/*
 * Collects the entity sync services in one place, so download code takes a single dependency
 * instead of twenty. Each service named here writes into the table of the same kind in
 * IDataContextService.
 */
using ValnoRo.Core.Unit.Addresses.Services.Abstractions;
using ValnoRo.Core.Unit.Callouts.Services.Abstractions;
using ValnoRo.Core.Unit.Discounts.Services.Adstractions;
using ValnoRo.Core.Unit.Doctors.Services.Abstractions;
using ValnoRo.Core.Unit.Materials.Services.Abstractions;
using ValnoRo.Core.Unit.Orders.Services.Abstractions;
using ValnoRo.Core.Unit.Patients.Services.Abstractions;
using ValnoRo.Core.Unit.Services.Services.Abstractions;

namespace ValnoRo.Core.Unit.Database.Interfaces
{
    /// <summary>
    /// Gathers the entity sync services, which merge downloaded rows into the local tables.
    /// </summary>
    public interface ISyncDataContextService
    {
        /// <summary>
        /// The address service shows the merge pattern. Calls are serialized by a semaphore, and
        /// incoming rows are deduplicated by Id, keeping the first. Existing ids are looked up in
        /// batches of 999 and updated in place, and the remaining rows are inserted. Delete removes
        /// rows by id and does nothing for a null or empty list.
        /// </summary>
        IAddressEntitySyncService AddressEntitySyncService { get; }

        ICalloutEntitySyncService CalloutEntitySyncService { get; }
        ICalloutOrderEntitySyncService CalloutOrderEntitySyncService { get; }
        ICalloutServiceEntitySyncService CalloutServiceEntitySyncService { get; }

        IDiscountsEntitySyncService DiscountsEntitySyncService { get; }
        IDiscountDepartmentEntitySyncService DiscountDepartmentEntitySyncService { get; }
        IDiscountServiceEntitySyncService DiscountServiceEntitySyncService { get; }

        IDoctorsEntitySyncService DoctorsEntitySyncService { get; }

        IMaterialsEntitySyncService MaterialsEntitySyncService { get; }
        IMaterialCategoriesEntitySyncService MaterialCategoriesEntitySyncService { get; }

        IOrderEntitySyncService OrderEntitySyncService { get; }
        IOrderQuestionEntitySyncService OrderQuestionEntitySyncService { get; }
        IOrderServiceEntitySyncService OrderServiceEntitySyncService { get; }
        IOrderTubeEntitySyncService OrderTubeEntitySyncService { get; }

        IPatientEntitySyncService PatientEntitySyncService { get; }

        IDepartmentServiceInfoEntitySyncService DepartmentServiceInfoEntitySyncService { get; }
        IMaterialDepartmentServiceEntitySyncService MaterialDepartmentServiceEntitySyncService { get; }
        IServiceCategoriesEntitySyncService ServiceCategoriesEntitySyncService { get; }
        IServiceComponentEntitySyncService ServiceComponentEntitySyncService { get; }
        IServicesEntitySyncService ServicesEntitySyncService { get; }
    }
}
