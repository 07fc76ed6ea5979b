/*
 * Code-behind for a WPF UserControl whose constructor only loads its XAML-defined content through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using System.Drawing.Imaging;

using Intuit.Dalvevik.Map;

namespace Intuit.Dalvevik.Wte.Service.Fuego.UXPlayer
{
    public partial class UXPlayerContainer : UserControl
    {
        public UXPlayerContainer()
        {
            InitializeComponent();
        }
    }
}
