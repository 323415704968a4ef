// Stand-in for Prism's event aggregator (Prism.Core, brought by Prism.Maui), which this machine cannot
// get: only the members the app calls. Subscribers run on the publisher's thread and are held until
// their token is disposed.
namespace Prism.Events;

public interface IEventAggregator
{
    TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
}

public class EventAggregator : IEventAggregator
{
    private readonly Dictionary<Type, EventBase> _events = new();

    public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
    {
        lock (_events)
        {
            if (!_events.TryGetValue(typeof(TEventType), out var e))
                _events[typeof(TEventType)] = e = new TEventType();
            return (TEventType)e;
        }
    }
}

public sealed class SubscriptionToken : IDisposable
{
    private Action<SubscriptionToken> _unsubscribe;

    internal SubscriptionToken(Action<SubscriptionToken> unsubscribe) => _unsubscribe = unsubscribe;

    public void Dispose()
    {
        _unsubscribe?.Invoke(this);
        _unsubscribe = null;
    }
}

public abstract class EventBase
{
    /// <summary>
    /// Subscribers are held by strong reference here until their token is disposed, whereas Prism's
    /// Subscribe overloads default to keepSubscriberReferenceAlive false and keep only a weak
    /// reference, so an undisposed subscriber there can still be collected.
    /// </summary>
    private readonly List<(SubscriptionToken Token, Delegate Action)> _subscriptions = new();

    protected SubscriptionToken InternalSubscribe(Delegate action)
    {
        var token = new SubscriptionToken(Unsubscribe);
        lock (_subscriptions)
            _subscriptions.Add((token, action));
        return token;
    }

    protected void InternalPublish(params object[] arguments)
    {
        Delegate[] actions;
        lock (_subscriptions)
            actions = _subscriptions.Select(s => s.Action).ToArray();
        foreach (var action in actions)
            action.DynamicInvoke(arguments);
    }

    private void Unsubscribe(SubscriptionToken token)
    {
        lock (_subscriptions)
            _subscriptions.RemoveAll(s => s.Token == token);
    }
}

public class PubSubEvent : EventBase
{
    public SubscriptionToken Subscribe(Action action) => InternalSubscribe(action);

    public void Publish() => InternalPublish();
}

public class PubSubEvent<TPayload> : EventBase
{
    public SubscriptionToken Subscribe(Action<TPayload> action) => InternalSubscribe(action);

    public void Publish(TPayload payload) => InternalPublish(payload);
}
