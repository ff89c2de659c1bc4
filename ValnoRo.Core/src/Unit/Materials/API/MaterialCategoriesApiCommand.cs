/*
 * Declares a command type with one static instance, value 0 named get_updated_material_categories,
 * whose constructor passes value and name straight to the TypesafeEnum base.
 */
using ValnoRo.Core.Unit.Network.Models;

namespace ValnoRo.Core.Unit.Materials.API
{
    internal class MaterialCategoriesApiCommand : TypesafeEnum
    {
        public static readonly MaterialCategoriesApiCommand GetUpdatedMaterialCategories = new MaterialCategoriesApiCommand(0, "get_updated_material_categories");
        
        public MaterialCategoriesApiCommand(int value, string name) : base(value, name) { }
    }
}
