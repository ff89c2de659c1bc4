/*
 * SQLite repository for MaterialEntity rows with no members of its own; all behaviour comes from
 * BaseRepository, which receives the connection service.
 */
using ValnoRo.Core.Unit.Database.Interfaces;
using ValnoRo.Core.Unit.Database.Repository;
using ValnoRo.Core.Unit.Materials.Entities;

namespace ValnoRo.Core.Unit.Materials.Repositories
{
    internal class MaterialsRepository : BaseRepository<MaterialEntity>
    {
        public MaterialsRepository(
            ISqliteConnectionService connection) : base(connection)
        {
        }
    }
}
