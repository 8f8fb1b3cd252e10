// Stand-in for Prism 4's event aggregator (Microsoft.Practices.Prism.Events), which NuGet does not
// serve here. It holds only what this code calls: GetEvent, Publish and Subscribe. Subscribers are
// held strongly and called on the publishing thread.
using System;
using System.Collections.Generic;

namespace Microsoft.Practices.Prism.Events
{
    public class EventAggregator
    {
        private readonly Dictionary<Type, object> _events = new Dictionary<Type, object>();

        public TEventType GetEvent<TEventType>() where TEventType : new()
        {
            lock (_events)
            {
                object existing;
                if (!_events.TryGetValue(typeof(TEventType), out existing))
                {
                    existing = new TEventType();
                    _events.Add(typeof(TEventType), existing);
                }
                return (TEventType)existing;
            }
        }
    }

    public class CompositePresentationEvent<TPayload>
    {
        private readonly List<Action<TPayload>> _subscribers = new List<Action<TPayload>>();

        public void Subscribe(Action<TPayload> action)
        {
            lock (_subscribers)
            {
                _subscribers.Add(action);
            }
        }

        public void Publish(TPayload payload)
        {
            List<Action<TPayload>> subscribers;
            lock (_subscribers)
            {
                subscribers = new List<Action<TPayload>>(_subscribers);
            }
            subscribers.ForEach(action => action(payload));
        }
    }
}
