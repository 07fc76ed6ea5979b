/*
 * Loads a remoting configuration file and caches its well-known client types by type. GetObject
 * can then return a proxy from a Type alone. Configure must run before the cache is first built:
 * once mIsInit is set, by either method, later Configure calls do nothing.
 */
using System;
using System.Runtime.Remoting;
using System.Collections;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.Remoting
{
	public sealed class RemotingConfigurationHelper
	{
		private static bool mIsInit;
		private static IDictionary mWellKnownTypes;

		private RemotingConfigurationHelper ()
		{}

		public static void Configure(string configFile)
		{
			if(!mIsInit)
			{
				// Passing false for ensureSecurity turns off the extra remoting security setting.
				RemotingConfiguration.Configure(configFile, false);
				InitTypeCache();
			}
		}

		public static object GetObject(Type type)
		{
			if(!mIsInit)
			{
				InitTypeCache();
			}

			WellKnownClientTypeEntry entry = 
				(WellKnownClientTypeEntry)mWellKnownTypes[type];
 
			if(entry == null)
			{	
				throw new RemotingException("Type not found!");
			}

			// Activator.GetObject returns a proxy for the configured URL and does not contact the
			// server at this point.
			return Activator.GetObject(entry.ObjectType, entry.ObjectUrl); 
		}

		private static void InitTypeCache()
		{
			// Hashtable.Add throws if two registered entries have the same ObjectType.
			mIsInit = true;

			mWellKnownTypes = new Hashtable();

			foreach(WellKnownClientTypeEntry entry in RemotingConfiguration.GetRegisteredWellKnownClientTypes())
			{
				if(entry.ObjectType == null)
					throw new RemotingException("A configured type could not be found. Please check spelling");

				mWellKnownTypes.Add(entry.ObjectType, entry);
			}
		}
	}
}
