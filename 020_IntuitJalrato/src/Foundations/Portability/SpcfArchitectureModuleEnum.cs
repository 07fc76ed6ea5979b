using System;

using Intuit.Jalrato.Foundations.Portability;

namespace Intuit.Jalrato.Foundations.Portability
{
    /// <summary>
    /// <para>
    /// The Architecture module enum.
    /// </para>
    /// </summary>
    internal class SpcfArchitectureModuleEnum : SpcfIdentifierEnum
    {
        /// <summary>
        /// <para>
        /// A private constructor that takes id.
        /// </para>
        /// </summary>
        private SpcfArchitectureModuleEnum(int id)
            : base(id)
        {
        }
        /// <summary>
        /// <para>
        /// The id for Portability Module.
        /// </para>
        /// </summary>
        public static readonly SpcfArchitectureModuleEnum Portability = new SpcfArchitectureModuleEnum(1);
        /// <summary>
        /// <para>
        /// The id for Primary Module.
        /// </para>        
        /// </summary>
        public static readonly SpcfArchitectureModuleEnum Primary = new SpcfArchitectureModuleEnum(2);
        /// <summary>
        /// <para>
        /// The id for Exception Handling Module.
        /// </para>        
        /// </summary>
        public static readonly SpcfArchitectureModuleEnum ExceptionHandling = new SpcfArchitectureModuleEnum(3);
        /// <summary>
        /// <para>
        /// The id for Configuration Module.
        /// </para>        
        /// </summary>
        public static readonly SpcfArchitectureModuleEnum Config = new SpcfArchitectureModuleEnum(4);
        /// <summary>
        /// <para>
        /// The id for Logging Module.
        /// </para>        
        /// </summary>
        public static readonly SpcfArchitectureModuleEnum Logging = new SpcfArchitectureModuleEnum(5);
        /// <summary>
        /// <para>
        /// The id for Xml Module.
        /// </para>        
        /// </summary>
        public static readonly SpcfArchitectureModuleEnum Xml = new SpcfArchitectureModuleEnum(6);
        /// <summary>
        /// <para>
        /// The id for Transactions Module.
        /// </para>        
        /// </summary>
        public static readonly SpcfArchitectureModuleEnum Transactions = new SpcfArchitectureModuleEnum(7);
        /// <summary>
        /// <para>
        /// The id for Net Module.
        /// </para>        
        /// </summary>
        public static readonly SpcfArchitectureModuleEnum Net = new SpcfArchitectureModuleEnum(8);
        /// <summary>
        /// <para>
        /// The id for Component Module.
        /// </para>        
        /// </summary>
        public static readonly SpcfArchitectureModuleEnum Component = new SpcfArchitectureModuleEnum(9);
        /// <summary>
        /// <para>
        /// The id for Data Access Module.
        /// </para>        
        /// </summary>
        public static readonly SpcfArchitectureModuleEnum DataAccess = new SpcfArchitectureModuleEnum(10);
        /// <summary>
        /// <para>
        /// The id for Micro Orchestration Module.
        /// </para>        
        /// </summary>
        public static readonly SpcfArchitectureModuleEnum MicroOrchestration = new SpcfArchitectureModuleEnum(11);
        /// <summary>
        /// <para>
        /// The id for VersionManager Module.
        /// </para>        
        /// </summary>
        public static readonly SpcfArchitectureModuleEnum VersionManager = new SpcfArchitectureModuleEnum(12);
    }
}
