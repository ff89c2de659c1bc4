/*
 * Repository for callout rows; all of its behaviour comes from the shared base repository, and it
 * is also used to run raw scalar SQL against the callouts table.
 */
using ValnoRo.Core.Unit.Callouts.Entities;
using ValnoRo.Core.Unit.Database.Extensions;
using ValnoRo.Core.Unit.Database.Interfaces;
using ValnoRo.Core.Unit.Database.Repository;
using ValnoRo.Core.Unit.Doctors.Entities;

namespace ValnoRo.Core.Unit.Callouts.Repositories
{
    internal class CalloutsRepository : BaseRepository<CalloutEntity>
    {
        public CalloutsRepository(ISqliteConnectionService connection) : base(connection)
        {
        }
    }
}
