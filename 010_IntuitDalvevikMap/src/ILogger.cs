using System;

namespace Intuit.Dalvevik.Map
{
    /// <summary>
    /// The leveled logging calls that callers make on Logger.Instance(); BaseLogger implements it.
    /// </summary>
    public interface ILogger
    {
        bool IsTraceEnabled();
        void Trace(object obj);
        void Info(object obj);
        void Error(object obj);
    }
}
