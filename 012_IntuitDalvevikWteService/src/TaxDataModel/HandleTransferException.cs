/*
 * Shows OK-only alert prompts about a file. Each method puts the file name, without folder or
 * extension, into the message and publishes an AlertPrompt command through the use-case mediator
 * with an error or information icon.
 */
using System.IO;
using System.Windows.Forms;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Wte.UseCase;

namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
    public class HandleTransferException
    {
        public static void DisplayErrorMessage(string file, string errorMsg)
        {
            // errorMsg is a format string whose {0} gets the bare file name, so "Cannot open {0}"
            // with "C:\a\b.tax" gives "Cannot open b".
            AlertEventArgs userChangedFileExtentionEventArgs = new AlertEventArgs(string.Format(errorMsg, Path.GetFileNameWithoutExtension(file)), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            UseCaseMeditor.CommandMediator.Publish(Commands.AlertPrompt, null, userChangedFileExtentionEventArgs);
        }

        public static void DisplayInformationMessage(string file, string errorMsg)
        {
            AlertEventArgs userChangedFileExtentionEventArgs = new AlertEventArgs(string.Format(errorMsg, Path.GetFileNameWithoutExtension(file)), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
            // Same path as DisplayErrorMessage; only the icon differs.
            UseCaseMeditor.CommandMediator.Publish(Commands.AlertPrompt, null, userChangedFileExtentionEventArgs);
        }
    }
}
