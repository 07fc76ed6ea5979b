/*
 * Wraps a named string in the Property base class. The value is handed to the base as an object
 * and cast back on each read.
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
	/// Summary description for a StringProperty.
	/// </summary>
	[ComVisible(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[ClassInterface(ClassInterfaceType.None)]
	public class StringProperty : Property, IStringProperty
	{
		#region Locals

		/// <summary>
		/// One logger is shared by all instances, resolved from the declaring type when the type is
		/// initialised.
		/// </summary>
		private static readonly ILog mLog = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

		#endregion

		#region Constructors

		public StringProperty(string name, string stringValue) : base(name, stringValue)
		{
		}

		#endregion

		#region Properties

		public string StringValue
		{
			get
			{
				try
				{
					// Each read is traced through mLog.Method before the value is returned.
					mLog.Method("ECAPI", MethodInfo.GetCurrentMethod());

					// A reference cast, so a null value comes back as null. A value of any other
					// type throws InvalidCastException.
					return (string)Value;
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
