using ValnoRo.Core.Unit.Database.Models;
using SQLite;

namespace ValnoRo.Core.Unit.Addresses.Entities
{
    /// <summary>
    /// Stored in the SQLite table "Addresses", which the callout queries join on by that name.
    /// </summary>
    [Table("Addresses")]
    public class AddressEntity : Entity
    {
        public string Id { get; set; }
        public string Description { get; set; }
        public string BuildingName { get; set; }
        public string BuildingNumber { get; set; }
        public string Comment { get; set; }
        public double? Latitude { get; set; }
        public double? Longitude { get; set; }
    }
}
