/*
 * Repository for MaterialDepartmentServiceEntity link rows. Everything except forwarding the
 * connection service comes from BaseRepository.
 */
using ValnoRo.Core.Unit.Database.Interfaces;
using ValnoRo.Core.Unit.Database.Repository;
using ValnoRo.Core.Unit.Services.Entities;

namespace ValnoRo.Core.Unit.Services.Repositories
{
    internal class MaterialDepartmentServiceRepository : BaseRepository<MaterialDepartmentServiceEntity>
    {
        public MaterialDepartmentServiceRepository(ISqliteConnectionService connection) : base(connection)
        {
        }
    }
}
