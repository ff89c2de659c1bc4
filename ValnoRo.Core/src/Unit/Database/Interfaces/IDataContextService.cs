/*
 * Gives the rest of the core one object for the local database: a generic repository per table,
 * the shared connection for hand-written joins, and a full wipe. In DataContextService all of
 * these sit on one connection, so a repository call and a QueryWrapper query see the same data.
 */
using System.Threading.Tasks;
using ValnoRo.Core.Unit.Addresses.Entities;
using ValnoRo.Core.Unit.Callouts.Entities;
using ValnoRo.Core.Unit.Database.Repository;
using ValnoRo.Core.Unit.Discounts.Entities;
using ValnoRo.Core.Unit.Doctors.Entities;
using ValnoRo.Core.Unit.Materials.Entities;
using ValnoRo.Core.Unit.OfflineData.Entities;
using ValnoRo.Core.Unit.Orders.Entities;
using ValnoRo.Core.Unit.Patients.Entities;
using ValnoRo.Core.Unit.Services.Entities;

namespace ValnoRo.Core.Unit.Database.Interfaces
{
    /// <summary>
    /// The local database: one repository per table, the raw connection for hand-written queries,
    /// and wiping all data on logout.
    /// </summary>
    public interface IDataContextService
    {
        /// <summary>
        /// AddressEntitySyncService reads this one in id batches with a predicate. It then calls
        /// UpdateAll for the rows it found and InsertAllAsync for the rest.
        /// </summary>
        BaseRepository<AddressEntity> AddressRepository { get; }
        /// <summary>
        /// Each property is typed as BaseRepository&lt;T&gt;, so it exposes only the generic
        /// operations, whatever repository class stands behind it. A new table needs a property
        /// here, a matching one in DataContextService, and its type in
        /// DataContextService.TableTypes so that the table is created and wiped.
        /// </summary>
        BaseRepository<CalloutEntity> CalloutsRepository { get; }
        BaseRepository<CalloutOrderEntity> CalloutOrdersRepository { get; }
        BaseRepository<CalloutServiceEntity> CalloutServiceRepository { get; }

        BaseRepository<DiscountEntity> DiscountsRepository { get; }
        BaseRepository<DiscountDepartmentEntity> DiscountDepartmentsRepository { get; }
        BaseRepository<DiscountServiceEntity> DiscountServicesRepository { get; }

        BaseRepository<DoctorEntity> DoctorRepository { get; }

        BaseRepository<MaterialEntity> MaterialsRepository { get; }
        BaseRepository<MaterialCategoryEntity> MaterialCategoriesRepository { get; }

        BaseRepository<OfflineRequestEntity> OfflineRequestsRepository { get; }

        BaseRepository<OrderEntity> OrdersRepository { get; }
        BaseRepository<OrderQuestionEntity> OrdersQuestionsRepository { get; }
        BaseRepository<OrderServiceEntity> OrdersServicesRepository { get; }
        BaseRepository<OrderTubeEntity> OrdersTubesRepository { get; }

        BaseRepository<PatientEntity> PatientRepository { get; }

        BaseRepository<DepartmentServiceInfoEntity> DepartmentServiceInfoRepository { get; }
        BaseRepository<MaterialDepartmentServiceEntity> MaterialDepartmentServiceRepository { get; }
        BaseRepository<ServiceCategoryEntity> ServiceCategoriesRepository { get; }
        BaseRepository<ServiceComponentEntity> ServiceComponentRepository { get; }
        BaseRepository<ServiceEntity> ServicesRepository { get; }

        /// <summary>
        /// The connection itself, for queries that join several tables into a view.
        /// </summary>
        ISqliteConnectionService QueryWrapper { get; }

        /// <summary>
        /// Deletes every row of every table; the tables stay, empty.
        /// </summary>
        Task DestroyDbAsync();
    }
}
