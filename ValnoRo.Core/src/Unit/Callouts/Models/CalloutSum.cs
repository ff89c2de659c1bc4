/*
 * Holds one callout's order, service and total amounts, keyed by its id.
 */
namespace ValnoRo.Core.Unit.Callouts.Models
{
    public class CalloutSum
    {
        public string CalloutId {get; set; }
        public double OrdersTotalAmount { get; set; }
        public double CalloutServicesAmount { get; set; }
        public double TotalAmount { get; set; }
    }
}
