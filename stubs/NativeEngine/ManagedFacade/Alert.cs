// Stand-in for the native engine's alert facade: the engine raises its alerts through the handler registered here.
using System.Windows.Forms;

/// <summary>
/// Shows an engine alert and returns the user's answer.
/// </summary>
public delegate DialogResult ShowAlertHandler(string caption, string prompt, MessageBoxButtons buttons, MessageBoxIcon icon, int legacyError);

namespace ManagedFacade
{
    public static class Alert
    {
        private static ShowAlertHandler myAlertPrompt;

        /// <summary>
        /// The handler that the engine's alerts are shown through (the last one registered).
        /// </summary>
        public static void RegisterAlertPrompt(ShowAlertHandler alertPrompt)
        {
            myAlertPrompt = alertPrompt;
        }
    }
}
