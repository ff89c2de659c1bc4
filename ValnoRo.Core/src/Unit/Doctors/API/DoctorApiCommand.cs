/*
 * Declares a typesafe-enum class whose static fields each pair an integer with a command-name
 * string for doctor API requests.
 */
using ValnoRo.Core.Unit.Network.Models;
using ValnoRo.Core.Unit.User.API;

namespace ValnoRo.Core.Unit.Doctors.API
{
   internal sealed class DoctorApiCommand : TypesafeEnum
    {
        public DoctorApiCommand(int value, string name) : base(value, name)
        { }
        
        /// <summary>
        /// The three commands take the consecutive values 0, 1 and 2.
        /// </summary>
        public static readonly UserApiCommand AutocompleteDoctors = new UserApiCommand(0, "autocomplete_doctors");
        public static readonly UserApiCommand ActualizeDoctors = new UserApiCommand(1, "actualize_doctors");
        public static readonly UserApiCommand GetDoctorsInfo = new UserApiCommand(2, "get_doctors_info");

    }
}
