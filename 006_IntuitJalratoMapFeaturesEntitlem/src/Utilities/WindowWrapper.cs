using System;
using System.Windows.Forms;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.Utilities
{
	/// <summary>
	/// This class is used to expose the HWND to a window so it 
	/// can be used to set the owner of a window or control that is under managed code
	/// </summary>
	public class WindowWrapper : IWin32Window
	{
		/// <summary>
		/// This private member contains the HWND of the window associated with this object
		/// </summary>
		IntPtr mHwnd;
		/// <summary>
		/// One parameter constructor.
		/// </summary>		
		public WindowWrapper(IntPtr handle)
		{
			// Holds the handle as given; nothing checks that it refers to a live window.
			mHwnd = handle;
		}

		/// <summary>
		/// This is the implementation of the interface's only property
		/// which returns the HWND of a window.        
		/// </summary>
		public IntPtr Handle
		{
			// Lets a native window handle act as the owner argument that Windows Forms dialogs
			// accept.
			get
			{
				return mHwnd;
			}
		}
	}
}
