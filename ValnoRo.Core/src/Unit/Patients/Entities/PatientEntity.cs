/*
 * Local SQLite row for the Patients table, with one column per Patient model field. PatientMapper
 * fills it, and Updated is a long stamp copied straight from the model.
 */
using System;
using ValnoRo.Core.Common.Enums;
using ValnoRo.Core.Unit.Database.Models;
using SQLite;

namespace ValnoRo.Core.Unit.Patients.Entities
{
    [Table("Patients")]
    public class PatientEntity : Entity
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string LastName { get; set; }
        public string PaternalName { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
        public Gender Gender { get; set; }
        /// <summary>
        /// The mapper stores this already converted to local time.
        /// </summary>
        public DateTime? Birthday { get; set; }
        public string Comment { get; set; }
        public long Updated { get; set; }
    }
}
