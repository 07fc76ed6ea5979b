/*
 * Defines three named choices: None, Warning and Info.
 */
using System.Windows.Forms;

namespace Intuit.Jalrato.Esd.WinClient.Application.UX
{
    public enum GeneralMessageFormIcon
    {
        /// <summary>
        /// Zero, so None is the enum's default value.
        /// </summary>
        None,
        Warning,
        Info
    }
}
