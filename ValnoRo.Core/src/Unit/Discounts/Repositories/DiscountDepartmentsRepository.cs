/*
 * Gives the discount-to-department link rows the shared BaseRepository data access over the
 * injected connection service, adding no members of its own.
 */
using ValnoRo.Core.Unit.Database.Interfaces;
using ValnoRo.Core.Unit.Database.Repository;
using ValnoRo.Core.Unit.Discounts.Entities;

namespace ValnoRo.Core.Unit.Discounts.Repositories
{
    internal class DiscountDepartmentsRepository : BaseRepository<DiscountDepartmentEntity>
    {
        public DiscountDepartmentsRepository(ISqliteConnectionService connection) : base(connection)
        {
        }
    }
}
