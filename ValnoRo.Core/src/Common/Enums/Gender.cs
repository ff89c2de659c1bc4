namespace ValnoRo.Core.Common.Enums
{
    /// <summary>
    /// Sent to and from the server as a number and stored as one. Unknown is 0, the value of a
    /// patient whose gender was not chosen.
    /// </summary>
    public enum Gender
    {
        Unknown = 0,
        Male = 1,
        Female = 2
    }
}
