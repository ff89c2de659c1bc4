/*
 * Turns API Patient models into SQLite PatientEntity rows. The single mapper copies every field
 * one to one, and the list mapper applies it to each item.
 */
using System.Collections.Generic;
using System.Linq;
using ValnoRo.Core.Unit.Patients.Entities;
using ValnoRo.Core.Unit.Patients.Models;

namespace ValnoRo.Core.Unit.Patients.Mappers
{
    public static class PatientMapper
    {
        /// <summary>
        /// Returns null for a null patient, so it can be called directly on list items.
        /// </summary>
        public static PatientEntity ToEntity(this Patient patient)
        {
            if (patient == null)
            {
                return null;
            }

            return new PatientEntity
            {
                Id = patient.Id,
                Name = patient.Name,
                LastName = patient.LastName,
                PaternalName = patient.PaternalName,
                Phone = patient.Phone,
                Email = patient.Email,
                Gender = patient.Gender,
                Birthday = patient.Birthday?.ToLocalTime(),
                Comment = patient.Comment,
                Updated = patient.Updated
            };
        }

        /// <summary>
        /// Never returns null. A null or empty input gives an empty list.
        /// </summary>
        public static List<PatientEntity> ToEntities(this IEnumerable<Patient> patients)
        {
            var patientEntities = new List<PatientEntity>();

            if (patients == null || !patients.Any())
            {
                return patientEntities;
            }

            // Null patients map to null and are filtered out, so the output can be shorter than
            // the input.
            patientEntities.AddRange(patients.Select(x => x.ToEntity()).Where(x => x != null));

            return patientEntities;
        }
    }
}
