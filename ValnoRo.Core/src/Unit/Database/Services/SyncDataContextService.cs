/*
 * Bundles twenty entity sync services, one for each kind of synced record or link, behind
 * ISyncDataContextService so sync code can reach any of them through a single injected object. The
 * constructor receives every service at once and stores each in a matching get-only property. The
 * set is fixed for the life of the instance, and no property can be swapped later. The class holds
 * no other state and runs no logic of its own: reading a property returns the exact instance
 * passed in.
 */
using ValnoRo.Core.Unit.Addresses.Services.Abstractions;
using ValnoRo.Core.Unit.Callouts.Services.Abstractions;
using ValnoRo.Core.Unit.Database.Interfaces;
using ValnoRo.Core.Unit.Discounts.Services.Adstractions;
using ValnoRo.Core.Unit.Doctors.Services.Abstractions;
using ValnoRo.Core.Unit.Materials.Services.Abstractions;
using ValnoRo.Core.Unit.Orders.Services.Abstractions;
using ValnoRo.Core.Unit.Patients.Services.Abstractions;
using ValnoRo.Core.Unit.Services.Services.Abstractions;

namespace ValnoRo.Core.Unit.Database.Services
{
    /// <summary>
    /// Holds the registered entity sync services so sync code reaches them through one dependency.
    /// </summary>
    internal class SyncDataContextService : ISyncDataContextService
    {
        /// <summary>
        /// Adding a sync service means adding a parameter here, its assignment below and a get-only
        /// property, all together. A null argument is not rejected here; it is stored as is and
        /// only shows up when that property is read.
        /// </summary>
        public SyncDataContextService(
            IAddressEntitySyncService addressEntitySyncService,
            ICalloutEntitySyncService calloutEntitySyncService,
            ICalloutOrderEntitySyncService calloutOrderEntitySyncService,
            ICalloutServiceEntitySyncService calloutServiceEntitySyncService,
            IDiscountsEntitySyncService discountsEntitySyncService,
            IDiscountDepartmentEntitySyncService discountDepartmentEntitySyncService,
            IDiscountServiceEntitySyncService discountServiceEntitySyncService,
            IDoctorsEntitySyncService doctorsEntitySyncService,
            IMaterialsEntitySyncService materialsEntitySyncService,
            IMaterialCategoriesEntitySyncService materialCategoriesEntitySyncService,
            IOrderEntitySyncService orderEntitySyncService,
            IOrderQuestionEntitySyncService orderQuestionEntitySyncService,
            IOrderServiceEntitySyncService orderServiceEntitySyncService,
            IOrderTubeEntitySyncService orderTubeEntitySyncService,
            IPatientEntitySyncService patientEntitySyncService,
            IDepartmentServiceInfoEntitySyncService departmentServiceInfoEntitySyncService,
            IMaterialDepartmentServiceEntitySyncService materialDepartmentServiceEntitySyncService,
            IServiceCategoriesEntitySyncService serviceCategoriesEntitySyncService,
            IServiceComponentEntitySyncService serviceComponentEntitySyncService,
            IServicesEntitySyncService servicesEntitySyncService)
        {
            // Get-only auto-properties can be assigned only in the constructor, which is what
            // keeps this set unchanged after construction.
            AddressEntitySyncService = addressEntitySyncService;
            CalloutEntitySyncService = calloutEntitySyncService;
            CalloutOrderEntitySyncService = calloutOrderEntitySyncService;
            CalloutServiceEntitySyncService = calloutServiceEntitySyncService;
            DiscountsEntitySyncService = discountsEntitySyncService;
            DiscountDepartmentEntitySyncService = discountDepartmentEntitySyncService;
            DiscountServiceEntitySyncService = discountServiceEntitySyncService;
            DoctorsEntitySyncService = doctorsEntitySyncService;
            MaterialsEntitySyncService = materialsEntitySyncService;
            MaterialCategoriesEntitySyncService = materialCategoriesEntitySyncService;
            OrderEntitySyncService = orderEntitySyncService;
            OrderQuestionEntitySyncService = orderQuestionEntitySyncService;
            OrderServiceEntitySyncService = orderServiceEntitySyncService;
            OrderTubeEntitySyncService = orderTubeEntitySyncService;
            PatientEntitySyncService = patientEntitySyncService;
            DepartmentServiceInfoEntitySyncService = departmentServiceInfoEntitySyncService;
            MaterialDepartmentServiceEntitySyncService = materialDepartmentServiceEntitySyncService;
            ServiceCategoriesEntitySyncService = serviceCategoriesEntitySyncService;
            ServiceComponentEntitySyncService = serviceComponentEntitySyncService;
            ServicesEntitySyncService = servicesEntitySyncService;
        }

        /// <summary>
        /// Properties are grouped by area, separated by blank lines: addresses, callouts,
        /// discounts, doctors, materials, orders, patients, then the service-related sync services.
        /// </summary>
        public IAddressEntitySyncService AddressEntitySyncService { get; }

        public ICalloutEntitySyncService CalloutEntitySyncService { get; }
        public ICalloutOrderEntitySyncService CalloutOrderEntitySyncService { get; }
        public ICalloutServiceEntitySyncService CalloutServiceEntitySyncService { get; }

        /// <summary>
        /// The discount service writes rows through InsertOrUpdate. The two link services delete
        /// links by discount id and replace them with new link rows.
        /// </summary>
        public IDiscountsEntitySyncService DiscountsEntitySyncService { get; }
        public IDiscountDepartmentEntitySyncService DiscountDepartmentEntitySyncService { get; }
        public IDiscountServiceEntitySyncService DiscountServiceEntitySyncService { get; }

        /// <summary>
        /// Doctors, materials and material categories each write through InsertOrUpdate and return
        /// the list of entities.
        /// </summary>
        public IDoctorsEntitySyncService DoctorsEntitySyncService { get; }

        public IMaterialsEntitySyncService MaterialsEntitySyncService { get; }
        public IMaterialCategoriesEntitySyncService MaterialCategoriesEntitySyncService { get; }

        public IOrderEntitySyncService OrderEntitySyncService { get; }
        public IOrderQuestionEntitySyncService OrderQuestionEntitySyncService { get; }
        public IOrderServiceEntitySyncService OrderServiceEntitySyncService { get; }
        public IOrderTubeEntitySyncService OrderTubeEntitySyncService { get; }

        public IPatientEntitySyncService PatientEntitySyncService { get; }

        public IDepartmentServiceInfoEntitySyncService DepartmentServiceInfoEntitySyncService { get; }
        public IMaterialDepartmentServiceEntitySyncService MaterialDepartmentServiceEntitySyncService { get; }
        public IServiceCategoriesEntitySyncService ServiceCategoriesEntitySyncService { get; }
        public IServiceComponentEntitySyncService ServiceComponentEntitySyncService { get; }
        public IServicesEntitySyncService ServicesEntitySyncService { get; }
    }
}
