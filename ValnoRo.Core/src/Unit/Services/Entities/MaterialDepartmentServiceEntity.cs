/*
 * SQLite row in the MaterialDepartmentService table. It links a material to a service within a
 * department and refers to the DepartmentServiceInfo row by its id.
 */
using ValnoRo.Core.Unit.Database.Models;
using SQLite;

namespace ValnoRo.Core.Unit.Services.Entities
{
    [Table("MaterialDepartmentService")]
    public class MaterialDepartmentServiceEntity: Entity
    {
        public string Id { get; set; }

        public string DepartmentServiceInfoId { get; set; }
        
        public string DepartmentId { get; set; }
        
        public string ServiceId { get; set; }
        
        public string MaterialId { get; set; }
    }
}
