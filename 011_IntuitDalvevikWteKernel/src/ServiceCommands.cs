namespace Intuit.Dalvevik.Wte.Kernel
{
    /// <summary>
    /// Names of commands sent through ServiceMediator. The string values are the contract between
    /// sender and receiver, so renaming a constant is safe but changing its value is not.
    /// </summary>
    public class ServiceCommands
    {
        /// <summary>
        /// Event fired to request the UI to act on it
        /// </summary>
        public const string AlertPrompt = "Intuit.Dalvevik.Wte.Kernel.ServiceCommands.AlertPrompt";

        /// <summary>
        /// Command to close the global search results window
        /// </summary>
        public const string CloseSearchResults = "Intuit.Dalvevik.Wte.Kernel.ServiceCommands.CloseSearchResults";

        /// <summary>
        /// Same contract as the other constants: the value must match between sender and handler.
        /// </summary>
        public const string DebugAlertPrompt = "Intuit.Dalvevik.Wte.Kernel.ServiceCommands.DebugAlertPrompt";

        /// <summary>
        /// Event fired to request the shell to display a dialog box
        /// </summary>
        public const string DialogPrompt = "Intuit.Dalvevik.Wte.Kernel.ServiceCommands.DialogPrompt";

        /// <summary>
        /// Event fired to request the shell to display a message that a file is locked
        /// </summary>
        public const string LockedFilePrompt = "Intuit.Dalvevik.Wte.Kernel.ServiceCommands.LockedFilePrompt";

        /// <summary>
        /// Event to request the ViewModel (Shell) to open a tax return document
        /// </summary>
        public const string OpenTaxReturnDocument = "Intuit.Dalvevik.Wte.Kernel.ServiceCommands.OpenTaxReturnDocument";


        /// <summary>
        /// Event to request the ViewModel (Shell) to close the current tax return document
        /// </summary>
        public const string CloseCurrentTaxReturn = "Intuit.Dalvevik.Wte.Kernel.ServiceCommands.CloseCurrentTaxReturn";


        /// <summary>
        /// Event to save the current tax return document
        /// </summary>
        public const string SaveCurrentTaxReturn = "Intuit.Dalvevik.Wte.Kernel.ServiceCommands.SaveCurrentTaxReturn";

        /// <summary>
        /// Event fired to request the shell to display the login dialog box
        /// </summary>
        public const string LoginDialogPrompt = "Intuit.Dalvevik.Wte.Kernel.ServiceCommands.LoginDialogPrompt";

        /// <summary>
        /// Event fired to request the shell to display the Desktop Menu Upgrade Comparison Chart
        /// </summary>
        public const string UpgradeComparisonChart = "Intuit.Dalvevik.Wte.Kernel.ServiceCommands.UpgradeComparisonChart";

        /// <summary>
        /// Event fired to request the shell to show the app overlay
        /// </summary>
        public const string ShowAppOverlay = "Intuit.Dalvevik.Wte.Kernel.ServiceCommands.ShowAppOverlay";

        /// <summary>
        /// Event fired to request the shell to hide the app overlay
        /// </summary>
        public const string HideAppOverlay = "Intuit.Dalvevik.Wte.Kernel.ServiceCommands.HideAppOverlay";

        /// <summary>
        /// Event fired to request the shell to show the OIIWindow
        /// </summary>
        public const string ShowOIIWindow = "Intuit.Dalvevik.Wte.Kernel.ServiceCommands.ShowOIIWindow";

        /// <summary>
        /// Event fired to request the shell to hide the OIIWindow
        /// </summary>
        public const string HideOIIWindow = "Intuit.Dalvevik.Wte.Kernel.ServiceCommands.HideOIIWindow";

        /// <summary>
        /// Event fired to request the shell to SignIn to OIIPlus
        /// </summary>
        public const string OIISignIn = "Intuit.Dalvevik.Wte.Kernel.ServiceCommands.OIISignIn";

        /// <summary>
        /// Event fired to notify that a user has purchased TTLive through an intercept
        /// </summary>
        public const string OnTTLivePurchased = "Intuit.Dalvevik.Wte.Kernel.ServiceCommands.OnTTLivePurchased";

        /// <summary>
        /// Event fired to notify that a consumer has opted in for the TTLive pre-purchase transition
        /// </summary>
        public const string OnTTLivePrePurchasedTransitionShown = "Intuit.Dalvevik.Wte.Kernel.ServiceCommands.OnTTLivePrePurchasedTransitionShown";
    }
}
