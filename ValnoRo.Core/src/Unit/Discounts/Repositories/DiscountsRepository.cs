/*
 * Repository for discount rows, with every query and write coming from BaseRepository over the
 * injected connection service.
 */
using ValnoRo.Core.Unit.Database.Interfaces;
using ValnoRo.Core.Unit.Database.Repository;
using ValnoRo.Core.Unit.Discounts.Entities;

namespace ValnoRo.Core.Unit.Discounts.Repositories
{
    internal class DiscountsRepository : BaseRepository<DiscountEntity>
    {
        public DiscountsRepository(ISqliteConnectionService connection) : base(connection)
        {
        }
    }
}
