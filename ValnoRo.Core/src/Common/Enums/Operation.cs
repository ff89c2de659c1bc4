namespace ValnoRo.Core.Common.Enums
{
    /// <summary>
    /// What an edit screen is opened for. Add is the name the patient screen uses for Create, so
    /// both have the same value.
    /// </summary>
    public enum Operation
    {
        Create = 0,
        Update = 1,
        Add = Create
    }
}
