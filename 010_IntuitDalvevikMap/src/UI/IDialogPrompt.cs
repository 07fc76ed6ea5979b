/*
 * Dialog abstraction that can be shown modally, with a result, or modelessly.
 */
namespace Intuit.Dalvevik.Map.UI
{
		public interface IDialogPrompt
		{
				object ShowModal();
				object Parent { get; set; }
				void ShowModeless();
				void CloseModeless();
				object NativeElement { get; }
		}
}
