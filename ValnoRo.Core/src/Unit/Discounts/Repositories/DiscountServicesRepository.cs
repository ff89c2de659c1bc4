/*
 * Repository for the discount-to-service link rows, taking all its data access from BaseRepository
 * over the injected connection service.
 */
using ValnoRo.Core.Unit.Database.Interfaces;
using ValnoRo.Core.Unit.Database.Repository;
using ValnoRo.Core.Unit.Discounts.Entities;

namespace ValnoRo.Core.Unit.Discounts.Repositories
{
    internal class DiscountServicesRepository : BaseRepository<DiscountServiceEntity>
    {
        public DiscountServicesRepository(ISqliteConnectionService connection) : base(connection)
        {
        }
    }
}
