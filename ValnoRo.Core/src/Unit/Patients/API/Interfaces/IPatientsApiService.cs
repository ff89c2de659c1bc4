/*
 * Patient calls to the server: autocomplete search, partial save, actualizing known patients, and
 * fetching patients by id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ValnoRo.Core.Common.Models;
using ValnoRo.Core.Unit.Patients.DbView;
using ValnoRo.Core.Unit.Patients.DTO;
using ValnoRo.Core.Unit.Patients.Models;

namespace ValnoRo.Core.Unit.Patients.API.Interfaces
{
    public interface IPatientsApiService
    {
        /// <summary>
        /// Search results are paged by count and page number.
        /// </summary>
        Task<TryApiResult<PatientResponse>> AutocompletePatients(string query, int count, int page);
        /// <summary>
        /// The save is the only call here that returns an offline-aware result.
        /// </summary>
        Task<TryOfflineApiResult<UpdatePatientResponse>> SavePartialPatient(Patient patient);
        Task<TryApiResult<PatientResponse>> ActualizePatients(List<PatientInfoView> patientsInfo);
        Task<TryApiResult<PatientResponse>> GetPatientsInfo(List<string> patientIds);
    }
}
