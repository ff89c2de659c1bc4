/*
 * Defines the order API commands as shared static instances of a typesafe enum. Each instance
 * pairs an integer value with a snake_case command name, and both are passed unchanged to the base
 * constructor.
 */
using ValnoRo.Core.Unit.Network.Models;

namespace ValnoRo.Core.Unit.Orders.API
{
    public class OrderApiCommand : TypesafeEnum
    {
        public static readonly OrderApiCommand GetUpdatedOrders = new OrderApiCommand(0, "get_updated_orders");

        public static readonly OrderApiCommand SaveOrder = new OrderApiCommand(1, "save_order");

        public static readonly OrderApiCommand ProceedOrder = new OrderApiCommand(2, "proceed_order");

        public static readonly OrderApiCommand DeleteOrder = new OrderApiCommand(3, "delete_order");

        public static readonly OrderApiCommand UpdateOrderBarcode = new OrderApiCommand(4, "update_order_barcode");
        
        public static readonly OrderApiCommand OnUpdateOrder = new OrderApiCommand(10, "update_order");
        
        public static readonly OrderApiCommand GetPreanalytics = new OrderApiCommand(10, "preanalytics");




        /// <summary>
        /// The constructor is public, so code outside this class can create further command
        /// instances besides the static ones.
        /// </summary>
        public OrderApiCommand(int value, string name) : base(value, name)
        {

        }
    }
}
