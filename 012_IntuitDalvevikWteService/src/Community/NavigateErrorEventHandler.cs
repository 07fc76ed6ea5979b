namespace Intuit.Dalvevik.Wte.Service.Community
{
    using System;

    /// <summary>
    /// Delegate to handle the navigation error that occurs while trying to view community notes on SPC
    /// </summary>
    /// <param name="sender">Sender of the event</param>
    /// <param name="e">Event parameters that are passed</param>
    public delegate void NavigateErrorEventHandler(object sender, NavigateErrorEventArgs e);
}
