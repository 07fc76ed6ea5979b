/*
 * Displayable workspace element that wraps a native UI element.
 */
namespace Intuit.Dalvevik.Map.UI
{
		public interface IWorkspaceControl
		{
				object NativeElement { get; }
				void Show();
				void Hide();
		}
}
