/*
 * Plain state holders: a completion flag, and a task entry with value, start function and started
 * flag.
 */
using System;
using System.Reactive;
using System.Reactive.Subjects;

namespace Intuit.LORVIVIO.Common
{
    internal class AsyncCompleted
    {
        public AsyncCompleted()
        {
        }

        public bool IsCompleted;
    }

    internal class TaskItem<T>
    {
        public Func<T, IObservable<Unit>> AsyncStart;
        /// <summary>
        /// AsyncSubject replays its final notification to late subscribers.
        /// </summary>
        public AsyncSubject<Unit> Completion = new AsyncSubject<Unit>();
        public bool IsStarted;
        public T Value;
    }
}
