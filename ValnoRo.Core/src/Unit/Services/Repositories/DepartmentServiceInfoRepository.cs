/*
 * Repository for DepartmentServiceInfoEntity rows. It adds nothing to BaseRepository beyond
 * passing the SQLite connection service through.
 */
using ValnoRo.Core.Unit.Database.Interfaces;
using ValnoRo.Core.Unit.Database.Repository;
using ValnoRo.Core.Unit.Services.Entities;

namespace ValnoRo.Core.Unit.Services.Repositories
{
    internal class DepartmentServiceInfoRepository : BaseRepository<DepartmentServiceInfoEntity>
    {
        public DepartmentServiceInfoRepository(ISqliteConnectionService connection) : base(connection)
        {
        }
    }
}
