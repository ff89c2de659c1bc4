namespace ValnoRo.Core.Common.Enums
{
    /// <summary>
    /// Kind of a local notification; passed to Android as an int intent extra, where a missing
    /// extra reads as 0. 0 (the default, e.g. a push) is a plain notification: only chat messages
    /// are kept by their UniqueKey.
    /// </summary>
    public enum LocalNotificationType
    {
        ChatMessage = 1
    }
}
