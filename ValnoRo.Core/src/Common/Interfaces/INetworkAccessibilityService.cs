namespace ValnoRo.Core.Common.Interfaces
{
    /// <summary>
    /// Contract for checking whether the network is reachable.
    /// </summary>
    public interface INetworkAccessibilityService
    {
        bool HasAccess { get; }
    }
}
