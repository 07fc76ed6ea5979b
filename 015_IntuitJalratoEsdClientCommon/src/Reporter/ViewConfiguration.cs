using System;
using System.Drawing;
using System.Windows.Forms;

namespace Intuit.Jalrato.Map.Features.Reporter
{
    /// <summary>
    /// What a problem report dialog shows: texts, links and the window that owns it.
    /// </summary>
    public abstract class ViewConfiguration
    {
        public string Title { get; set; }
        public string AppShortName { get; set; }
        public string HeaderWhenSolutionFound { get; set; }
        public string HeaderWhenSolutionNotFound { get; set; }
        public string DetailWhenSolutionFound { get; set; }
        public string DetailWhenSolutionNotFound { get; set; }
        public string CancelButtonTitleOverride { get; set; }
        public Uri PrivacyPolicyUri { get; set; }
        public Uri CustomerSupportUri { get; set; }
    }

    /// <summary>
    /// A view configuration with WinForms owner, icon and colours.
    /// </summary>
    public class WinFormsViewConfiguration : ViewConfiguration
    {
        public IWin32Window Owner { get; set; }
        public Icon ProductIcon { get; set; }
        public Color? BannerBackgroundColor { get; set; }
        public Color? BodyBackgroundColor { get; set; }
    }

    /// <summary>
    /// A view configuration with WPF icon and brushes (an ImageSource and Brushes).
    /// </summary>
    public class WpfViewConfiguration : ViewConfiguration
    {
        public object ProductIcon { get; set; }
        public object BannerBackgroundBrush { get; set; }
        public object BodyBackgroundBrush { get; set; }
    }

    /// <summary>
    /// What the problem report dialog does: send the report (after the user checked it), or first
    /// look for a known solution and send when there is none.
    /// </summary>
    public enum ProblemReportOperation
    {
        SendOnly,
        ValidateReport,
        FindSolutionAndSend,
        CreateProblemReport,
        CheckForSolutionAndCreateProblemReport
    }
}
