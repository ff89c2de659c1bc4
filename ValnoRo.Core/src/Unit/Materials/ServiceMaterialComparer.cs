using System.Collections.Generic;
using ValnoRo.Core.Unit.Materials.DbViews;

namespace ValnoRo.Core.Unit.Materials
{
    public class ServiceMaterialComparer : IEqualityComparer<ServiceMaterialView>
    {
        /// <summary>
        /// Single shared instance. The constructor is private.
        /// </summary>
        public static IEqualityComparer<ServiceMaterialView> Instance { get; } = new ServiceMaterialComparer();
        private ServiceMaterialComparer()
        {
        }

        public bool Equals(ServiceMaterialView x, ServiceMaterialView y)
        {
            // Two nulls are equal, and a null is never equal to an item. Items match by Id alone.
            return x?.Id == y?.Id;
        }

        // If Equals() returns true for a pair of objects
        // then GetHashCode() must return the same value for these objects.

        public int GetHashCode(ServiceMaterialView obj)
        {
            // Returning the same value for every item keeps the hash consistent with Equals,
            // including for null items.
            return 0;
        }
    }
}
