/*
 * Assigns a numeric priority to an offline command by its name, with lower numbers for commands
 * that appear earlier in the chain. For example, a partial patient save gets 0 and a callout close
 * gets 6. ProceedOrder and EditCalloutServices share 5.
 */
using ValnoRo.Core.Unit.Callouts.API;
using ValnoRo.Core.Unit.Orders.API;
using ValnoRo.Core.Unit.Patients.API;

namespace ValnoRo.Core.Unit.OfflineData.Factories
{
    public static class OfflineCommandProirityFactory
    {
        public static int GetOfflineCommandPriority(string command)
        {
            if (command == PatientApiCommand.SavePartialPatient.Name)
            {
                return 0;
            }
            else if (command == OrderApiCommand.SaveOrder.Name)
            {
                return 1;
            }
            else if (command == OrderApiCommand.UpdateOrderBarcode.Name)
            {
                return 2;
            }
            else if (command == CalloutsApiCommand.AddOrderToCallout.Name)
            {
                return 3;
            }
            else if (command == CalloutsApiCommand.DeleteOrderFromCallout.Name)
            {
                return 4;
            }
            else if (command == OrderApiCommand.ProceedOrder.Name || command == CalloutsApiCommand.EditCalloutServices.Name)
            {
                return 5;
            }
            else if (command == CalloutsApiCommand.CloseCallout.Name)
            {
                return 6;
            }
            else return 10;
        }
    }
}
