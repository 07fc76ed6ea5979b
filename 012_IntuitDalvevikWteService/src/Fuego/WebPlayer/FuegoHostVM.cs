/*
 * Defines event-argument types carrying a Fuego topic's node, id and navigation data, and a
 * changed active view type.
 */
using System;

namespace Intuit.Dalvevik.Wte.Service.Fuego.WebPlayer
{
    public class FuegoTopicEventArgs : EventArgs
    {
        public string NodeName { get; set; }
        public string TopicId { get; set; }
        public string NavigationData { get; set; }
    }

    public class ActiveViewChangedArgs : EventArgs
    {
        public ActiveViewType ActiveViewType { get; set; }
    }
}
