/*
 * Scroll viewer whose wheel handler is empty and skips the base call, so mouse wheel input does
 * not scroll it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Intuit.Dalvevik.Map.Net;

namespace Intuit.Dalvevik.Map.UI.Wpf
{
    public class NoWheelScrollViewer : ScrollViewer
    {
        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
           
        }
    }
}
