using System;
using System.Net;
using System.Reflection;
using Intuit.Jalrato.Esd.Client.BusinessLogic.Specific.SharedDownloads;
using Intuit.Jalrato.Esd.Client.Common.Logging;
using Intuit.Jalrato.Esd.Client.Common.Utilities;

namespace Intuit.Jalrato.Esd.Client.BusinessLogic.Specific.Broadcast
{
    /// <summary>
    /// Factory class for creating appropriate broadcast classes
    /// </summary>
    internal static class BroadcastFactory
    {
        /// <summary>
        /// Test hooks. When set, every later GetListener or GetSender call returns this one shared
        /// instance instead of a new UDP object. Assigning null restores the real types.
        /// </summary>
        private static IBroadcastReceiver mMockListener;
        private static IBroadcastSender mMockSender;

        internal static IBroadcastReceiver MockListener
        {
            set { mMockListener = value; }
        }

        /// <summary>
        /// Gets a listener or real or mock type
        /// </summary>
        /// <param name="address">Multicast group to listen on, if this is source discovery</param>
        /// <param name="defaultPort">Default port to listen on, if this is source discovery</param>
        /// <param name="allowDynamicPortDetermination">Indicates whether to allow the port to be switched if the default is in use, if this is source discovery</param>
        /// <returns></returns>
        public static IBroadcastReceiver GetListener(IPAddress address, int defaultPort, bool allowDynamicPortDetermination)
        {
            if (mMockListener == null)
                return new UdpClientReceiver(address, defaultPort, allowDynamicPortDetermination);

            return mMockListener;
        }

        internal static IBroadcastSender MockSender
        {
            set { mMockSender = value; }
        }

        public static IBroadcastSender GetSender()
        {
            if (mMockSender == null)
                return new UdpClientSender();

            return mMockSender;
        }

        /// <summary>
        /// Turns the assembly and type names written by ToByteArray back into an empty instance,
        /// which Deserialize then fills in.
        /// </summary>
        internal static BroadcastMessage GetMessage(string typeName, string assemblyName)
        {
            // Handle all the messages within this assembly
            switch (typeName)
            {
                // Compared as exact full type-name strings. Any other name falls through to the
                // reflection lookup below.
                case "Intuit.Spc.Esd.Client.BusinessLogic.Specific.SharedDownloads.DiscoverSharedDownloadsServerRequest":
                    return new DiscoverSharedDownloadsServerRequest();
                case "Intuit.Spc.Esd.Client.BusinessLogic.Specific.SharedDownloads.DiscoverSharedDownloadsServerResponse":
                    return new DiscoverSharedDownloadsServerResponse();
                case "Intuit.Spc.Esd.Client.BusinessLogic.Specific.SharedDownloads.DiscoverSharedFileRequest":
                    return new DiscoverSharedFileRequest();
                case "Intuit.Spc.Esd.Client.BusinessLogic.Specific.SharedDownloads.DiscoverSharedFileResponse":
                    return new DiscoverSharedFileResponse();
                case "Intuit.Spc.Esd.Client.BusinessLogic.Specific.SharedDownloads.DiscoverSharedMessagesRequest":
                    return new DiscoverSharedMessagesRequest();
                case "Intuit.Spc.Esd.Client.BusinessLogic.Specific.SharedDownloads.DiscoverSharedMessagesResponse":
                    return new DiscoverSharedMessagesResponse();
            }

            // If it wasn't one of those, maybe one of the other implementations are being used (for testing).
            // Only assemblies already loaded into this process are considered.
            AssemblyName requested = new AssemblyName(assemblyName);
            // Matches on the simple assembly name only, so version, culture and key token in the
            // serialized name are ignored. Only assemblies already loaded are searched.
            Assembly assembly = Array.Find(AppDomain.CurrentDomain.GetAssemblies(), a => a.GetName().Name == requested.Name);
            if (assembly == null)
                throw new InvalidCastException(typeName + " is not a broadcast message");
            Type type = assembly.GetType(typeName);
            // The check keeps types that do not derive from BroadcastMessage from being
            // instantiated.
            if (type != null && !typeof(BroadcastMessage).IsAssignableFrom(type))
                throw new InvalidCastException(typeName + " is not a broadcast message");
            // Needs a public parameterless constructor. The TransactionId and MessageId it
            // generates are overwritten by Deserialize.
            return (BroadcastMessage)Activator.CreateInstance(type);
        }
    }
}
