/*
 * A minimal service row that holds only id, name, price and code.
 */
namespace ValnoRo.Core.Unit.Services.DbViews
{
    public class ServiceView
    {
        public string Id { get; set; }

        public string Name { get; set; }
        
        public double Price { get; set; }

        public string Code { get; set; }
    }
}
