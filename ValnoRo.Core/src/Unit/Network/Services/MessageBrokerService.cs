/*
 * Parses raw message strings into ServerResponseData and hands each result to every registered
 * observer. Observers are kept in a HashSet, so an observer registered twice still gets each
 * message once, and removing an unknown observer does nothing. A message that fails to parse is
 * logged and dropped, so observers are never called with null.
 */
using System.Collections.Generic;
using ValnoRo.Core.Common.Interfaces;
using ValnoRo.Core.Unit.Network.Interfaces;
using ValnoRo.Core.Unit.Network.Models;
using Newtonsoft.Json;

namespace ValnoRo.Core.Unit.Network.Services
{
    internal class MessageBrokerService : IMessageBrokerService
    {
        readonly HashSet<INotificationObserver> _observers;
        readonly ILoggerService _loggerService;

        public MessageBrokerService(ILoggerService loggerService)
        {
            _loggerService = loggerService;
            _observers = new HashSet<INotificationObserver>();
        }

        public void ProcessMessage(string message)
        {
            var serverResponse = DeserializeObject(message);

            // Null here covers both a parse failure, which is already logged, and JSON that
            // deserializes to null.
            if (serverResponse == null)
            {
                return;
            }

            // Observers are called synchronously in the set's enumeration order, which HashSet
            // does not tie to registration order. An observer that throws stops delivery to the
            // remaining ones, and the exception reaches the caller of ProcessMessage.
            foreach (INotificationObserver observer in _observers)
            {
                observer.MessageReceived(serverResponse);
            }
        }

        private ServerResponseData DeserializeObject(string message)
        {
            try
            {
                return JsonConvert.DeserializeObject<ServerResponseData>(message);
            }
            catch (System.Exception exception)
            {
                _loggerService.LogException(exception);
                return null;
            }
        }

        public void SetObserver(INotificationObserver observer)
        {
            _observers.Add(observer);
        }

        public void RemoveObserver(INotificationObserver observer)
        {
            _observers.Remove(observer);
        }
    }
}
