using System;
using System.Windows;

namespace Intuit.Dalvevik.Wte.Service.Authentication.Authentication.WPF
{
    public class EventArgsGeneric<T> : EventArgs
    {
        public EventArgsGeneric(T data)
        {
            Data = data;
        }

        public T Data { get; private set; }
    }

    /// <summary>
    /// The account widget's sign-in ended; raised again by the widget host as its routed event.
    /// </summary>
    public class IntuitSignInCompletedEventArgs : RoutedEventArgs
    {
        public IntuitSignInCompletedEventArgs(SignInResult signInResult)
        {
            SignInResult = signInResult;
        }

        public SignInResult SignInResult { get; private set; }
    }

    /// <summary>
    /// The account widget created an account (the page's data with it).
    /// </summary>
    public class IntuitSignUpCompletedEventArgs : RoutedEventArgs
    {
        public IntuitSignUpCompletedEventArgs(string data)
        {
            Data = data;
        }

        public string Data { get; private set; }

        /// <summary>
        /// True when the new account came out of the widget signed in.
        /// </summary>
        public bool Success { get; set; }
    }
}
