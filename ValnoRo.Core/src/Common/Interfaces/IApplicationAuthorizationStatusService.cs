using ValnoRo.Core.Unit.Network.Enums;

namespace ValnoRo.Core.Common.Interfaces
{
    /// <summary>
    /// Contract for reading the current sign-in state.
    /// </summary>
    public interface IApplicationAuthorizationStatusService
    {
        AuthStatus Status { get; }
    }
}
