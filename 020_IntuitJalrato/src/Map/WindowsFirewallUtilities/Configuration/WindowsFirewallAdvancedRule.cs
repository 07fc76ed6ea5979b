using System;
using System.Xml.Serialization;
using System.ComponentModel;
using System.ServiceProcess;
using Intuit.Jalrato.Map.WindowsFirewallUtilities.NetFw;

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
    public class WindowsFirewallAdvancedRule : WindowsFirewallType, IWindowsFirewall
    {
        /// <remarks/>
        public Direction Direction { get; set; }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Description { get; set; }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [System.ComponentModel.DefaultValueAttribute("*")]
        public string LocalAddresses { get; set; }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [System.ComponentModel.DefaultValueAttribute("*")]
        public string RemoteAddresses { get; set; }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Grouping { get; set; }

        /// <remarks/>
        public string ProgramPath { get; set; }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [System.ComponentModel.DefaultValueAttribute(Protocol.Any)]
        public Protocol Protocol { get; set; }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string LocalPorts { get; set; }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string RemotePorts { get; set; }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ServiceName { get; set; }

        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Profile", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public WindowsFirewallAdvancedRuleProfile[] Profiles { get; set; }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public WindowsFirewallAdvancedRuleAction Action { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="WindowsFirewallAdvancedRule"/> class.
        /// </summary>
        public WindowsFirewallAdvancedRule() : base()
        {
            LocalAddresses = "*";
            RemoteAddresses = "*";
            Protocol = Protocol.Any;
        }


        //===================================================================
        //===================================================================

        /// <summary>
        /// Initializes a new instance of the <see cref="WindowsFirewallAdvancedRule"/> class.
        /// </summary>
        /// <param name="netFwRule">The net fw rule.</param>
        private WindowsFirewallAdvancedRule(INetFwRule netFwRule)
            : this()
        {
            Action = WindowsFirewall.FromNetFwActionType(netFwRule.Action);
            Direction = WindowsFirewall.FromNetFwDirectionType(netFwRule.Direction);
            Enabled = new Enabled { Value = netFwRule.Enabled };
            Grouping = netFwRule.Grouping;
            Name = netFwRule.Name;
            LocalPorts = netFwRule.LocalPorts;
            RemotePorts = netFwRule.RemotePorts;
            Description = netFwRule.Description;
            Profiles = WindowsFirewall.FromNetFwProfilesType((NetFw.NET_FW_PROFILE_TYPE2_) netFwRule.Profiles);
            ProgramPath = netFwRule.ApplicationName;
            Protocol = WindowsFirewall.FromNetFwProtocolType((NetFw.NET_FW_IP_PROTOCOL_)netFwRule.Protocol);
            if (netFwRule.RemoteAddresses != null)
                RemoteAddresses = netFwRule.RemoteAddresses;
            if (netFwRule.LocalAddresses != null)
                LocalAddresses = (netFwRule.LocalAddresses);                    
            ServiceName = netFwRule.serviceName;
        }

        /// <summary>
        /// Determines whether [is windows firewall advanced functional].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [is windows firewall advanced functional]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsWindowsFirewallAdvancedFunctional()
        {
            try
            {
                if (!IsWindowsFirewallAdvancedAvailable())
                    return false;
                using (ServiceController sc = new ServiceController("MpsSvc"))
                {
                    if (sc.Status == ServiceControllerStatus.Running)
                        return true;
                    return false;
                }
            }
            catch (Exception ex)
            {
                WindowsFirewallUtilitiesException.WrapNonMapException(null, "Failed to get Windows Firewall Advanced status", ex);
                throw;
            }
        }

        /// <summary>
        /// Determines whether [is windows firewall advanced available].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [is windows firewall advanced available]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsWindowsFirewallAdvancedAvailable()
        {
            try
            {
                try
                {
                    var netFwPolicy2 = new NetFwPolicy2Class();
                }
                catch (Exception)
                {
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                WindowsFirewallUtilitiesException.WrapNonMapException(null, "Failed to get Windows Firewall Advanced status", ex);
                throw;
            }
        }
        //===================================================================
        //===================================================================

        /// <summary>
        /// Creates the firewall rule (replaces if the firewall rule of that name already exists).
        /// </summary>
        public void Add()
        {
            NetFwPolicy2Class fwPolicy2 = new NetFwPolicy2Class();
            INetFwRules netFWRules = ((INetFwPolicy2)fwPolicy2).Rules;
            WindowsFirewallAdvancedRule existingRuleOfSameName = WindowsFirewallAdvancedRule.FindByName(Name);
            var currentProfiles = ((INetFwPolicy2)fwPolicy2).CurrentProfileTypes;
            INetFwRule firewallRule = new NetFwRuleClass();
            firewallRule.Description = Description;
            if(!string.IsNullOrWhiteSpace(Grouping))
                firewallRule.Grouping = Grouping;
            firewallRule.Name = Name;
            if (!string.IsNullOrWhiteSpace(ProgramPath))
                firewallRule.ApplicationName = System.IO.Path.GetFullPath(ProgramPath);
            if(!string.IsNullOrWhiteSpace(ServiceName))
                firewallRule.serviceName = ServiceName;
            firewallRule.Protocol = (int)WindowsFirewall.ToNetFwProtocolType(Protocol);
            if (!string.IsNullOrWhiteSpace(LocalPorts))
                firewallRule.LocalPorts = LocalPorts;
            if (!string.IsNullOrWhiteSpace(RemotePorts))
                firewallRule.RemotePorts = RemotePorts;

            firewallRule.Direction = WindowsFirewall.ToNetFwDirectionType(Direction);
            if(Profiles != null)
                firewallRule.Profiles = (int)WindowsFirewall.ToNetFwProfilesType(Profiles);                    
            
            firewallRule.LocalAddresses = LocalAddresses;
            firewallRule.RemoteAddresses = RemoteAddresses;
            var shouldBeEnabled = Enabled.Value;
            if (!(Enabled.OverrideUserSetting) && existingRuleOfSameName != null)
                shouldBeEnabled = existingRuleOfSameName.Enabled.Value;
            firewallRule.Enabled = shouldBeEnabled;
            firewallRule.Action = WindowsFirewall.ToNetFwActionType(Action);
            if (existingRuleOfSameName != null)
                existingRuleOfSameName.Remove();
            netFWRules.Add((NetFwRule)firewallRule);          
        }

        /// <summary>
        /// Removes the firewall rule.
        /// </summary>
        public void Remove()
        {
            NetFwPolicy2Class fwPolicy = new NetFwPolicy2Class();
            INetFwRules netFWRules = ((INetFwPolicy2)fwPolicy).Rules;
            netFWRules.Remove(Name);
        }

        /// <summary>
        /// Modifies this instance.
        /// </summary>
        public void Modify()
        {
            try
            {
                Add();
            }
            catch (System.Exception ex)
            {
                WindowsFirewallUtilitiesException.WrapNonMapException(this, "Failed to modify firewall rule", ex);
                throw;
            }
        } // Modify

        /// <summary>
        /// Finds the firewalls rule by name.
        /// </summary>
        /// <param name="name">Name of the firewall.</param>
        /// <returns>
        /// the rule or null if not found
        /// </returns>
        public static WindowsFirewallAdvancedRule FindByName(string name)
        {
            try
            {
                NetFwPolicy2Class fwPolicy = new NetFwPolicy2Class();
                INetFwRules fRules = ((INetFwPolicy2)fwPolicy).Rules;
                try
                {
                    return new WindowsFirewallAdvancedRule((INetFwRule)fRules.Item(name));
                }
                catch (System.IO.FileNotFoundException)
                {
                }
                return null;
            }
            catch (Exception ex)
            {
                WindowsFirewallUtilitiesException.WrapNonMapException(null, "Error finding firewall rule", ex);
                throw;
            }
        } // FindByName
    } // class
} // namespace
