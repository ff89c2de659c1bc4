/*
 * SQLite row in the Materials table, built from the server model by MaterialMapper and written by
 * MaterialsEntitySyncService, whose InsertOrUpdateWithoutTime stores LastUpdated as 0 for new
 * rows.
 */
using ValnoRo.Core.Unit.Database.Models;

using SQLite;


namespace ValnoRo.Core.Unit.Materials.Entities
{
    [Table("Materials")]
    public class MaterialEntity : Entity
    {
        public string Id { get; set; }
        public string ExtId { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Color { get; set; }
        public string CategoryId { get; set; }
        public bool IsActive { get; set; }
        public long LastUpdated { get; set; }
    }
}
