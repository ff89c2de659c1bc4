/*
 * SQLite row in the DepartmentServiceInfo table. It ties a service to a department with its price,
 * working days and discount flag, plus an Updated value.
 */
using ValnoRo.Core.Unit.Database.Models;
using SQLite;

namespace ValnoRo.Core.Unit.Services.Entities
{
    [Table("DepartmentServiceInfo")]
    public class DepartmentServiceInfoEntity : Entity
    {
        public string Id { get; set; }

        public string ServiceId { get; set; }
        
        public string DepartmentId { get; set; }

        public double Price { get; set; }

        public int WorkingDays { get; set; }
        
        public long Updated { get; set; }
        
        public bool IsDiscountAllowedForDepartment { get; set; }
    }
}
