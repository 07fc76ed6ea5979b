namespace Intuit.Dalvevik.Wte.Service.Help {
    using System.Diagnostics.CodeAnalysis;
    using System.Windows.Forms;
    using Intuit.Dalvevik.Map.Factory;

    /// <summary>
    /// Interface to expose a resource usercontrol for HelpDialog
    /// </summary>
    public interface IHelpDialogControlAccessor {
        /// <summary>
        /// Read-only property to get the resource user control that HelpDialog gets to display
        /// </summary>
        UserControl Control { get; }
    }
}
