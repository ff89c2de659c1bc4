namespace ValnoRo.Core.PlatformAbstractions
{
    /// <summary>
    /// Kind of device the app runs on; sent in lower case as the device type.
    /// </summary>
    public enum Platform
    {
        Android,
        iOS
    }
}
