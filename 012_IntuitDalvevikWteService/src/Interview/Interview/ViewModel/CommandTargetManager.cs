using System;
using Intuit.Dalvevik.Map.Mediator;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel
{
    /// <summary>
    /// static command target handler
    /// </summary>
    public static class CommandTargetManager
    {
        /// <summary>
        /// Gets or sets the current command target handler
        /// </summary>
        public static ICommandTarget CurrentCommandTarget
        {
            // Process-wide, so only one handler receives commands at any one time.
            get;
            set;
        }
        
        /// <summary>
        /// Determines if the current command target handler can execute the given command target
        /// </summary>
        /// <param name="messageKey">the command target</param>
        /// <param name="args">the command target event args</param>
        /// <returns>true if key sequence matches given command target</returns>
        public static Boolean CanExecute(string messageKey, EventArgs args)
        {
            // With no handler registered this returns false and does not throw.
            return CurrentCommandTarget != null && CurrentCommandTarget.CanExecute(messageKey, args);
        }

        /// <summary>
        /// Dispatch the command target
        /// </summary>
        /// <param name="messageKey">the command target</param>
        /// <param name="args">the command target event args</param>
        /// <returns>true if key sequence is handled</returns>
        public static Boolean Execute(string messageKey, EventArgs args)
        {
            // Returns false when no handler is registered, so the key is left unhandled.
            return CurrentCommandTarget != null && CurrentCommandTarget.Execute(messageKey, args);
        }
    }
}
