namespace ValnoRo.Core.Common.Enums
{
    /// <summary>
    /// Kind of a local notification; passed to Android as an int intent extra, where a missing
    /// extra reads as 0.
    /// </summary>
    public enum LocalNotificationType
    {
        ChatMessage = 0
    }
}
