/*
 * SQLite row in the "Doctors" table mirroring the Doctor model field for field, including the long
 * Updated stamp.
 */
using SQLite;
using ValnoRo.Core.Unit.Database.Models;

namespace ValnoRo.Core.Unit.Doctors.Entities
{
    [Table("Doctors")]
    public class DoctorEntity : Entity
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string LastName { get; set; }
        public string PaternalName { get; set; }
        public string ClinicNames { get; set; }
        public long Updated { get; set; }
    }
}
