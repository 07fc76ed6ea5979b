/*
 * Creates or opens a named Win32 mutex through CreateMutex, using a security descriptor whose DACL
 * is present but null. Under Windows rules, a null DACL places no access restriction on the
 * object, so processes running as other users can open it. The class derives from WaitHandle, so
 * waiting uses the inherited methods on the SafeWaitHandle set here, while release calls the
 * native ReleaseMutex. SecurityDescriptor builds the descriptor and throws Win32Exception if
 * either native step fails.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;
using System.Threading;
using System.ComponentModel;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.Utilities
{
    /// <summary>
    /// Creates a shareable Win32 mutex.  This implementation differs from System.Threading.Mutex in that
    /// the Mutex is secured so that it is accessible to non-administrator users. 
    /// </summary>
    internal sealed class ShareableMutex : WaitHandle
    {
        [DllImport("Kernel32.dll", CharSet=CharSet.Auto, SetLastError=true)]
        private static extern IntPtr CreateMutex(ref SECURITY_ATTRIBUTES securityAttributes, bool initiallyOwned, 
            string mutexName);
        
        [DllImport("Kernel32.dll", SetLastError = true)]
        static private extern bool ReleaseMutex(IntPtr hMutex);

        public ShareableMutex(bool initiallyOwned, string mutexName)
        {
            InternalCreateMutex(initiallyOwned, mutexName);
        }

        private void InternalCreateMutex(bool initiallyOwned, string mutexName)
        {
            SECURITY_DESCRIPTOR securityDescriptor;
            SecurityDescriptor.GetNullDaclSecurityDescriptor(out securityDescriptor);
            
            SECURITY_ATTRIBUTES securityAttributes = new SECURITY_ATTRIBUTES();
            // The descriptor is copied into unmanaged memory because SECURITY_ATTRIBUTES refers to
            // it by pointer.
            securityAttributes.lpSecurityDescriptor = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(SECURITY_DESCRIPTOR)));
            Marshal.StructureToPtr(securityDescriptor, securityAttributes.lpSecurityDescriptor, false);
            
            securityAttributes.bInheritHandle = false;
            securityAttributes.nLength = Marshal.SizeOf(typeof(SECURITY_ATTRIBUTES));

            // The handle is owned, so SafeWaitHandle closes it. If the name already exists, the
            // existing mutex is opened and initiallyOwned has no effect. A failed call returns a
            // null handle, which IsInvalid detects.
            SafeWaitHandle = new SafeWaitHandle(CreateMutex(ref securityAttributes, initiallyOwned, mutexName), true);

            if (SafeWaitHandle.IsInvalid)
            {
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }
        }

        /// <summary>
        /// Returns false rather than throwing when the calling thread does not own the mutex.
        /// </summary>
        public bool ReleaseMutex()
        {
            return ReleaseMutex(this.SafeWaitHandle.DangerousGetHandle());
        }

    }

    internal class SecurityDescriptor
    {
        private const int SECURITY_DESCRIPTOR_REVISION = 1;

        [DllImport("Advapi32.dll", SetLastError=true)]
        private static extern bool SetSecurityDescriptorDacl(ref SECURITY_DESCRIPTOR securityDescriptor, 
            bool bDaclPresent, IntPtr Dacl, bool bDaclDefaulted);

        [DllImport("Advapi32.dll", SetLastError = true)]
        private static extern bool InitializeSecurityDescriptor(out SECURITY_DESCRIPTOR securityDescriptor, int dwRevision);
        
        /// <summary>
        /// Initializes a descriptor at revision 1, then sets bDaclPresent to true with a zero DACL
        /// pointer. That combination makes the DACL null rather than absent.
        /// </summary>
        internal static void GetNullDaclSecurityDescriptor(out SECURITY_DESCRIPTOR securityDescriptor)
        {
            if (InitializeSecurityDescriptor(out securityDescriptor, SECURITY_DESCRIPTOR_REVISION))
            {
                if (!SetSecurityDescriptorDacl(ref securityDescriptor, true, IntPtr.Zero, false))
                {
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                }
            }
            else
            {
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }
        }
    }
}
