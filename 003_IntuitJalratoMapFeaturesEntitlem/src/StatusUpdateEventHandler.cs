namespace Intuit.Jalrato.Map.Features.EntitlementClient.WinInet
{
	///<summary>
	/// Update on download percentage complete/cancel
	///</summary>
	///<param name="percentComplete"></param>
	///<param name="bytesReceived"></param>
	///<param name="bytesExpected"></param>
	///<param name="statusMessage"></param>
	///<param name="cancel"></param>
	public delegate void StatusUpdateEventHandler(ushort percentComplete, long bytesReceived, long bytesExpected, string statusMessage, out bool cancel);
}
