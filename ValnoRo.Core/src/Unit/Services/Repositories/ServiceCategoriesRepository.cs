/*
 * Repository for ServiceCategoryEntity rows. It only hands the SQLite connection service to
 * BaseRepository.
 */
using ValnoRo.Core.Unit.Database.Interfaces;
using ValnoRo.Core.Unit.Database.Repository;
using ValnoRo.Core.Unit.Services.Entities;

namespace ValnoRo.Core.Unit.Services.Repositories
{
    internal class ServiceCategoriesRepository : BaseRepository<ServiceCategoryEntity>
    {
        public ServiceCategoriesRepository(ISqliteConnectionService connection) : base(connection)
        {
        }
    }
}
