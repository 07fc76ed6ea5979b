/*
 * Contract for a progress display that can be shown or hidden and given message text.
 */
using System.Reactive.Linq;
using System.Windows;

namespace Intuit.LORVIVIO.Common
{
    public interface IProgressBar
    {
        bool IsVisible { get; set; }

        void ShowMessage(string body );
    }
}
