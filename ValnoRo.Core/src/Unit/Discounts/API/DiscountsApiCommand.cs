/*
 * Declares discount API commands as typesafe enum members, each pairing an integer value with a
 * string name.
 */
using ValnoRo.Core.Unit.Network.Models;

namespace ValnoRo.Core.Unit.Discounts.API
{
    internal class DiscountsApiCommand : TypesafeEnum
    {
        /// <summary>
        /// The only command declared here, with value 0.
        /// </summary>
        public static readonly DiscountsApiCommand GetUpdatedDiscounts = new DiscountsApiCommand(0, "get_updated_discounts");

        public DiscountsApiCommand(int value, string name) : base(value, name)
        {
        }
    }
}
