/*
 * Orders ServicePOCO items by price, placing null items or null prices before the rest.
 */
using System.Collections.Generic;
using ValnoRo.Core.Unit.Services.Models;

namespace ValnoRo.Core.Unit.Services.Comparers
{
    public class ServicesComparer : IComparer<ServicePOCO>
    {
        /// <summary>
        /// The constructor is private, so this shared instance is the only one.
        /// </summary>
        public static IComparer<ServicePOCO> Instance { get; } = new ServicesComparer();

        private ServicesComparer()
        {
            
        }
        
        /// <summary>
        /// Two null items compare equal.
        /// </summary>
        public int Compare(ServicePOCO x, ServicePOCO y)
        {
            if (x?.Price == null)
            {
                // When x or its price is null, x equals a y that is also null and otherwise sorts
                // first, so comparing null with a priced item gives -1.
                return y?.Price == null ? 0 : -1;
            }
            
            if (y?.Price == null)
            {
                return 1;
            }
            
            // When both prices are present they use natural ordering, so 3 against 5 gives a
            // negative result.
            return x.Price.CompareTo(y.Price);
        }
    }
}
