/*
 * Holds the full assembly names of six framework assemblies as shared static instances, so callers
 * read a name through AssemblyName instead of building it. Each constructor passes the short name
 * and this class's own type to SpcfClass.CreateAssemblyFullName and keeps only the returned
 * string. The instances are built once, when the type is first initialized, and this class never
 * reassigns mAssemblyName afterwards.
 */
using System;
using System.Runtime.CompilerServices;

namespace Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Config {
    internal class SpcfRuntimeAssembly {
        public static readonly SpcfRuntimeAssembly ExceptionHandling = new SpcfRuntimeAssembly("Intuit.Spc.Foundations.Primary.ExceptionHandling");
        public static readonly SpcfRuntimeAssembly Portability = new SpcfRuntimeAssembly("Intuit.Spc.Foundations.Portability");
        public static readonly SpcfRuntimeAssembly Primary = new SpcfRuntimeAssembly("Intuit.Spc.Foundations.Primary");
        public static readonly SpcfRuntimeAssembly Config = new SpcfRuntimeAssembly("Intuit.Spc.Foundations.Primary.Config");
        public static readonly SpcfRuntimeAssembly Component = new SpcfRuntimeAssembly("Intuit.Spc.Foundations.Component");
        public static readonly SpcfRuntimeAssembly Xml = new SpcfRuntimeAssembly("Intuit.Spc.Foundations.Primary.Xml");
        internal System.String mAssemblyName;

        public SpcfRuntimeAssembly(System.String assemblyName) {
            mAssemblyName = Intuit.Jalrato.Foundations.Portability.Reflect.SpcfClass.CreateAssemblyFullName(assemblyName, typeof(SpcfRuntimeAssembly));
        }

        public virtual System.String AssemblyName {
            get {
                return mAssemblyName;
            }
        }
    }
}
