/*
 * SQLite link row in "CalloutOrders" that pairs one callout id with one order id; each order gets
 * one row.
 */
using ValnoRo.Core.Unit.Database.Models;
using SQLite;

namespace ValnoRo.Core.Unit.Callouts.Entities
{
    [Table("CalloutOrders")]
    public class CalloutOrderEntity : Entity
    {
        public string Id { get; set; }

        public string CalloutId { get; set; }

        public string OrderId { get; set; }
    }
}
