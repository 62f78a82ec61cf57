/*
 * Contracts for passing messages of one type from publishers to subscribers, which register either
 * as IEventSubscriber objects or as plain delegates.
 */
using System;

namespace ValvaTec.Common
{
    /// <summary>
    /// A message that an IEventAggregator passes on.
    /// </summary>
    public interface IEventMessage
    {
    }

    public interface IEventAggregator<T> where T : IEventMessage
    {
        void Publish(T eventMessage);
        void Subscribe(IEventSubscriber<T> eventSubscriber); 
        void Subscribe(Action<T> target);
        void Unsubscribe(IEventSubscriber<T> eventSubscriber);
        void Unsubscribe(Action<T> target);
    }

    /// <summary>
    /// Contravariant, so a handler for a base message type can serve derived ones.
    /// </summary>
    public interface IEventSubscriber<in T>
    {
        void OnNotify(T message);
    }
}
