/*
 * Row in "OrderTubes" for one tube of an order. OrderTubesMapper converts it to and from
 * PreanalyticTube and takes OrderId from its caller.
 */
using ValnoRo.Core.Unit.Database.Models;
using SQLite;

namespace ValnoRo.Core.Unit.Orders.Entities
{
    [Table("OrderTubes")]
    public class OrderTubeEntity : Entity
    {
        public string Id { get; set; }

        public string OrderId { get; set; }

        public int ExtId { get; set; }

        public string Name { get; set; }

        public string Color { get; set; }

        public int Quantity { get; set; }
    }
}
