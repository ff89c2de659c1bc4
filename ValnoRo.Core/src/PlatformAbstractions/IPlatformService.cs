namespace ValnoRo.Core.PlatformAbstractions
{
    /// <summary>
    /// Tells the core which platform it runs on.
    /// </summary>
    public interface IPlatformService
    {
        Platform Platform { get; }
    }
}
