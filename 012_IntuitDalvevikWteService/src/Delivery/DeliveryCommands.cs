/*
 * Defines string keys for delivery commands. Each value is the fully qualified name of its
 * constant, so keys stay distinct from those defined in other namespaces.
 */
namespace Intuit.Dalvevik.Wte.Service.Delivery
{
     public class DeliveryCommands
    {
         public const string SetupDialogPrompt = "Intuit.Dalvevik.Wte.Service.Delivery.SetupDialogPrompt";
         public const string UpdateDialogPrompt = "Intuit.Dalvevik.Wte.Service.Delivery.UpdateDialogPrompt";
         public const string HistoryDialogPrompt = "Intuit.Dalvevik.Wte.Service.Delivery.HistoryDialogPrompt";
         /// <summary>
         /// The value repeats the constant's name exactly, including the doubled "Dialog", so any
         /// code matching this key must use the same spelling.
         /// </summary>
         public const string AskUserCheckForUpdatesDialogDialogPrompt = "Intuit.Dalvevik.Wte.Service.Delivery.AskUserCheckForUpdatesDialogDialogPrompt";
         public const string HiddenDialogPrompt = "Intuit.Dalvevik.Wte.Service.Delivery.HiddenDialogPrompt";
         public const string IsRegistrationRequired = "Intuit.Dalvevik.Wte.Service.Delivery.IsRegistrationRequired";
     }
}
