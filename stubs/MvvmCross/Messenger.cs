// Replacement for MvvmCross's Messenger plugin (not served here): publish/subscribe of messages by type.
using System;
using System.Collections.Generic;
using System.Linq;

namespace MvvmCross.Plugin.Messenger
{
    public abstract class MvxMessage
    {
        protected MvxMessage(object sender)
        {
            Sender = sender;
        }

        public object Sender { get; private set; }
    }

    /// <summary>
    /// Returned by Subscribe; disposing it ends the subscription.
    /// </summary>
    public sealed class MvxSubscriptionToken : IDisposable
    {
        private Action _unsubscribe;

        internal MvxSubscriptionToken(Action unsubscribe)
        {
            _unsubscribe = unsubscribe;
        }

        public void Dispose()
        {
            _unsubscribe?.Invoke();
            _unsubscribe = null;
        }
    }

    public interface IMvxMessenger
    {
        MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction) where TMessage : MvxMessage;

        void Publish<TMessage>(TMessage message) where TMessage : MvxMessage;
    }

    /// <summary>
    /// Delivers each published message, on the publishing thread, to every subscription made for
    /// its type at the time of publishing. A subscription lasts until its token is disposed.
    /// </summary>
    public class MvxMessengerHub : IMvxMessenger
    {
        private readonly object _lock = new object();
        private readonly Dictionary<Type, List<Action<MvxMessage>>> _subscriptions = new Dictionary<Type, List<Action<MvxMessage>>>();

        public MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction) where TMessage : MvxMessage
        {
            Action<MvxMessage> delivery = message => deliveryAction((TMessage)message);
            lock (_lock)
            {
                if (!_subscriptions.TryGetValue(typeof(TMessage), out var list))
                {
                    list = new List<Action<MvxMessage>>();
                    _subscriptions[typeof(TMessage)] = list;
                }

                list.Add(delivery);
            }

            return new MvxSubscriptionToken(() =>
            {
                lock (_lock)
                {
                    _subscriptions[typeof(TMessage)].Remove(delivery);
                }
            });
        }

        public void Publish<TMessage>(TMessage message) where TMessage : MvxMessage
        {
            List<Action<MvxMessage>> deliveries;
            lock (_lock)
            {
                if (!_subscriptions.TryGetValue(typeof(TMessage), out var list))
                    return;
                deliveries = list.ToList();
            }

            foreach (var delivery in deliveries)
                delivery(message);
        }
    }
}
