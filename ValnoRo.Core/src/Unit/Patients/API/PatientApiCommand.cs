/*
 * Defines the patient API commands as typesafe-enum constants, each pairing an integer value with
 * the snake_case name of its command.
 */
using ValnoRo.Core.Unit.Network.Models;
using ValnoRo.Core.Unit.User.API;

namespace ValnoRo.Core.Unit.Patients.API
{
    internal sealed class PatientApiCommand : TypesafeEnum
    {
        /// <summary>
        /// Values run from 0 to 3 in declaration order, and each constant is created as a
        /// UserApiCommand instance.
        /// </summary>
        public static readonly UserApiCommand AutocompletePatients = new UserApiCommand(0, "autocomplete_patients");
        public static readonly UserApiCommand SavePartialPatient = new UserApiCommand(1, "save_partial_patient");
        public static readonly UserApiCommand ActualizePatients = new UserApiCommand(2, "actualize_patients");
        public static readonly UserApiCommand GetPatientsInfo = new UserApiCommand(3, "get_patients_info");

        public PatientApiCommand(int value, string name) : base(value, name)
        {
        }
    }
}
