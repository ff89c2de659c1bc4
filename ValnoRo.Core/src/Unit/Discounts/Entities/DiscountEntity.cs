using System;
using ValnoRo.Core.Unit.Database.Models;
using SQLite;
using welbeTra.Core.Units.Discounts.Enums;

namespace ValnoRo.Core.Unit.Discounts.Entities
{
    /// <summary>
    /// Local cache row for one discount, stored in the "Discounts" table that the order queries
    /// read.
    /// </summary>
    [Table("Discounts")]
    public class DiscountEntity : Entity
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public DiscountTypeEnum Type { get; set; }

        public double Value { get; set; }

        /// <summary>
        /// Stored as ticks, which the order query compares with DateTime.Now.Ticks.
        /// </summary>
        public DateTime? DateStart { get; set; }

        public DateTime? DateEnd { get; set; }

        public bool IsActive { get; set; }

        public string Comment { get; set; }

        /// <summary>
        /// Server timestamp; MAX(LastUpdated) is where the next sync starts.
        /// </summary>
        public long LastUpdated { get; set; }
    }
}
