/*
 * Declares the WPF form viewers: a caller gets a viewer for a form address, starting at a field
 * and element, and can later move it to another field, zoom it or dispose it. CloseForm acts on
 * every view of a form address.
 */
using System;
using System.Windows.Controls;

namespace Intuit.Dalvevik.Wte.Service.Forms
{
  /// <summary>
  /// Shows forms of the return in WPF viewers.
  /// </summary>
  public interface IFormsService
  {
    event EventHandler<EventArgs> CloseFormView;
    UserControl GetFormViewer(string formAddress, int fieldIndex, int elementIndex, double initialZoom, bool autoClose, bool setInitialFocus);
    void SetContext(UserControl formViewer, string formAddress, int fieldIndex, int elementIndex);
    void DisposeViewer(UserControl formViewer);
    void SetZoomLevel(UserControl formViewer, double zoomLevel);
    void CloseForm(string formAddress);
    bool IsFormsModeSupported();
  }
}
