namespace ValnoRo.Core.Common.Enums
{
    /// <summary>
    /// Level the logger keeps per exception type; no level is named by the code yet.
    /// </summary>
    public enum LogLevel
    {
    }
}
