namespace ValnoRo.Core.PlatformAbstractions
{
    /// <summary>
    /// Identifier of the device that stays the same across app restarts.
    /// </summary>
    public interface IUniqueDeviceIdService
    {
        string UniqueDeviceId { get; }
    }
}
