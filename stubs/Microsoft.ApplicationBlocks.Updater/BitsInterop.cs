// Stand-in for the Updater Application Block's declarations of the Background Intelligent Transfer Service (BITS) COM API; BITS itself is a Windows service, so creating BackgroundCopyManager fails on other systems.
using System;
using System.Runtime.InteropServices;

namespace Microsoft.ApplicationBlocks.Updater.Downloaders
{
	[ComImport, Guid("4991d34b-80a1-4291-83b6-3328366b9097")]
	public class BackgroundCopyManager
	{
	}

	[ComImport, Guid("5ce34c0d-0dc9-4c1f-897c-daa1b78cee7c"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IBackgroundCopyManager
	{
		void CreateJob([MarshalAs(UnmanagedType.LPWStr)] string displayName, BG_JOB_TYPE type, out Guid pJobId, [MarshalAs(UnmanagedType.Interface)] out IBackgroundCopyJob ppJob);
		void GetJob(ref Guid jobID, [MarshalAs(UnmanagedType.Interface)] out IBackgroundCopyJob ppJob);
		void EnumJobs(uint dwFlags, out IntPtr ppEnum);
		void GetErrorDescription(int hResult, uint languageId, [MarshalAs(UnmanagedType.LPWStr)] out string pErrorDescription);
	}

	[ComImport, Guid("37668d37-507e-4160-9316-26306d150b12"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IBackgroundCopyJob
	{
		void AddFileSet(uint cFileCount, IntPtr pFileSet);
		void AddFile([MarshalAs(UnmanagedType.LPWStr)] string remoteUrl, [MarshalAs(UnmanagedType.LPWStr)] string localName);
		void EnumFiles(out IntPtr pEnum);
		void Suspend();
		void Resume();
		void Cancel();
		void Complete();
		void GetId(out Guid pVal);
		void GetType(out BG_JOB_TYPE pVal);
		void GetProgress(out _BG_JOB_PROGRESS pVal);
		void GetTimes(out _BG_JOB_TIMES pVal);
		void GetState(out BG_JOB_STATE pVal);
		void GetError([MarshalAs(UnmanagedType.Interface)] out IBackgroundCopyError ppError);
		void GetOwner([MarshalAs(UnmanagedType.LPWStr)] out string pVal);
		void SetDisplayName([MarshalAs(UnmanagedType.LPWStr)] string val);
		void GetDisplayName([MarshalAs(UnmanagedType.LPWStr)] out string pVal);
		void SetDescription([MarshalAs(UnmanagedType.LPWStr)] string val);
		void GetDescription([MarshalAs(UnmanagedType.LPWStr)] out string pVal);
		void SetPriority(BG_JOB_PRIORITY val);
		void GetPriority(out BG_JOB_PRIORITY pVal);
		void SetNotifyFlags(uint val);
		void GetNotifyFlags(out uint pVal);
		void SetNotifyInterface([MarshalAs(UnmanagedType.IUnknown)] object val);
		void GetNotifyInterface([MarshalAs(UnmanagedType.IUnknown)] out object pVal);
		void SetMinimumRetryDelay(uint seconds);
		void GetMinimumRetryDelay(out uint seconds);
		void SetNoProgressTimeout(uint seconds);
		void GetNoProgressTimeout(out uint seconds);
		void GetErrorCount(out uint errors);
		void SetProxySettings(uint proxyUsage, [MarshalAs(UnmanagedType.LPWStr)] string proxyList, [MarshalAs(UnmanagedType.LPWStr)] string proxyBypassList);
		void GetProxySettings(out uint pProxyUsage, [MarshalAs(UnmanagedType.LPWStr)] out string pProxyList, [MarshalAs(UnmanagedType.LPWStr)] out string pProxyBypassList);
		void TakeOwnership();
	}

	[ComImport, Guid("19c613a0-fcb8-4f28-81ae-897c3d078f81"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IBackgroundCopyError
	{
		void GetError(out BG_ERROR_CONTEXT pContext, out int pCode);
		void GetFile([MarshalAs(UnmanagedType.Interface)] out IBackgroundCopyFile pVal);
		void GetErrorDescription(uint languageId, [MarshalAs(UnmanagedType.LPWStr)] out string pErrorDescription);
		void GetErrorContextDescription(uint languageId, [MarshalAs(UnmanagedType.LPWStr)] out string pContextDescription);
		void GetProtocol([MarshalAs(UnmanagedType.LPWStr)] out string pProtocol);
	}

	[ComImport, Guid("01b7bd23-fb88-4a77-8490-5891d3e4653a"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IBackgroundCopyFile
	{
		void GetRemoteName([MarshalAs(UnmanagedType.LPWStr)] out string pVal);
		void GetLocalName([MarshalAs(UnmanagedType.LPWStr)] out string pVal);
		void GetProgress(out _BG_FILE_PROGRESS pVal);
	}

	[ComImport, Guid("97ea99c7-0186-4ad4-8df9-c5b4e0ed6b22"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IBackgroundCopyCallback
	{
		void JobTransferred([MarshalAs(UnmanagedType.Interface)] IBackgroundCopyJob pJob);
		void JobError([MarshalAs(UnmanagedType.Interface)] IBackgroundCopyJob pJob, [MarshalAs(UnmanagedType.Interface)] IBackgroundCopyError pError);
		void JobModification([MarshalAs(UnmanagedType.Interface)] IBackgroundCopyJob pJob, uint dwReserved);
	}

	public enum BG_JOB_TYPE
	{
		BG_JOB_TYPE_DOWNLOAD = 0,
		BG_JOB_TYPE_UPLOAD = 1,
		BG_JOB_TYPE_UPLOAD_REPLY = 2
	}

	public enum BG_JOB_PRIORITY
	{
		BG_JOB_PRIORITY_FOREGROUND = 0,
		BG_JOB_PRIORITY_HIGH = 1,
		BG_JOB_PRIORITY_NORMAL = 2,
		BG_JOB_PRIORITY_LOW = 3
	}

	public enum BG_JOB_STATE
	{
		BG_JOB_STATE_QUEUED = 0,
		BG_JOB_STATE_CONNECTING = 1,
		BG_JOB_STATE_TRANSFERRING = 2,
		BG_JOB_STATE_SUSPENDED = 3,
		BG_JOB_STATE_ERROR = 4,
		BG_JOB_STATE_TRANSIENT_ERROR = 5,
		BG_JOB_STATE_TRANSFERRED = 6,
		BG_JOB_STATE_ACKNOWLEDGED = 7,
		BG_JOB_STATE_CANCELLED = 8
	}

	public enum BG_ERROR_CONTEXT
	{
		BG_ERROR_CONTEXT_NONE = 0,
		BG_ERROR_CONTEXT_UNKNOWN = 1,
		BG_ERROR_CONTEXT_GENERAL_QUEUE_MANAGER = 2,
		BG_ERROR_CONTEXT_QUEUE_MANAGER_NOTIFICATION = 3,
		BG_ERROR_CONTEXT_LOCAL_FILE = 4,
		BG_ERROR_CONTEXT_REMOTE_FILE = 5,
		BG_ERROR_CONTEXT_GENERAL_TRANSPORT = 6,
		BG_ERROR_CONTEXT_REMOTE_APPLICATION = 7
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct _BG_JOB_PROGRESS
	{
		public ulong BytesTotal;
		public ulong BytesTransferred;
		public uint FilesTotal;
		public uint FilesTransferred;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct _BG_FILE_PROGRESS
	{
		public ulong BytesTotal;
		public ulong BytesTransferred;
		public int Completed;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct _BG_JOB_TIMES
	{
		public System.Runtime.InteropServices.ComTypes.FILETIME CreationTime;
		public System.Runtime.InteropServices.ComTypes.FILETIME ModificationTime;
		public System.Runtime.InteropServices.ComTypes.FILETIME TransferCompletionTime;
	}
}
