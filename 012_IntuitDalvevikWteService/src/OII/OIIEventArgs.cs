using System;

namespace Intuit.Dalvevik.Wte.Service.OII
{

    /// <summary>
    /// Class that defines the data that will be loaded into the OII dialog
    /// </summary>
    public class OIIEventArgs : EventArgs
    {
        public string Workflow { get; set; }
    }
}
