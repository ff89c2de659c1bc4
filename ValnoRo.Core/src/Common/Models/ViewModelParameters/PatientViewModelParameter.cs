namespace ValnoRo.Core.Common.Models.ViewModelParameters
{
    /// <summary>
    /// Opens the patient screen; a new patient also gets the search text typed so far.
    /// </summary>
    public class PatientViewModelParameter : ViewModelOperationParameter
    {
        public string SearchQuery { get; set; }
    }
}
