/*
 * Links one service id to one material id in query results.
 */
namespace ValnoRo.Core.Unit.Services.DbViews
{
    public class OrderMaterialView
    {
        public string ServiceId { get; set; }

        public string MaterialId { get; set; }
    }
}
