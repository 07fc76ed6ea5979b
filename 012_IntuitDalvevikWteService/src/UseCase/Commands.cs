/*
 * Holds the string keys that a command's publisher and its handler share on the use-case command
 * mediator. Each value is the namespace-qualified name of its member, so the values listed here
 * are all distinct.
 */
namespace Intuit.Dalvevik.Wte.UseCase
{
    /// <summary>
    /// Keys of the commands published on UseCaseMeditor.CommandMediator; the value must match
    /// between sender and handler.
    /// </summary>
    public static class Commands
    {
        public const string AlertPrompt = "Intuit.Dalvevik.Wte.UseCase.Commands.AlertPrompt";
        public const string DialogPrompt = "Intuit.Dalvevik.Wte.UseCase.Commands.DialogPrompt";
        public const string SaveTaxReturn = "Intuit.Dalvevik.Wte.UseCase.Commands.SaveTaxReturn";
        public const string SwitchActiveMode = "Intuit.Dalvevik.Wte.UseCase.Commands.SwitchActiveMode";
        public const string SwitchToInterview = "Intuit.Dalvevik.Wte.UseCase.Commands.SwitchToInterview";
        public const string TaxReturnClosed = "Intuit.Dalvevik.Wte.UseCase.Commands.TaxReturnClosed";
        /// <summary>
        /// Sent with UpgradeEventArgs, which carries the target edition and, when there is one, the
        /// interview entry point.
        /// </summary>
        public const string UpgradeToHigherSku = "Intuit.Dalvevik.Wte.UseCase.Commands.UpgradeToHigherSku";
        public const string ShowFormAsync = "Intuit.Dalvevik.Wte.UseCase.Commands.ShowFormAsync";
        /// <summary>
        /// Sent with AttachmentsEventArgs, whose HasAttachments turns the option on or off.
        /// </summary>
        public const string SetAttachmentsOption = "Intuit.Dalvevik.Wte.UseCase.Commands.SetAttachmentsOption";
        public const string Feedback = "Intuit.Dalvevik.Wte.UseCase.Commands.Feedback";
        /// <summary>
        /// Sent with ExitApplicationEventArgs, which carries no data.
        /// </summary>
        public const string ExitApplication = "Intuit.Dalvevik.Wte.UseCase.Commands.ExitApplication";
        /// <summary>
        /// Its value sits under the Startup path rather than Commands, so a handler must subscribe
        /// with this exact string.
        /// </summary>
        public const string ShowProductActivation = "Intuit.Dalvevik.Wte.UseCase.Startup.ShowProductActivation";
    }
}
