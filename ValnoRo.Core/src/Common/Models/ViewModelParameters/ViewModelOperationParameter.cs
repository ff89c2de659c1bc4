using ValnoRo.Core.Common.Enums;

namespace ValnoRo.Core.Common.Models.ViewModelParameters
{
    /// <summary>
    /// Navigation parameter for an edit screen: the operation and, for an update, the record id.
    /// </summary>
    public class ViewModelOperationParameter : IdParameter
    {
        public Operation Operation { get; set; }
    }
}
