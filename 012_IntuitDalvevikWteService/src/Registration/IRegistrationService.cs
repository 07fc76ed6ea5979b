
namespace Intuit.Dalvevik.Wte.Service.Registration
{
    #region + Submit Result Handler +
    /// <summary>
    /// Reports success and error as separate flags, so a handler has to check both.
    /// </summary>
    public delegate void SubmitResultHandler(bool bSuccess, bool bError);
    #endregion

    /// <summary>
    /// Registration calls are asynchronous and report back through a callback. Success is tracked
    /// separately from the call result.
    /// </summary>
    public interface IRegistrationService
    {
        // We need the ability to cancel the registration web service call when 
        // the user terminates the registration dialog because of some error and
        // this cannot be achieved if we are using the callback to open, browse, 
        // and close a browser dialog.
        bool AbortCallback
        {
            get;
            set;
        }

        // Added this method for Registration Callback implementation
        void Submit(SubmitResultHandler callback, RegistrationData rRegData);

        // We should probably not be using this web service call result, 
        // as it is driven by C++ code and C++ code should not be the dictator
        // of whether the registration succeeded or not; as that result depends
        // on whether the web service call could be executed and could lead to
        // an OS exception, which the C++ code is not designed to catch and 
        // report. Hence we need to maintain and query an independent flag to
        // this effect.
        bool RegistrationSuccessfulFlag
        {
            get;
            set;
        }

        /// <summary>
        /// Read-only, so callers can ask whether registration is required but cannot change it.
        /// </summary>
        bool RegistrationRequired
        {
            get;
        }
    }
}
