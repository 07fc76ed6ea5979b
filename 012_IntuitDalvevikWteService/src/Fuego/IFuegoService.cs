using System;
using System.Collections.Generic;
using System.Windows;

namespace Intuit.Dalvevik.Wte.Service.Fuego
{
    /// <summary>
    /// The web player service: plays an interview topic in a view of its own and tells its hosts
    /// when the topic saves or unloads.
    /// </summary>
    public interface IFuegoService
    {
        event EventHandler UnloadEvent;

        event EventHandler SaveEvent;

        FrameworkElement PlayTopic(string topicName, Dictionary<string, string> contentContext);
    }
}
