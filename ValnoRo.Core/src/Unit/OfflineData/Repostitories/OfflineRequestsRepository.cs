/*
 * Gives OfflineRequestEntity rows the storage operations of BaseRepository over the SQLite
 * connection passed in, adding nothing of its own.
 */
using ValnoRo.Core.Unit.Database.Interfaces;
using ValnoRo.Core.Unit.Database.Repository;
using ValnoRo.Core.Unit.OfflineData.Entities;

namespace ValnoRo.Core.Unit.OfflineData.Repostitories
{
    internal class OfflineRequestsRepository : BaseRepository<OfflineRequestEntity>
    {
        public OfflineRequestsRepository(ISqliteConnectionService connection) : base(connection)
        {
        }
    }
}
