/*
 * Hosts the debug viewer panel. The constructor builds the XAML-defined elements, then binds them
 * to a new UXPlayerDebugViewModel, which supplies the option lists, selections, command and screen
 * entries that the markup shows.
 */
using System.Windows;
using System.Windows.Controls;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Wte.Fuego.Player.Interface.Controls;
using System.Windows.Threading;
using Intuit.Dalvevik.Wte.Fuego.Interfaces;
using Intuit.Dalvevik.Wte.Fuego.Player;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.DebugViewer
{
    using Intuit.Dalvevik.Map;
    using Intuit.Dalvevik.Map.ViewModel;
    using Intuit.Dalvevik.Wte.Fuego.Enumerations;
    using Intuit.Dalvevik.Wte.Fuego.Player.Enums;
    using Intuit.Dalvevik.Wte.Fuego.Player.EventArguments;
    using Intuit.Dalvevik.Wte.Fuego.Player.EventArguments.Args;
    using Intuit.Dalvevik.Wte.Fuego.Player.Interface;
    using Intuit.Dalvevik.Wte.Fuego.Player.Interface.Capabilities;
    using Intuit.Dalvevik.Wte.Fuego.Player.Interface.Controls.uxscreentypegroups.Interface;
    using Intuit.Dalvevik.Wte.Service.UXPlayer;

    /// <summary>
    /// Interaction logic for UXPlayerDebugView.xaml
    /// </summary>
    public partial class UXPlayerDebugView : UserControl
    {
        /// <summary>
        /// Holds a typed reference to the same object placed in DataContext, so code here can reach
        /// the view model without casting DataContext back.
        /// </summary>
        private UXPlayerDebugViewModel vm = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="UXPlayerDebugView"/> class
        /// </summary>
        public UXPlayerDebugView()
        {
            this.InitializeComponent();
            // The chained assignment stores one instance in both vm and DataContext. It runs after
            // InitializeComponent, so the named elements already exist when the bindings attach.
            this.DataContext = this.vm = new UXPlayerDebugViewModel();
        }
    }
}
