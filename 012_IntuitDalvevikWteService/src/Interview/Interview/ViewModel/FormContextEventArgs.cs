using System;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel
{
    /// <summary>The form and the place in it (xpath) that the host's context moved to.</summary>
    public class FormContextEventArgs : EventArgs
    {
        public string FormId { get; set; }
        public string XPath { get; set; }
    }
}
