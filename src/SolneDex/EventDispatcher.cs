/*
 * OnEvent<T> creates or returns the one channel for T, where handlers join one of three groups,
 * and Publish either delivers at once or queues the delivery. Queued deliveries are flushed
 * together by a single coroutine run through MainThreadDispatcher. _pumpScheduled keeps a second
 * coroutine from starting while one is pending.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace SolneDex
{
    /// <summary>
    /// One channel per event type. A publish reaches the Pre handlers, then the normal ones, then
    /// the Post ones, each group in subscription order. A post publish is delivered on the next
    /// frame; immediately forces delivery now.
    /// </summary>
    public class EventDispatcher
    {
        public class EventCallback<T>
        {
            private readonly List<Action<T>> _pre = new List<Action<T>>();
            private readonly List<Action<T>> _normal = new List<Action<T>>();
            private readonly List<Action<T>> _post = new List<Action<T>>();

            public void SubscribePre(Action<T> handler)
            {
                _pre.Add(handler);
            }

            public void Subscribe(Action<T> handler)
            {
                _normal.Add(handler);
            }

            public void SubscribePost(Action<T> handler)
            {
                _post.Add(handler);
            }

            public void Unsubscribe(Action<T> handler)
            {
                // Removes one entry, from the first group that holds the handler: pre, then
                // normal, then post. A handler subscribed twice needs two calls.
                if (!_pre.Remove(handler) && !_normal.Remove(handler))
                {
                    _post.Remove(handler);
                }
            }

            internal void Invoke(T e)
            {
                // Handlers are copied into a snapshot first, so a handler may subscribe or
                // unsubscribe during delivery; such changes apply from the next publish. An
                // exception thrown by a handler skips the handlers after it.
                var handlers = new List<Action<T>>(_pre.Count + _normal.Count + _post.Count);
                handlers.AddRange(_pre);
                handlers.AddRange(_normal);
                handlers.AddRange(_post);
                foreach (var handler in handlers)
                {
                    handler(e);
                }
            }
        }

        private readonly Dictionary<Type, object> _channels = new Dictionary<Type, object>();
        private readonly List<Action> _posted = new List<Action>();
        private bool _pumpScheduled;

        public EventCallback<T> OnEvent<T>()
        {
            object channel;
            if (!_channels.TryGetValue(typeof(T), out channel))
            {
                channel = new EventCallback<T>();
                _channels.Add(typeof(T), channel);
            }
            return (EventCallback<T>)channel;
        }

        public void Publish<T>(T e, bool post = false, bool immediately = false)
        {
            if (post && !immediately)
            {
                // The closure keeps the event and reaches whatever handlers are subscribed when
                // the queue is flushed, not those subscribed now.
                _posted.Add(() => Deliver(e));
                if (!_pumpScheduled)
                {
                    _pumpScheduled = true;
                    MainThreadDispatcher.StartCoroutine(DeliverPosted());
                }
                return;
            }
            Deliver(e);
        }

        private void Deliver<T>(T e)
        {
            object channel;
            // The lookup uses the type argument T, not the runtime type of e. With no channel for
            // T yet, the event is dropped.
            if (_channels.TryGetValue(typeof(T), out channel))
            {
                ((EventCallback<T>)channel).Invoke(e);
            }
        }

        private IEnumerator DeliverPosted()
        {
            yield return null;
            // The flag is reset and the queue copied and cleared before delivery. A post publish
            // made by a handler during the flush then schedules a new coroutine instead of joining
            // this batch.
            _pumpScheduled = false;
            var posted = new List<Action>(_posted);
            _posted.Clear();
            foreach (var deliver in posted)
            {
                deliver();
            }
        }
    }
}
