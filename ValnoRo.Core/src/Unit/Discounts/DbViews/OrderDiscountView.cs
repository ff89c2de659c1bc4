using System;
using welbeTra.Core.Units.Discounts.Enums;

namespace ValnoRo.Core.Unit.Discounts.DbViews
{
    /// <summary>
    /// A discount as offered for an order, read from the Discounts table.
    /// </summary>
    public class OrderDiscountView
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public DiscountTypeEnum Type { get; set; }

        public DateTime? DateStart { get; set; }

        public DateTime? DateEnd { get; set; }

        public double Value { get; set; }

        public bool IsActive { get; set; }
    }
}
