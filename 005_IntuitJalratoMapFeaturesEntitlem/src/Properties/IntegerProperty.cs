/*
 * Wraps a named integer in the Property base class. The value is handed to the base as an object
 * and unboxed on each read.
 */
namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Properties
{
	using System;
	using System.ComponentModel;
	using System.Reflection;
	using System.Runtime.InteropServices;

	using Intuit.Jalrato.Map.Features.EntitlementClient.Common.ExceptionHandling;
	using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging;
	using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Data.Gateway;
	using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Utilities;
	using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Messaging;
	using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Messaging.Gateway;
	using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Entitlements;

	/// <summary>
	/// Summary description for an IntegerProperty.
	/// </summary>
	[ComVisible(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[ClassInterface(ClassInterfaceType.None)]
	public class IntegerProperty : Property, IIntegerProperty
	{
		#region Locals

		/// <summary>
		/// One logger is shared by all instances, resolved from the declaring type when the type is
		/// initialised.
		/// </summary>
		private static readonly ILog mLog = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

		#endregion

		#region Constructors

		public IntegerProperty(string name, int intValue) : base(name, intValue)
		{
		}

		#endregion

		#region Properties

		public int IntValue
		{
			get
			{
				try
				{
					// Each read is traced through mLog.Method before the value is returned.
					mLog.Method("ECAPI", MethodInfo.GetCurrentMethod());

					// The unboxing cast throws InvalidCastException if the base holds anything
					// other than an int, including null.
					return (int)Value;
				}
				catch (Exception exc)
				{
					mLog.Error(exc);
					// A bare throw rethrows the logged exception with its original stack trace.
					throw;
				}
			}
		}

		#endregion // Properties
	}
}
