/*
 * A static message hub with two independent channels shared across the process. SendMessage pushes
 * an object only to current WhenMessage<T> subscribers, filtered by type. HoldMessage keeps an
 * object until RetrieveMessage<T> takes it out.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Reactive.Subjects;

namespace Intuit.LORVIVIO.Common
{
    public static class Messenger
    {
        private static readonly List<object> HeldMessages = new List<object>();
        private static readonly Subject<object> InternalWhenMessage = new Subject<object>();

        public static IObservable<T> WhenMessage<T>()
        {
            return InternalWhenMessage.Where(x => x is T).Cast<T>();
        }

        public static void HoldMessage(object message)
        {
            lock (HeldMessages)
            {
                // At most one message is held per exact runtime type, so holding a second one of
                // the same type replaces the first. RetrieveMessage matches with "is", so asking
                // for a base type or interface returns the first compatible message.
                HeldMessages.RemoveAll(x => x.GetType() == message.GetType());
                HeldMessages.Add(message);
            }
        }

        public static T RetrieveMessage<T>()
        {
            lock (HeldMessages)
            {
                var index = HeldMessages.FindIndex(x => x is T);
                if (index < 0) return default(T);
                var message = HeldMessages[index];
                HeldMessages.RemoveAt(index);
                return (T) message;
            }
        }

        public static void SendMessage(object message)
        {
            InternalWhenMessage.OnNext(message);
        }
    }
}
