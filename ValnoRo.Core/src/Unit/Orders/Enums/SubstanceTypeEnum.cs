/*
 * Substance kinds: two kinds of blood, a material, or free.
 */
namespace ValnoRo.Core.Unit.Orders.Enums
{
    public enum SubstanceTypeEnum
    {
        DeoxygenatedBlood,
        CapillaryBlood,
        Material,
        Free
    }
}
