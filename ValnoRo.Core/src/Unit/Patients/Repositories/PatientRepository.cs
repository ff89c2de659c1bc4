/*
 * Repository for PatientEntity rows. All its behaviour comes from the base repository and the
 * SQLite connection passed in.
 */
using ValnoRo.Core.Unit.Database.Interfaces;
using ValnoRo.Core.Unit.Database.Repository;
using ValnoRo.Core.Unit.Patients.Entities;

namespace ValnoRo.Core.Unit.Patients.Repositories
{
    class PatientRepository : BaseRepository<PatientEntity>
    {
        public PatientRepository(ISqliteConnectionService connection) : base(connection)
        {
        }
    }
}
