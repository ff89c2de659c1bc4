/*
 * SQLite repository for MaterialCategoryEntity rows; it adds nothing to BaseRepository and only
 * passes the connection service to the base constructor.
 */
using ValnoRo.Core.Unit.Database.Interfaces;
using ValnoRo.Core.Unit.Database.Repository;
using ValnoRo.Core.Unit.Materials.Entities;

namespace ValnoRo.Core.Unit.Materials.Repositories
{
    internal class MaterialCategoriesRepository : BaseRepository<MaterialCategoryEntity>
    {
        public MaterialCategoriesRepository(
            ISqliteConnectionService connection) : base(connection)
        {

        }


    }
}
