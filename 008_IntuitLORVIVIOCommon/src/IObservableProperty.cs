using System;
using System.ComponentModel;

namespace Intuit.LORVIVIO.Common
{
    /// <summary>
    /// Observable property that is both observable and it is an observer. 
    /// When used as input to another observable property, will cause that 
    /// observable property to notify on PropertyChanged events belonging 
    /// to other observable property.
    /// 
    /// Useful for 'composing' observables.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public interface IObservableProperty<T> : INotifyPropertyChanged, IObservable<T>
    {
        /// <summary>
        /// Setting Value is expected to raise PropertyChanged and push the new value to
        /// subscribers.
        /// </summary>
        T Value { get; set; }
    }
}
