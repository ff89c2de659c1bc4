/*
 * Wraps the patient server calls. Each public method packs its arguments into a request object,
 * posts it through the injected private REST service, and returns that service's task without
 * awaiting it. Results and failures therefore reach callers only through the returned TryApiResult
 * or TryOfflineApiResult. The class keeps no state besides that service, so its methods need no
 * call order.
 */
using ValnoRo.Core.Common.Models;
using ValnoRo.Core.Unit.Network.Rest.Interfaces;
using System.Threading.Tasks;
using ValnoRo.Core.Unit.Patients.API.Interfaces;
using ValnoRo.Core.Unit.Patients.DTO;
using ValnoRo.Core.Unit.Patients.Models;
using System.Collections.Generic;
using ValnoRo.Core.Unit.Patients.DbView;

namespace ValnoRo.Core.Unit.Patients.API.Implementation
{
    class PatientsApiService : IPatientsApiService
    {
        /// <summary>
        /// Set once in the constructor; every request goes through this one service.
        /// </summary>
        private readonly IPrivateRestApiService _privateRestApiService;
        public PatientsApiService(IPrivateRestApiService privateRestApiService)
        {
            _privateRestApiService = privateRestApiService;
        }

        /// <summary>
        /// Every call posts to the same 301.ToString() argument and tells requests apart only by
        /// the command name.
        /// </summary>
        public Task<TryApiResult<PatientResponse>> AutocompletePatients(string query, int count, int page)
        {
            return _privateRestApiService.TryPostAsync<PatientData, PatientResponse>(new PatientData(query, count, page),
                301.ToString(), PatientApiCommand.AutocompletePatients.Name, "");
        }

        /// <summary>
        /// Only this call goes through the offline-capable path. The others use the plain
        /// TryPostAsync from IRestApiService.
        /// </summary>
        public Task<TryOfflineApiResult<UpdatePatientResponse>> SavePartialPatient(Patient patient)
        {
            // The reply type differs from the other calls, so callers get a TryOfflineApiResult
            // rather than a TryApiResult.
            return _privateRestApiService.TryPostAsyncWithOffline<Patient, UpdatePatientResponse>(patient,
                301.ToString(), PatientApiCommand.SavePartialPatient.Name, "");
        }

        public Task<TryApiResult<PatientResponse>> ActualizePatients(List<PatientInfoView> patientsInfo)
        {
            // The views go out wrapped in ActualizePatientData, and the reply reuses the
            // PatientResponse type from autocomplete.
            return _privateRestApiService.TryPostAsync<ActualizePatientData, PatientResponse>(new ActualizePatientData(patientsInfo),
                301.ToString(), PatientApiCommand.ActualizePatients.Name, "");
        }

        public Task<TryApiResult<PatientResponse>> GetPatientsInfo(List<string> patientIds)
        {
            // PatientsFetchService calls this with only the ids its cache lacks.
            return _privateRestApiService.TryPostAsync<PatientInfoData, PatientResponse>(new PatientInfoData(patientIds),
            301.ToString(), PatientApiCommand.GetPatientsInfo.Name, "");
        }
    }
}
