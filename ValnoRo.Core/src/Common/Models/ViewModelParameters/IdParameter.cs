namespace ValnoRo.Core.Common.Models.ViewModelParameters
{
    /// <summary>
    /// Navigation parameter naming one record by its id.
    /// </summary>
    public class IdParameter
    {
        public string Id { get; set; }
    }
}
