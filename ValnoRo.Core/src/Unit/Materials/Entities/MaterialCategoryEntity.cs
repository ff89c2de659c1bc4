/*
 * SQLite row in the MaterialCategories table, filled from the server model by
 * MaterialCategoryMapper; LastUpdated carries the server's updated stamp.
 */
using ValnoRo.Core.Unit.Database.Models;

using SQLite;

using System;

namespace ValnoRo.Core.Unit.Materials.Entities
{
    [Table("MaterialCategories")]
    public class MaterialCategoryEntity : Entity
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public int Type { get; set; }
        public bool CanEdit { get; set; }
        public long LastUpdated { get; set; }
    }
}
