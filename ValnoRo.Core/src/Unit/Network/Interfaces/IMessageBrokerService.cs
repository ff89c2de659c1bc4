using ValnoRo.Core.Common.Interfaces;
namespace ValnoRo.Core.Unit.Network.Interfaces
{
    /// <summary>
    /// Turns raw socket text into server messages and hands them to the registered observers.
    /// </summary>
    public interface IMessageBrokerService : INotificationObservableService
    {
        void ProcessMessage(string message);
    }
}
