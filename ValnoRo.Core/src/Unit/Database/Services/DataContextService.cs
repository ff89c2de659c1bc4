/*
 * Builds the local database layer on one connection. The constructor creates every table listed in
 * TableTypes, blocking until that is done, and then makes one repository per table. The
 * repositories, QueryWrapper and DestroyDbAsync all work through that same connection. TableTypes
 * drives both table creation and the wipe, so a table missing from it is neither created nor
 * emptied.
 */
using System;
using System.Threading.Tasks;
using ValnoRo.Core.Unit.Addresses.Entities;
using ValnoRo.Core.Unit.Addresses.Repository;
using ValnoRo.Core.Unit.Callouts.Entities;
using ValnoRo.Core.Unit.Callouts.Repositories;
using ValnoRo.Core.Unit.Database.Extensions;
using ValnoRo.Core.Unit.Database.Interfaces;
using ValnoRo.Core.Unit.Database.Repository;
using ValnoRo.Core.Unit.Discounts.Entities;
using ValnoRo.Core.Unit.Discounts.Repositories;
using ValnoRo.Core.Unit.Doctors.Entities;
using ValnoRo.Core.Unit.Doctors.Repositories;
using ValnoRo.Core.Unit.Materials.Entities;
using ValnoRo.Core.Unit.Materials.Repositories;
using ValnoRo.Core.Unit.OfflineData.Entities;
using ValnoRo.Core.Unit.OfflineData.Repostitories;
using ValnoRo.Core.Unit.Orders.Entities;
using ValnoRo.Core.Unit.Orders.Repositories;
using ValnoRo.Core.Unit.Patients.Entities;
using ValnoRo.Core.Unit.Patients.Repositories;
using ValnoRo.Core.Unit.Services.Entities;
using ValnoRo.Core.Unit.Services.Repositories;

namespace ValnoRo.Core.Unit.Database.Services
{
    /// <summary>
    /// Creates the tables on first use and hands out one repository per table, all over the same
    /// connection.
    /// </summary>
    internal class DataContextService : IDataContextService
    {
        /// <summary>
        /// Every table of the local database: the repositories' row types, and the addresses that
        /// the callout queries join.
        /// </summary>
        private static readonly Type[] TableTypes =
        {
            typeof(AddressEntity),
            typeof(CalloutEntity),
            typeof(CalloutOrderEntity),
            typeof(CalloutServiceEntity),
            typeof(DiscountEntity),
            typeof(DiscountDepartmentEntity),
            typeof(DiscountServiceEntity),
            typeof(DoctorEntity),
            typeof(MaterialEntity),
            typeof(MaterialCategoryEntity),
            typeof(OfflineRequestEntity),
            typeof(OrderEntity),
            typeof(OrderQuestionEntity),
            typeof(OrderServiceEntity),
            typeof(OrderTubeEntity),
            typeof(PatientEntity),
            typeof(DepartmentServiceInfoEntity),
            typeof(MaterialDepartmentServiceEntity),
            typeof(ServiceCategoryEntity),
            typeof(ServiceComponentEntity),
            typeof(ServiceEntity)
        };

        /// <summary>
        /// Shared by all repositories, and also kept here for QueryWrapper and DestroyDbAsync.
        /// </summary>
        private readonly ISqliteConnectionService _connection;

        /// <summary>
        /// Resolving this service does blocking work: the constructor waits for table creation.
        /// GetResult rethrows any failure from it unwrapped, so the service is not created when the
        /// tables cannot be made.
        /// </summary>
        public DataContextService(ISqliteConnectionService connection)
        {
            // Must be assigned before the table creation below, whose lambda reads the field
            // rather than the parameter.
            _connection = connection;

            // Repositories are used right after the service is resolved, so the tables must exist
            // before the constructor returns. Task.Run keeps the wait off the caller's
            // synchronization context.
            Task.Run(() => _connection.CreateTablesAsync(TableTypes)).GetAwaiter().GetResult();

            // Each repository is created once, here, so every property returns the same instance
            // for the life of this service.
            CalloutsRepository = new CalloutsRepository(connection);
            CalloutOrdersRepository = new CalloutOrdersRepository(connection);
            CalloutServiceRepository = new CalloutServiceRepository(connection);
            DiscountsRepository = new DiscountsRepository(connection);
            DiscountDepartmentsRepository = new DiscountDepartmentsRepository(connection);
            DiscountServicesRepository = new DiscountServicesRepository(connection);
            DoctorRepository = new DoctorRepository(connection);
            MaterialsRepository = new MaterialsRepository(connection);
            MaterialCategoriesRepository = new MaterialCategoriesRepository(connection);
            OfflineRequestsRepository = new OfflineRequestsRepository(connection);
            OrdersRepository = new OrdersRepository(connection);
            OrdersQuestionsRepository = new OrdersQuestionsRepository(connection);
            OrdersServicesRepository = new OrdersServicesRepository(connection);
            OrdersTubesRepository = new OrdersTubesRepository(connection);
            PatientRepository = new PatientRepository(connection);
            // AddressRepository is internal to the core but reaches callers typed as
            // BaseRepository<AddressEntity>.
            AddressRepository = new AddressRepository(connection);
            DepartmentServiceInfoRepository = new DepartmentServiceInfoRepository(connection);
            MaterialDepartmentServiceRepository = new MaterialDepartmentServiceRepository(connection);
            ServiceCategoriesRepository = new ServiceCategoriesRepository(connection);
            ServiceComponentRepository = new ServiceComponentRepository(connection);
            ServicesRepository = new ServicesRepository(connection);
        }

        public BaseRepository<CalloutEntity> CalloutsRepository { get; }
        public BaseRepository<CalloutOrderEntity> CalloutOrdersRepository { get; }
        public BaseRepository<CalloutServiceEntity> CalloutServiceRepository { get; }

        public BaseRepository<DiscountEntity> DiscountsRepository { get; }
        public BaseRepository<DiscountDepartmentEntity> DiscountDepartmentsRepository { get; }
        public BaseRepository<DiscountServiceEntity> DiscountServicesRepository { get; }

        public BaseRepository<DoctorEntity> DoctorRepository { get; }

        public BaseRepository<MaterialEntity> MaterialsRepository { get; }
        public BaseRepository<MaterialCategoryEntity> MaterialCategoriesRepository { get; }

        public BaseRepository<OfflineRequestEntity> OfflineRequestsRepository { get; }

        public BaseRepository<OrderEntity> OrdersRepository { get; }
        public BaseRepository<OrderQuestionEntity> OrdersQuestionsRepository { get; }
        public BaseRepository<OrderServiceEntity> OrdersServicesRepository { get; }
        public BaseRepository<OrderTubeEntity> OrdersTubesRepository { get; }

        public BaseRepository<PatientEntity> PatientRepository { get; }
        public BaseRepository<AddressEntity> AddressRepository { get; }

        public BaseRepository<DepartmentServiceInfoEntity> DepartmentServiceInfoRepository { get; }
        public BaseRepository<MaterialDepartmentServiceEntity> MaterialDepartmentServiceRepository { get; }
        public BaseRepository<ServiceCategoryEntity> ServiceCategoriesRepository { get; }
        public BaseRepository<ServiceComponentEntity> ServiceComponentRepository { get; }
        public BaseRepository<ServiceEntity> ServicesRepository { get; }

        /// <summary>
        /// Gives out the same connection object the repositories hold, not a new one.
        /// </summary>
        public ISqliteConnectionService QueryWrapper => _connection;

        /// <summary>
        /// Empties the tables one by one in TableTypes order, awaiting each delete. There is no
        /// enclosing transaction, so an exception ends the loop and the later tables keep their
        /// rows. The tables themselves remain, so the repositories work again right away without
        /// the constructor's creation step.
        /// </summary>
        public async Task DestroyDbAsync()
        {
            // With the 21 types listed, 21 deletes run, and a type added to TableTypes is wiped
            // with no change here.
            foreach (var tableType in TableTypes)
            {
                // GetTableNameAttribute gets the table name from the type, and that name goes to
                // DeleteAllAsync(string), which empties the whole table.
                await _connection.DeleteAllAsync(tableType.GetTableNameAttribute());
            }
        }
    }
}
