/*
 * Flat result shape for material queries, pairing material fields with a Category string and
 * MaterialCategoryId; it holds data only, no logic.
 */
namespace ValnoRo.Core.Unit.Materials.DbViews
{
    public class MaterialView
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Code { get; set; }
        public string Category { get; set; }
        public string Description { get; set; }
        public string Color { get; set; }
        public bool IsActive { get; set; }
        public string MaterialCategoryId { get; set; }
    }
}
