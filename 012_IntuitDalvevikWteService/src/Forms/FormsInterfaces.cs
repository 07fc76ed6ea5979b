/*
 * Declares accessors for the forms engine and for the forms view control. Through the control
 * accessor a host sets the current form address, field and element indexes and scaling factor, and
 * uses CanExecute to test and Execute to run named commands. It also pastes calculator text,
 * activates the control, moves to the initial field and prepares the control to close.
 */
using System;
using System.Windows.Forms;

namespace Intuit.Dalvevik.Wte.Service.Forms
{
    public interface IFormsAccessor
    {
        IForms Forms { get; }
    }

    /// <summary>
    /// Access to the forms view control.
    /// </summary>
    public interface IFormsViewControlAccessor
    {
        string FormAddress { get; set; }
        int FieldIndex { get; set; }
        int ElementIndex { get; set; }
        UserControl Control { get; }
        int ScalingFactor { get; set; }
        void PrepareToClose();
        bool CanExecute(string command, EventArgs args);
        bool Execute(string command, EventArgs args);
        bool CalculatorPaste(bool execute, string text);
        void BecomeActive();
        void GoToInitialField();
    }
}
