/*
 * Paints a MultiColumnUI cell item as an McuiControl positioned in its cell. When the control's
 * view model reports personal data, the parent element is registered with the Glance screen-share
 * field masker, and an Unloaded handler on that parent unmasks the collected elements when it
 * leaves the visual tree. Alignment is not applied through PainterUtil here; the control handles
 * it itself.
 */
using Intuit.Dalvevik.Wte.Service.GlanceScreenShare.GlanceScreenShare;
using Intuit.Dalvevik.Wte.Service.Interview.Screens;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.XamlPainter
{
    public class MultiColumnUIPainter : IControlPainter
    {
        private MultiColumnUI myMcui;
        private Cell myCell;
        /// <summary>
        /// Collects the parent elements masked by this painter instance; entries are added on each
        /// masking paint and not removed on unload.
        /// </summary>
        private List<UIElement> listOfElementsToMask;

        public MultiColumnUIPainter(MultiColumnUI dlt, Cell cell)
        {
            myMcui = dlt;
            myCell = cell;
            listOfElementsToMask = new List<UIElement>();
        }

        #region IControlPainter Members

        public FrameworkElement PaintControl(FrameworkElement parent)
        {
            // The control receives both the model and its CoreControlId.
            WPF.McuiControl mcuiControl = new WPF.McuiControl(myMcui, myMcui.CoreControlId);

            PainterUtil.AddGridAttributes(mcuiControl, myCell);
            // We don't use PainterUtil.AddAlignment(mcuiControl, myCell);
            // because the '!' in "!= ContentAlignment.Left" has been creating havoc
            // Instead, we handle a true or false in the MCUI Control.

            // Glance_Implementation
                      
            if (mcuiControl.McuiVm.IsPIIPresent)
            {
                // The parent, not the McuiControl, is masked, so the whole containing element is
                // hidden during screen sharing.
                listOfElementsToMask.Add(parent);
                GlanceScreenShare.GlanceScreenShare.GlanceFieldMasker.Instance.MaskElements(listOfElementsToMask);
                parent.Unloaded += new RoutedEventHandler(GlanceScreenShareUnMaskElements_Unloaded);
                // Clearing the flag means a later paint with the same view model does not mask the
                // parent again.
                mcuiControl.McuiVm.IsPIIPresent = false;
            }
            //End Glance_Implementation

            return mcuiControl;
        }

        // Glance_Implementation
        private void GlanceScreenShareUnMaskElements_Unloaded(object sender, RoutedEventArgs e)
        {
            // Unmasking is skipped when nothing was masked by this painter.
            if (listOfElementsToMask.Count > 0)
            {
                GlanceScreenShare.GlanceScreenShare.GlanceFieldMasker.Instance.UnMaskElements(listOfElementsToMask);
            }
        }
        //End Glance_Implementation
        #endregion
    }
}
