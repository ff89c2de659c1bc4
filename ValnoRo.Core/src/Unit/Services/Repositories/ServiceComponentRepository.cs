/*
 * Repository for ServiceComponentEntity rows. It only hands the SQLite connection service to
 * BaseRepository.
 */
using ValnoRo.Core.Unit.Database.Interfaces;
using ValnoRo.Core.Unit.Database.Repository;
using ValnoRo.Core.Unit.Services.Entities;

namespace ValnoRo.Core.Unit.Services.Repositories
{
    internal class ServiceComponentRepository : BaseRepository<ServiceComponentEntity>
    {
        public ServiceComponentRepository(ISqliteConnectionService connection) : base(connection)
        {
        }
    }
}
