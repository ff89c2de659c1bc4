/*
 * SQLite row in the Services table. ServiceMapper builds it from a ShortService, copying every
 * field one to one, including the category link, default price, active flag, LastUpdated and PLU.
 */
using ValnoRo.Core.Unit.Database.Models;
using SQLite;

namespace ValnoRo.Core.Unit.Services.Entities
{
    [Table("Services")]
    public class ServiceEntity : Entity
    {
        public string Id { get; set; }

        public string Code { get; set; }

        public string Name { get; set; }

        public string Remark { get; set; }

        public bool Questions { get; set; }

        public bool IsDiscountAllowed { get; set; }

        public string CategoryId { get; set; }

        public string ExtId { get; set; }

        public double DefaultPrice { get; set; }
        
        public bool IsActive { get; set; }

        public long LastUpdated { get; set; }

        public int Plu { get; set; }
    }
}
