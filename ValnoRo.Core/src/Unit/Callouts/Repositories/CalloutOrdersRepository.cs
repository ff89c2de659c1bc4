/*
 * Repository for callout-to-order link rows, built on the shared base repository over the SQLite
 * connection service with no members of its own.
 */
using ValnoRo.Core.Unit.Callouts.Entities;
using ValnoRo.Core.Unit.Database.Interfaces;
using ValnoRo.Core.Unit.Database.Repository;

namespace ValnoRo.Core.Unit.Callouts.Repositories
{
    internal class CalloutOrdersRepository : BaseRepository<CalloutOrderEntity>
    {
        public CalloutOrdersRepository(ISqliteConnectionService connection) : base(connection)
        {
        }
    }
}
