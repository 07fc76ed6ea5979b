using System;
using Intuit.Dalvevik.Wte.Service.Registration;
namespace Intuit.Dalvevik.Wte.Service.Registration
{
    /// <summary>
    /// Interface to generate events from the current activity to the window 
    /// that is derived from BaseWizardLayout.
    /// </summary>
    public interface IRegistrationView
    {
        /// <summary>
        /// Raised when the user presses Continue on the registration page.
        /// </summary>
        event EventHandler<EventArgs> RegistrationContinueButton;
    };
}
