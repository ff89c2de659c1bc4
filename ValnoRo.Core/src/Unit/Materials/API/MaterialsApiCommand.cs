/*
 * Defines one static command, value 0 with the get_updated_materials name; the public constructor
 * only forwards both arguments to TypesafeEnum.
 */
using ValnoRo.Core.Unit.Network.Models;

namespace ValnoRo.Core.Unit.Materials.API
{
    internal class MaterialsApiCommand : TypesafeEnum
    {
        public static readonly MaterialsApiCommand GetUpdatedMaterials = new MaterialsApiCommand(0, "get_updated_materials");

        public MaterialsApiCommand(int value, string name) : base(value, name) { }
    }
}
