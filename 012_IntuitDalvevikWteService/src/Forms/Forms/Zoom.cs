using System;

namespace Intuit.Dalvevik.Wte.UseCaseUC
{
    /// <summary>
    /// The zoom request that the form views publish and follow.
    /// </summary>
    public static class Zoom
    {
        public const string ZoomRequest = "Intuit.Dalvevik.Wte.UseCaseUC.Zoom.ZoomRequest";
    }

    public enum ZoomType
    {
        In,
        Out,
        Reset
    }

    /// <summary>
    /// Which way to zoom.
    /// </summary>
    public class ZoomEventArgs : EventArgs
    {
        public const ZoomType In = ZoomType.In;
        public const ZoomType Out = ZoomType.Out;
        public const ZoomType Reset = ZoomType.Reset;

        public ZoomEventArgs(ZoomType zoomIndicator)
        {
            ZoomIndicator = zoomIndicator;
        }

        public ZoomType ZoomIndicator { get; private set; }
    }
}
