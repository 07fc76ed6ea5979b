/*
 * Inspects the current call stack to require that a guarded method was reached through a frame
 * whose type, method or assembly carries AssertCodeAccessSecurityCheckAttribute. The marked
 * assembly must also share a non-empty public key token with the guarded method's assembly and
 * pass a forced strong-name signature check. Assemblies that pass are remembered by file location
 * in a static Hashtable, locked through its SyncRoot. Any failure throws
 * UnauthorizedAccessException.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.Utilities
{
	internal sealed class CodeAccessSecurityCheck
	{
		[DllImport("mscoree.dll", CharSet=CharSet.Unicode)]
		private static extern bool StrongNameSignatureVerificationEx(string wszFilePath, bool fForceVerification, ref bool pfWasVerified);

        private static IDictionary mVerifiedList = new Hashtable();

		/// <summary>
		/// NoInlining keeps this method as frame 0, so frame 1 is its direct caller, the guarded
		/// method.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void DemandCodeAccessSecurity()
		{
			StackTrace st = new StackTrace();

            // Frames 0 and 1 are read unconditionally and the search starts at frame 2, so a stack
            // with fewer than three frames cannot be checked.
            if (st.FrameCount < 3)
                throw new InvalidOperationException();

			StackFrame sf = st.GetFrame(0);
            MethodBase mb = sf.GetMethod();
            Assembly calling_assembly = mb.DeclaringType.Assembly;

			sf = st.GetFrame(1);
            mb = sf.GetMethod();
            Assembly current_assembly = mb.DeclaringType.Assembly;

		    Assembly assert_assembly = null;
		    // Walks outward from the guarded method's caller and stops at the first frame whose
		    // type, method or assembly has the attribute. assert_assembly is reset after each
		    // miss, so it ends as null when no frame matches.
		    for (int i=2; i<st.FrameCount; ++i)
			{
				sf = st.GetFrame(i);
                mb = sf.GetMethod();
                assert_assembly = mb.DeclaringType.Assembly;

                if (Attribute.GetCustomAttribute(mb.DeclaringType, typeof(AssertCodeAccessSecurityCheckAttribute)) != null ||
                    Attribute.GetCustomAttribute(mb, typeof(AssertCodeAccessSecurityCheckAttribute)) != null ||
                    Attribute.GetCustomAttribute(assert_assembly, typeof(AssertCodeAccessSecurityCheckAttribute)) != null)
                    break;

			    assert_assembly = null;
			}

		    if (assert_assembly == null)
		        throw new UnauthorizedAccessException();

            lock(mVerifiedList.SyncRoot)
            {
                // A location already in the cache returns at once, so the token comparison and
                // signature check run only the first time an assembly passes.
                if (mVerifiedList.Contains(assert_assembly.Location))
                    return;
            }

		    byte [] currentPublicKey = current_assembly.GetName().GetPublicKeyToken();
		    byte [] assertPublicKey= assert_assembly.GetName().GetPublicKeyToken();

			if (ArePublicKeyTokenEqual(currentPublicKey, assertPublicKey))
			{
				if (!IsSignatureValid(assert_assembly.Location))
                    throw new UnauthorizedAccessException();
			}
			else
				throw new UnauthorizedAccessException();
		}

		private static bool ArePublicKeyTokenEqual(byte [] array1, byte [] array2)
		{
			if (array1 != null && array2 != null)
			{
				// An empty token never matches, so an assembly without a strong name is always
				// rejected.
				if (array1.Length == 0 || array1.Length != array2.Length)
					return false;
				for (int i = 0; i < array1.Length; ++i)
				{
					if (array1[i] != array2[i])
						return false;
				}
				return true;
			}
			return false;
		}

		private static bool IsSignatureValid(string assembly)
		{
			bool wasVerified = false;
			// Both the call result and wasVerified must be true; passing true for
			// fForceVerification requests verification even when it might otherwise be skipped.
			bool valid = StrongNameSignatureVerificationEx(assembly, true, ref wasVerified) && wasVerified;

			if (valid)
			{
                lock(mVerifiedList.SyncRoot)
                {
                    mVerifiedList.Add(assembly, assembly);
                }
			}

			return valid;
		}
	}

    
    [AttributeUsage(AttributeTargets.Constructor |
        AttributeTargets.Method |
        AttributeTargets.Class |
        AttributeTargets.Assembly,
        Inherited=false,
        AllowMultiple=false)]
    public class AssertCodeAccessSecurityCheckAttribute : Attribute
    {
    }
}
