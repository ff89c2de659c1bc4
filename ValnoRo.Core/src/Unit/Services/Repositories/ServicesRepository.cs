/*
 * Repository for ServiceEntity rows. It only forwards the connection service to BaseRepository.
 */
using ValnoRo.Core.Unit.Database.Interfaces;
using ValnoRo.Core.Unit.Database.Repository;
using ValnoRo.Core.Unit.Services.Entities;

namespace ValnoRo.Core.Unit.Services.Repositories
{
    internal class ServicesRepository : BaseRepository<ServiceEntity>
    {
        public ServicesRepository(ISqliteConnectionService connection) : base(connection)
        {
        }
    }
}
