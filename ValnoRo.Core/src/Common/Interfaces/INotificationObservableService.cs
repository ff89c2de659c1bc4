using ValnoRo.Core.Unit.Network.Interfaces;

namespace ValnoRo.Core.Common.Interfaces
{
    /// <summary>
    /// Contract for registering observers of pushed server messages.
    /// </summary>
    public interface INotificationObservableService
    {
        void SetObserver(INotificationObserver observer);
    }
}
