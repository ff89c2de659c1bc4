/*
 * Extension methods that copy Doctor models into DoctorEntity rows field by field.
 */
using System.Linq;
using System.Collections.Generic;
using ValnoRo.Core.Unit.Doctors.Entities;
using ValnoRo.Core.Unit.Doctors.Models;

namespace ValnoRo.Core.Unit.Doctors.Mappers
{
    public static class DoctorMapper
    {
        public static DoctorEntity ToEntity(this Doctor doctor)
        {
            // A null model maps to null rather than throwing.
            if (doctor == null)
                return null;

            return new DoctorEntity()
            {
                Id = doctor.Id,
                Name = doctor.Name,
                LastName = doctor.LastName,
                PaternalName = doctor.PaternalName,
                ClinicNames = doctor.ClinicNames,
                Updated = doctor.Updated
            };
        }

        /// <summary>
        /// Never returns null: null or empty input yields an empty list.
        /// </summary>
        public static List<DoctorEntity> ToEntities(this IEnumerable<Doctor> doctors)
        {
            List<DoctorEntity> entities = new List<DoctorEntity>();
            if (doctors == null || !doctors.Any())
                return entities;

            // Null models map to null and are filtered out, so the result may be shorter than the
            // input.
            entities.AddRange(doctors.Select(x => x.ToEntity()).Where(x => x != null));

            return entities;
        }
    }
}
