/*
 * Typesafe enum for the services commands: two values, numbered 0 and 1, each handing its number
 * and snake_case command name to the TypesafeEnum base constructor.
 */
using ValnoRo.Core.Unit.Network.Models;

namespace ValnoRo.Core.Unit.Services.API
{
    internal sealed class ServicesApiCommand : TypesafeEnum
    {
        public static readonly ServicesApiCommand GetUpdatedServices = new ServicesApiCommand(0, "get_updated_services");

        public static readonly ServicesApiCommand GetUpdateDepartmentServicesInfo = new ServicesApiCommand(1, "get_updated_department_services_info");

        public ServicesApiCommand(int value, string name) : base(value, name) { }
    }
}
