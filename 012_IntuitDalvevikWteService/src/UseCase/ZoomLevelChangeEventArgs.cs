using System;

namespace Intuit.Dalvevik.Wte.UseCase
{
    /// <summary>
    /// The zoom level the views take on (UseCaseEvents.ZoomLevelChanged).
    /// </summary>
    public class ZoomLevelChangeEventArgs : EventArgs
    {
        public double ZoomLevel { get; set; }
    }
}
