// Stand-in for the pEventBus library: events as structs, receivers registered per event type, and a
// Raise that calls every receiver registered for that type.
using System;
using System.Collections.Generic;
using System.Linq;

namespace pEventBus
{
    public interface IEvent
    {
    }

    public interface IEventReceiver<T> where T : IEvent
    {
        void OnEvent(T e);
    }

    public static class EventBus
    {
        internal static readonly Dictionary<Type, List<object>> receivers = new Dictionary<Type, List<object>>();

        /// <summary>
        /// Registers the object for every IEventReceiver&lt;T&gt; it implements.
        /// </summary>
        public static void Register(object receiver)
        {
            foreach (Type type in EventTypes(receiver))
            {
                if (!receivers.TryGetValue(type, out List<object> list))
                {
                    list = new List<object>();
                    receivers[type] = list;
                }
                if (!list.Contains(receiver))
                {
                    list.Add(receiver);
                }
            }
        }

        public static void UnRegister(object receiver)
        {
            foreach (Type type in EventTypes(receiver))
            {
                if (receivers.TryGetValue(type, out List<object> list))
                {
                    list.Remove(receiver);
                }
            }
        }

        private static IEnumerable<Type> EventTypes(object receiver)
        {
            return receiver.GetType().GetInterfaces()
                .Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEventReceiver<>))
                .Select(i => i.GetGenericArguments()[0]);
        }
    }

    public static class EventBus<T> where T : IEvent
    {
        /// <summary>
        /// Calls every receiver registered for T, over a copy of the list so a receiver may register or
        /// unregister while the event is delivered.
        /// </summary>
        public static void Raise(T e)
        {
            if (!EventBus.receivers.TryGetValue(typeof(T), out List<object> list))
            {
                return;
            }
            foreach (IEventReceiver<T> receiver in list.ToArray())
            {
                receiver.OnEvent(e);
            }
        }
    }
}
