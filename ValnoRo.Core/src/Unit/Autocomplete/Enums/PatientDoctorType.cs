/*
 * Enumerates two kinds: Patient as 0 and Doctor as 1.
 */
namespace ValnoRo.Core.Unit.Autocomplete.Enums
{
    public enum PatientDoctorType
    {
        Patient = 0,
        Doctor = 1
    }
}
