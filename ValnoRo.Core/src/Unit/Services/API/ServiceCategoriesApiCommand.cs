/*
 * Typesafe enum for the service category commands; its single value pairs number 0 with a
 * snake_case command name handed to the TypesafeEnum base.
 */
using ValnoRo.Core.Unit.Network.Models;

namespace ValnoRo.Core.Unit.Services.API
{
    internal sealed class ServiceCategoriesApiCommand : TypesafeEnum
    {
        public static readonly ServiceCategoriesApiCommand GetUpdatedServiceCategories = new ServiceCategoriesApiCommand(0, "get_updated_service_categories");

        public ServiceCategoriesApiCommand(int value, string name) : base(value, name) { }
    }
}
