/*
 * Serializable wrapper that carries DoctorInfoView entries under the JSON key "doctors_info".
 */
using System.Collections.Generic;
using Newtonsoft.Json;

using ValnoRo.Core.Unit.Doctors.DbViews;

namespace ValnoRo.Core.Unit.Doctors.DTO
{
    public class ActualizeDoctorData
    {
        [JsonProperty(PropertyName = "doctors_info")]
        public List<DoctorInfoView> DoctorInfoView;
        /// <summary>
        /// The list is stored as given, not copied.
        /// </summary>
        public ActualizeDoctorData(List<DoctorInfoView> doctorInfoViews)
        {
            DoctorInfoView = doctorInfoViews;
        }
    }
}
