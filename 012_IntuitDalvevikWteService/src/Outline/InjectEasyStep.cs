using System;

namespace Intuit.Dalvevik.Wte.Service.Outline
{
    /// <summary>
    /// Event keys of the EasyStep view.
    /// </summary>
    public static class InjectEasyStep
    {
        /// <summary>A generic step puts an EasyStep screen of a map into the view (InjectEasyStepViewEventArgs).</summary>
        public const string View = "Intuit.Dalvevik.Wte.Service.Outline.InjectEasyStep.View";
    }

    /// <summary>
    /// The EasyStep map and the entry of it that is to be shown.
    /// </summary>
    public class InjectEasyStepViewEventArgs : EventArgs
    {
        public InjectEasyStepViewEventArgs(string mapId, string entryId)
        {
            MapId = mapId;
            EntryId = entryId;
        }

        public string MapId { get; private set; }

        public string EntryId { get; private set; }
    }
}
