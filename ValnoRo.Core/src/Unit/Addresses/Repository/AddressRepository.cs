using ValnoRo.Core.Unit.Addresses.Entities;
using ValnoRo.Core.Unit.Database.Interfaces;
using ValnoRo.Core.Unit.Database.Repository;

namespace ValnoRo.Core.Unit.Addresses.Repository
{
    /// <summary>
    /// Address table access through the shared base repository, with nothing added.
    /// </summary>
    class AddressRepository : BaseRepository<AddressEntity>
    {
        public AddressRepository(ISqliteConnectionService connection) : base(connection)
        {
        }
    }
}
