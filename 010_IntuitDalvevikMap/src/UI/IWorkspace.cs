/*
 * Hosts workspace controls and notifies registered handlers when a control is removed.
 */
using System;

namespace Intuit.Dalvevik.Map.UI
{
		public interface IWorkspace
		{
				void ShowWorkspaceControl(IWorkspaceControl control);

				void RegisterWorkspaceControlRemoved(EventHandler controlRemovedHanlder);
				void UnregisterWorkspaceControlRemoved(EventHandler controlRemovedHanlder);
		}
}
