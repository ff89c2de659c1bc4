namespace ValnoRo.Core.Unit.Network.Interfaces
{
    /// <summary>
    /// Source of pushed server messages that observers register with.
    /// </summary>
    public interface INotificationObservableService
    {
        void SetObserver(INotificationObserver observer);
    }
}
