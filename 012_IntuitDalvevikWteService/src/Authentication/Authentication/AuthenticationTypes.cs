/*
 * Declares enums for the password header text, password strength grades, and the source and kind
 * of an account widget. It also declares a host contract through which a widget asks for a named
 * action with an input string.
 */
namespace Intuit.Dalvevik.Wte.Service.Authentication.Authentication
{
    public enum PasswordHeaderTextEnum
    {
        Password,
        RemovePassword
    }

    /// <summary>
    /// Values rise from None (0) to Strong (4), so comparing two strengths as numbers orders them
    /// from weakest to strongest.
    /// </summary>
    public enum PasswordStrength
    {
        None,
        Weak,
        Fair,
        Good,
        Strong
    }
}

namespace Intuit.Dalvevik.Wte.Service.Authentication.ViewModel
{
    /// <summary>
    /// Host of an account widget; executes actions requested by the widget.
    /// </summary>
    public interface IAccountWidgetHost
    {
        void ExecuteAction(string actionName, string inputData);
    }

    public enum WidgetSource
    {
        IUS,
        IDO,
        Other
    }

    public enum WidgetType
    {
        SignIn,
        SignUp
    }
}
