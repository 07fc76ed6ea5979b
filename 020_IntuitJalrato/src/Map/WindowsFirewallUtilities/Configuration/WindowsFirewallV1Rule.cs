using System;
using System.Xml.Serialization;
using System.Diagnostics;
using NETCONLib;

// ReSharper disable CheckNamespace

namespace Intuit.Jalrato.Map.WindowsFirewallUtilities.Configuration // ReSharper restore CheckNamespace
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class WindowsFirewallV1Rule : WindowsFirewallType, IWindowsFirewall
    {
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Protocol Protocol { get; set; }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int InternalPort { get; set; }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int ExternalPort { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="WindowsFirewallV1Rule"/> class.
        /// </summary>
        public WindowsFirewallV1Rule()
        {
            Protocol = Protocol.Tcp;
        }
        //===================================================================
        //===================================================================

        /// <summary>
        /// Initializes a new instance of the <see cref="WindowsFirewallV1Rule"/> class.
        /// We force external code to use "WindowsFirewallType.ToXmlString" so the below constructor is left private
        /// </summary>
        /// <param name="netSharingPortMapping"></param>
        WindowsFirewallV1Rule(INetSharingPortMapping netSharingPortMapping)
            : this()
        {
            Name = netSharingPortMapping.Properties.Name;
            ExternalPort = netSharingPortMapping.Properties.ExternalPort;
            InternalPort = netSharingPortMapping.Properties.InternalPort;
            Protocol = WindowsFirewall.FromNetFwProtocolType((NetFw.NET_FW_IP_PROTOCOL_)netSharingPortMapping.Properties.IPProtocol);
            Enabled = new Enabled { Value = netSharingPortMapping.Properties.Enabled };
        } // ctor

        /// <summary>
        /// Determines whether [is windows firewall V1 available].
        /// Note this just checks the version of the Win-Firewall that is registered - it does not confirm if the firewall is active and working.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [is windows firewall V1 available]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsWindowsFirewallV1Available()
        {
            try
            {
                var netSharingManager = new NetSharingManagerClass();
                // This throws a COM exception if you are running XP SP2....
            }
            catch (System.Runtime.InteropServices.COMException comException)
            {
                if (comException.ErrorCode == -2147221164) // ClassNotReg
                { // Can happen with XP SP2, but should not happen Vista
                    return false; 
                }
                return true; // Other kinds of errors still mean the class is registered
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        } // IsWindowsFirewallV1Available

        /// <summary>
        /// Determines whether [is windows firewall V1 funtional] - i.e. is available and working
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [is windows firewall V1 funtional]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsWindowsFirewallV1Funtional()
        {
            if (!IsWindowsFirewallV1Available())
                return false;
            try
            {
                var sharingManager = new NetSharingManagerClass();
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        } // IsWindowsFirewallV1Funtional
        //===================================================================
        //===================================================================

        /// <summary>
        /// Creates the firewall rule (replaces if the firewall rule of that name already exists).
        /// </summary>
        public void Add()
        {
            INetSharingManager netSharingManager = new NetSharingManagerClass();
            INetSharingEveryConnectionCollection netSharingEveryConnectionCollection = netSharingManager.EnumEveryConnection;
            netSharingEveryConnectionCollection.GetEnumerator();

            WindowsFirewallV1Rule existingFirewallRuleOfSameName = WindowsFirewallV1Rule.FindByName(Name);

            if (existingFirewallRuleOfSameName != null)
            {
                existingFirewallRuleOfSameName.Remove();
            }

            //--> Iterate through all the connections
            foreach (INetConnection netConnection in netSharingEveryConnectionCollection)
            {
                INetConnectionProps netConnectionProperties = netSharingManager.get_NetConnectionProps(netConnection);
                NETCON_CHARACTERISTIC_FLAGS ncf = netConnectionProperties.Characteristics;
                tagNETCON_MEDIATYPE netConnectionMediaType = netConnectionProperties.MediaType;

                if (netConnectionMediaType == tagNETCON_MEDIATYPE.NCM_SHAREDACCESSHOST_LAN || netConnectionMediaType == tagNETCON_MEDIATYPE.NCM_SHAREDACCESSHOST_RAS)
                    continue; // skip connections shared over ethernet(LAN) or RAS
                INetSharingConfiguration netSharingConfiguration = netSharingManager.get_INetSharingConfigurationForINetConnection(netConnection);

                //--> Add a port mapping to connection...
                INetSharingPortMapping netSharingPortMapping = netSharingConfiguration.AddPortMapping(
                                            Name, // friendly user-defined name
                                            (byte)WindowsFirewall.ToNetFwProtocolType(Protocol), // IP protocol being used
                                            (ushort)ExternalPort,
                                            (ushort)InternalPort,
                                            0 /* options */, System.Net.Dns.GetHostName(), tagICS_TARGETTYPE.ICSTT_NAME);
                var shouldEnable = Enabled.Value;
                if(!Enabled.OverrideUserSetting && existingFirewallRuleOfSameName != null)
                {
                    // if user doesn't want use to override old value, and old value exists...
                    shouldEnable = existingFirewallRuleOfSameName.Enabled.Value;
                }
                if (shouldEnable)
                    netSharingPortMapping.Enable();
            } // foreach netConnection
        } // Add

        /// <summary>
        /// Removes the firewall rule.
        /// </summary>
        public void Remove()
        {
      
            INetSharingManager netSharingManager = new NetSharingManagerClass();
            INetSharingEveryConnectionCollection netSharingEveryConnectionCollection = netSharingManager.EnumEveryConnection;
            netSharingEveryConnectionCollection.GetEnumerator();

            //--> Iterate through all the connections
            foreach (INetConnection netConnection in netSharingEveryConnectionCollection)
            {
                var netConnectionProperties = netSharingManager.get_NetConnectionProps(netConnection);
                var characteristicFlags = netConnectionProperties.Characteristics;
                var netConnectionMediaType = netConnectionProperties.MediaType;

                if (netConnectionMediaType == tagNETCON_MEDIATYPE.NCM_SHAREDACCESSHOST_LAN || netConnectionMediaType == tagNETCON_MEDIATYPE.NCM_SHAREDACCESSHOST_RAS)
                    continue; // skip connections shared over ethernet(LAN) or RAS
                var netSharingConfiguration = netSharingManager.get_INetSharingConfigurationForINetConnection(netConnection);

                var netSharingPortMappingsForConnection = netSharingConfiguration[tagSHARINGCONNECTION_ENUM_FLAGS.ICSSC_DEFAULT];

                foreach (INetSharingPortMapping netSharingPortMapping in netSharingPortMappingsForConnection)
                {
                    string portName = netSharingPortMapping.Properties.Name;
                    if (Name == portName)
                    { 
                        netSharingPortMapping.Delete();
                        break; // there is only 1 ICS rule of specified name....
                    }
                }
            } // foreach netConnection
        } // Remove

        //===================================================================
        //===================================================================

        /// <summary>
        /// Modifies this instance.
        /// </summary>
        public void Modify()
        {
            try
            {
                if (Enabled.OverrideUserSetting)
                    Remove();
                Add();
            }
            catch (Exception ex)
            {
                WindowsFirewallUtilitiesException.WrapNonMapException(this, "Error modifying firewall rule", ex);
                throw;
            }
        } // Modify

        /// <summary>
        /// Finds the firewalls rule by name.
        /// </summary>
        /// <param name="firewallName">Name of the firewall.</param>
        /// <returns>
        /// the rule or null if not found
        /// </returns>
        public static WindowsFirewallV1Rule FindByName(string firewallName)
        {
            try
            {
                INetSharingManager netSharingManager = new NetSharingManagerClass();
                INetSharingEveryConnectionCollection netSharingEveryConnectionCollection = netSharingManager.EnumEveryConnection;
                netSharingEveryConnectionCollection.GetEnumerator();

                //--> Iterate through all the connections
                foreach (INetConnection netConnection in netSharingEveryConnectionCollection)
                {
                    INetConnectionProps netConnectionProperties = netSharingManager.get_NetConnectionProps(netConnection);
                    NETCON_CHARACTERISTIC_FLAGS ncf = netConnectionProperties.Characteristics;
                    tagNETCON_MEDIATYPE netConnectionMediaType = netConnectionProperties.MediaType;

                    if (netConnectionMediaType == tagNETCON_MEDIATYPE.NCM_SHAREDACCESSHOST_LAN || netConnectionMediaType == tagNETCON_MEDIATYPE.NCM_SHAREDACCESSHOST_RAS)
                        continue; // skip connections shared over ethernet(LAN) or RAS

                    INetSharingConfiguration netSharingConfiguration = netSharingManager.get_INetSharingConfigurationForINetConnection(netConnection);
                    var netSharingPortMappingsForConnection = netSharingConfiguration[tagSHARINGCONNECTION_ENUM_FLAGS.ICSSC_DEFAULT];

                    foreach (INetSharingPortMapping netSharingPortMapping in netSharingPortMappingsForConnection)
                    {
                        if (netSharingPortMapping.Properties.Name == firewallName)
                        {
                            return new WindowsFirewallV1Rule(netSharingPortMapping);
                        }
                    } // foreach netSharingPortMapping
                } // foreach netConnection
            } // try
            catch (Exception ex)
            {
                WindowsFirewallUtilitiesException.WrapNonMapException(null, "Error finding firewall rule", ex);
                throw;
            }
            return null;
        } // FindByName
    } // class WindowsFirewallV1Rule
} // namespace
