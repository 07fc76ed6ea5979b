/*
 * Hands out form viewer controls and maps each control to its FormViewer when the caller manages
 * closing, so DisposeViewer can run that viewer's cleanup. The other calls act directly on the
 * control when it is a WpfFormView. CloseForm only raises CloseFormView when a tracked viewer
 * shows the given address, and leaves the actual closing to subscribers.
 */
using System;
using System.Collections.Generic;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Service.Forms.Forms.WPF;
using Intuit.Dalvevik.Wte.Service.Help;
using Intuit.Dalvevik.Wte.Kernel.Config;

namespace Intuit.Dalvevik.Wte.Service.Forms.Forms
{
    public class FormsService : IFormsService
    {

        /// <summary>
        /// The empty delegate means raising the event never meets a null handler list.
        /// </summary>
        public event EventHandler<EventArgs> CloseFormView = delegate { };


        private const string myIsFormsModeSupported = "Intuit.Dalvevik.Wte.Service.Forms.IsFormsModeSupported";

        private static IFormsService myFormsService;
        public static IFormsService Instance
        {
            get
            {
                // The container is queried on every read. Only when it has no instance is one
                // created and registered, and later reads get that instance back.
                myFormsService = Ioc.TryResolve<IFormsService>();

                if (myFormsService == null)
                {
                    myFormsService = new FormsService();
                    Ioc.Register<IFormsService>(myFormsService);
                }

                return myFormsService;
            }
            internal set
            {
                myFormsService = value;
                Ioc.Register<IFormsService>(myFormsService);
            }
        }

        /// <summary>
        /// Holds only viewers built without autoClose, because auto-closing views clean up through
        /// their close behavior.
        /// </summary>
        private Dictionary<System.Windows.Controls.UserControl, FormViewer> myUserControlMap =
            new Dictionary<System.Windows.Controls.UserControl, FormViewer>();

        public System.Windows.Controls.UserControl GetFormViewer(string formAddress, int fieldIndex, int elementIndex, double initialZoom, bool autoClose, bool setInitialFocus)
        {
            FormViewer viewer = new FormViewer(formAddress, fieldIndex, elementIndex,  initialZoom, autoClose, setInitialFocus);
            System.Windows.Controls.UserControl formViewer = viewer.BuildFormViewer();
            if (!autoClose)
            {
                myUserControlMap.Add(formViewer, viewer);
            }
            return formViewer;
        }

        public void SetContext(System.Windows.Controls.UserControl formViewer, string formAddress, int fieldIndex, int elementIndex)
        {
            WpfFormView view = formViewer as WpfFormView;
            // Controls that are not a WpfFormView are ignored. The address test is a substring
            // match, so a request for "B" also highlights the field in a view whose address is
            // "ABC".
            if (view != null)
            {
                // Only set the field and element if this view contains the form requested
                if(view.FormAddress.Contains(formAddress))
                    view.HilightFieldElement(fieldIndex, elementIndex);
            }
        }

        public void DisposeViewer(System.Windows.Controls.UserControl formViewer)
        {
            // Unknown or auto-closing controls are ignored. A tracked control is closed through
            // its command and then removed from the map.
            if (myUserControlMap.ContainsKey(formViewer))
            {
                myUserControlMap[formViewer].ClosedCommand.Execute(null);
                myUserControlMap.Remove(formViewer);
            }
        }

        public void SetZoomLevel(System.Windows.Controls.UserControl formViewer, double zoomLevel)
        {
            WpfFormView view = formViewer as WpfFormView;
            if (view != null)
            {
                view.ViewModel.ZoomLevel = zoomLevel;
            }
        }

        public void CloseForm(string formAddress)
        {
            bool wasFormClosed = false;

            // The address match is exact. At most one event is raised, it carries no address, and
            // the map is left unchanged.
            if (myUserControlMap.Count > 0)
            {
                foreach (var pair in myUserControlMap)
                {
                    FormViewer viewer = pair.Value;
                    if (viewer.FormAddress == formAddress)
                    {
                        wasFormClosed = true;
                        break;
                    }
                }

                if (wasFormClosed)
                {
                    this.CloseFormView(this, EventArgs.Empty);
                }
            }
        }
        
        public bool IsFormsModeSupported()
        {
            // A missing setting counts as false.
            if (ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration).GetBoolean(myIsFormsModeSupported, false))
                return true;
            else
                return false;
        }
    }

}
