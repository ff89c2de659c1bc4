/*
 * Repository for DoctorEntity with no members beyond BaseRepository, built on the injected SQLite
 * connection service.
 */
using ValnoRo.Core.Unit.Doctors.Entities;
using ValnoRo.Core.Unit.Database.Interfaces;
using ValnoRo.Core.Unit.Database.Repository;

namespace ValnoRo.Core.Unit.Doctors.Repositories
{
    internal class DoctorRepository : BaseRepository<DoctorEntity>
    {
        public DoctorRepository(ISqliteConnectionService connection) : base(connection)
        {
        }
    }
}
