/*
 * SQLite row in the ServiceCategories table. ServiceCategoryMapper fills it from a ServiceCategory
 * by copying every field one to one.
 */
using ValnoRo.Core.Unit.Database.Models;
using SQLite;

namespace ValnoRo.Core.Unit.Services.Entities
{
    [Table("ServiceCategories")]
    public class ServiceCategoryEntity : Entity
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public int Type { get; set; }

        public bool CanEdit { get; set; }
        
        public long LastUpdated { get; set; }
    }
}
