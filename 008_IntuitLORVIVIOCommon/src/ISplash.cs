/*
 * Contract for a splash screen that takes an image and description text and tracks whether it has
 * been dismissed.
 */
using Autofac;

namespace Intuit.LORVIVIO.Common
{
    using System.Windows.Media.Imaging;

    public interface ISplash
    {
        bool IsDismissed { get; set; }

        void SetImage(BitmapImage img);

        void SetDescription(string description);
    }
}
