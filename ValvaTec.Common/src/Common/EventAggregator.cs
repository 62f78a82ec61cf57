/*
 * Delivers each published message first to every registered subscriber object and then to every
 * registered delegate, ignoring repeated registrations. Handler failures are swallowed unless a
 * debugger is attached.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace ValvaTec.Common {

	public class EventAggregator<T> : IEventAggregator<T> where T : IEventMessage
	{
		readonly List<IEventSubscriber<T>> _eventSubscribers;
		readonly List<Action<T>> _subscriptionTargets = new List<Action<T>>();

		public EventAggregator()
		{
			_eventSubscribers = new List<IEventSubscriber<T>>();
		}

		public void Publish(T eventMessage)
		{
			// Iterating a copy lets a handler subscribe or unsubscribe during delivery without
			// breaking the loop; such changes take effect from the next Publish.
			foreach (var subscriber in new List<IEventSubscriber<T>>(_eventSubscribers))
			{
				try
				{
					subscriber.OnNotify(eventMessage);
				}
				catch (Exception )
				{
					// Without a debugger the failing handler is skipped and the rest still run;
					// with one attached the exception propagates and the remaining handlers are
					// not called.
					if (Debugger.IsAttached)
					{
						throw;
					}
				}
			}
			foreach (var action in new List<Action<T>>(_subscriptionTargets))
			{
				try
				{
					action(eventMessage);
				}
				catch (Exception )
				{
					if (Debugger.IsAttached)
					{
						throw;
					}
				}
			}
		}

		public void Subscribe(IEventSubscriber<T> eventSubscriber)
		{
			if (_eventSubscribers.Contains(eventSubscriber))
			{
				return;
			}

			_eventSubscribers.Add(eventSubscriber);
		}

		public void Subscribe(Action<T> target)
		{
			// Delegates compare equal when they point to the same method on the same target, so
			// subscribing that pair twice is ignored.
			if (_subscriptionTargets.Contains(target))
			{
				return;
			}

			_subscriptionTargets.Add(target);
		}

		public void Unsubscribe(IEventSubscriber<T> eventSubscriber)
		{
			if (!_eventSubscribers.Contains(eventSubscriber))
			{
				return;
			}

			_eventSubscribers.Remove(eventSubscriber);
		}

		public void Unsubscribe(Action<T> target)
		{
			if (!_subscriptionTargets.Contains(target))
			{
				return;
			}

			_subscriptionTargets.Remove(target);
		}
	}
}
