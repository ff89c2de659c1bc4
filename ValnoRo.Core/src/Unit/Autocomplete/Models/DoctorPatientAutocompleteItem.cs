/*
 * Presents a doctor or a patient as one autocomplete entry with an id, a full name built from last
 * name, Name and paternal name, and a second text line. Each constructor sets its own source
 * object and leaves the other one null, so callers can tell the kind from which is set.
 */
using ValnoRo.Core.Helpers;
using ValnoRo.Core.Unit.Doctors.Models;
using ValnoRo.Core.Unit.Patients.Models;
using MvvmCross.ViewModels;

namespace ValnoRo.Core.Unit.Autocomplete.Models
{
    public class DoctorPatientAutocompleteItem
    {
        public string Id { get; set; }
        public string FullName { get; set; }
        public string SecondLine { get; set; }
        
        public Doctor Doctor { get; set; }
        public Patient Patient { get; set; }
        
        public DoctorPatientAutocompleteItem(Doctor doctor)
        {
            Doctor = doctor;
            Id = doctor.Id;
            FullName = FullNameHelper.GetFullName(doctor.LastName, doctor.Name, doctor.PaternalName);
            SecondLine = doctor.ClinicNames;
        }

        public DoctorPatientAutocompleteItem(Patient patient)
        {
            Patient = patient;
            
            Id = patient.Id;
            
            FullName = FullNameHelper.GetFullName(patient.LastName, patient.Name, patient.PaternalName);

            // A patient without a birthday gets a null second line; otherwise the date is written
            // day first, so 5 March 1980 becomes "05.03.1980".
            SecondLine = patient.Birthday?.ToString("dd.MM.yyyy");
        }
    }
}
