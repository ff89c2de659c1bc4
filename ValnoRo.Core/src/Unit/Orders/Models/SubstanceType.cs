/*
 * Pairs a display name with its SubstanceTypeEnum value.
 */
using ValnoRo.Core.Unit.Orders.Enums;

namespace ValnoRo.Core.Unit.Orders.Models
{
    public class SubstanceType
    {
        public string Name { get; set; }
        public SubstanceTypeEnum Type { get; set; }
    }
}
