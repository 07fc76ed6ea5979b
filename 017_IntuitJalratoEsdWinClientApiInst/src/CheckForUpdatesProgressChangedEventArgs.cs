/*
 * Progress report for an update check. Its UserState reads as null through this type, while the
 * base ProgressChangedEventArgs still holds the state it was given.
 */
using System.ComponentModel;

namespace Intuit.Jalrato.Esd.WinClient.Api.Install
{
	public class CheckForUpdatesProgressChangedEventArgs : ProgressChangedEventArgs
	{
		#region Constructors

		internal CheckForUpdatesProgressChangedEventArgs( int progressPercentage, object userState )
			: base( progressPercentage, userState )
		{
		}

		#endregion

		#region Public Properties
		
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new object UserState
		{
			get { return null; }
		}
		
		#endregion
	}
}
