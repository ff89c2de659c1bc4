/*
 * Callout API commands, each pairing an integer value with a name, covering fetching updated
 * callouts, editing services, adding or removing orders, and closing, updating or deleting
 * callouts.
 */
using ValnoRo.Core.Unit.Network.Models;

namespace ValnoRo.Core.Unit.Callouts.API
{
    /// <summary>
    /// The class is not sealed and its constructor is public, so subclasses and further instances
    /// can be created outside this class.
    /// </summary>
    internal class CalloutsApiCommand : TypesafeEnum
    {
        public CalloutsApiCommand(int value, string name) : base(value, name) { }

        public static readonly CalloutsApiCommand GetUpdatedCallouts = new CalloutsApiCommand(0, "get_updated_callouts");
        public static readonly CalloutsApiCommand EditCalloutServices = new CalloutsApiCommand(1, "edit_callout_services");
        public static readonly CalloutsApiCommand DeleteOrderFromCallout = new CalloutsApiCommand(2, "delete_order_from_callout");
        public static readonly CalloutsApiCommand AddOrderToCallout = new CalloutsApiCommand(3, "add_order_to_callout");
        public static readonly CalloutsApiCommand CloseCallout = new CalloutsApiCommand(4, "close_callout");
        public static readonly CalloutsApiCommand UpdateCallout = new CalloutsApiCommand(5, "update_callout");
        /// <summary>
        /// Value 8 follows 5, leaving 6 and 7 unassigned, so these values cannot be used as
        /// contiguous positions.
        /// </summary>
        public static readonly CalloutsApiCommand DeleteCallout = new CalloutsApiCommand(8, "delete_callout");
    }
}
