using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;

using Intuit.Jalrato.Map.WindowsFirewallUtilities.NetFw;

namespace Intuit.Jalrato.Map.WindowsFirewallUtilities.Configuration
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class WindowsFirewallV2Rule : WindowsFirewallType, IWindowsFirewall
    {

        private object itemField;

        private Scope scopeField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("AuthorizedApplication", typeof(WindowsFirewallV2RuleAuthorizedApplication), Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [System.Xml.Serialization.XmlElementAttribute("OpenPort", typeof(WindowsFirewallV2RuleOpenPort), Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public object Item
        {
            get
            {
                return this.itemField;
            }
            set
            {
                this.itemField = value;
            }
        }

        /// <remarks/>
        public Scope Scope
        {
            get
            {
                return this.scopeField;
            }
            set
            {
                this.scopeField = value;
            }
        }

        private WindowsFirewallV2Rule()
        {
            Condition = true;
        }

        private WindowsFirewallV2Rule(INetFwAuthorizedApplication authorizedApplication)
            : this()
        {
            Name = authorizedApplication.Name;

            Enabled = new Enabled();
            Enabled.Value = authorizedApplication.Enabled;

            Scope = new Scope();
            switch (authorizedApplication.Scope)
            {
                case NET_FW_SCOPE_.NET_FW_SCOPE_ALL:
                    Scope.Item = NetworkScope.All;
                    break;
                case NET_FW_SCOPE_.NET_FW_SCOPE_LOCAL_SUBNET:
                    Scope.Item = NetworkScope.LocalSubnet;
                    break;
                case NET_FW_SCOPE_.NET_FW_SCOPE_CUSTOM:
                    Scope.Item = authorizedApplication.RemoteAddresses;
                    break;
                default:
                    throw new ApplicationException("Invalid scope type: " + authorizedApplication.Scope);
            }

            WindowsFirewallV2RuleAuthorizedApplication waa = new WindowsFirewallV2RuleAuthorizedApplication();
            waa.ProgramPath = authorizedApplication.ProcessImageFileName;
            Item = waa;
        }

        private WindowsFirewallV2Rule(INetFwOpenPort openPort)
        {
            Name = openPort.Name;

            Enabled = new Enabled();
            Enabled.Value = openPort.Enabled;

            Scope = new Scope();
            switch (openPort.Scope)
            {
                case NET_FW_SCOPE_.NET_FW_SCOPE_ALL:
                    Scope.Item = NetworkScope.All;
                    break;
                case NET_FW_SCOPE_.NET_FW_SCOPE_LOCAL_SUBNET:
                    Scope.Item = NetworkScope.LocalSubnet;
                    break;
                case NET_FW_SCOPE_.NET_FW_SCOPE_CUSTOM:
                    Scope.Item = openPort.RemoteAddresses;
                    break;
                default:
                    throw new ApplicationException("Invalid scope type: " + openPort.Scope);
            }

            WindowsFirewallV2RuleOpenPort wop = new WindowsFirewallV2RuleOpenPort();
            wop.Port = openPort.Port;
            wop.Protocol = WindowsFirewall.FromNetFwProtocolType(openPort.Protocol);
            Item = wop;
        }

        public static bool IsWindowsFirewallV2Functional()
        {
            if (IsWindowsFirewallV2Available() == false)
                return false;

            try
            {
                INetFwMgr netFwMgr = new NetFwMgrClass();
                INetFwProfile currentPolicy = netFwMgr.LocalPolicy.CurrentProfile;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool IsWindowsFirewallV2Available()
        {
            try
            {
                new NetFwMgrClass();
                return true;
            }
            catch (System.Runtime.InteropServices.COMException e)
            {
                if (e.ErrorCode == -2147221164)
                    return false;
                else
                    return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void Add()
        {
            INetFwMgr netFwMgr = new NetFwMgrClass();
            INetFwProfile currentPolicy = netFwMgr.LocalPolicy.CurrentProfile;
            WindowsFirewallV2Rule orgRule = FindByName(Name);
            if (Item.GetType() == typeof(WindowsFirewallV2RuleAuthorizedApplication))
            {
                INetFwAuthorizedApplications authorizedApplications = currentPolicy.AuthorizedApplications;

                INetFwAuthorizedApplication authorizedApplication = new NetFwAuthorizedApplicationClass();
                authorizedApplication.Name = Name;
                authorizedApplication.ProcessImageFileName = Path.GetFullPath(((WindowsFirewallV2RuleAuthorizedApplication)Item).ProgramPath);

                if (Scope != null && Scope.Item != null)
                {
                    if (Scope.Item is string)
                    {
                        authorizedApplication.RemoteAddresses = (string)Scope.Item;
                    }
                    else if (Scope.Item is NetworkScope)
                    {
                        authorizedApplication.Scope = WindowsFirewall.ToNetFwScopeType((NetworkScope)Scope.Item);
                    }
                }

                if (orgRule != null)
                    orgRule.Remove();

                bool useNewEnabled = Enabled.Value;
                if (Enabled.OverrideUserSetting == false)
                {
                    if (orgRule != null)
                        useNewEnabled = orgRule.Enabled.Value;
                }
                authorizedApplication.Enabled = useNewEnabled;

                authorizedApplications.Add((NetFwAuthorizedApplication)authorizedApplication);
            }
            else
            {
                if (Item.GetType() == typeof(WindowsFirewallV2RuleOpenPort))
                {
                    INetFwOpenPorts globallyOpenPorts = currentPolicy.GloballyOpenPorts;

                    WindowsFirewallV2RuleOpenPort wfrop = (WindowsFirewallV2RuleOpenPort)Item;

                    INetFwOpenPort openPort = new NetFwOpenPortClass();
                    openPort.Name = Name;
                    openPort.Protocol = WindowsFirewall.ToNetFwProtocolType(wfrop.Protocol);
                    openPort.Port = wfrop.Port;
                    openPort.Enabled = Enabled.Value;

                    if (Scope != null && Scope.Item != null)
                    {
                        if (Scope.Item is string)
                        {
                            openPort.RemoteAddresses = (string)Scope.Item;
                        }
                        else if (Scope.Item is NetworkScope)
                        {
                            openPort.Scope = WindowsFirewall.ToNetFwScopeType((NetworkScope)Scope.Item);
                        }
                    }

                    bool useNewEnabled = Enabled.Value;
                    if (Enabled.OverrideUserSetting == false)
                    {
                        if (orgRule != null)
                            useNewEnabled = orgRule.Enabled.Value;
                    }
                    openPort.Enabled = useNewEnabled;

                    if (orgRule != null)
                        orgRule.Remove();

                    globallyOpenPorts.Add((NetFwOpenPort)openPort);
                }
                else
                {
                    throw new ArgumentOutOfRangeException("Unexpected type: " + Item.GetType());
                }
            }
        }

        public void Remove()
        {
            INetFwMgr netFwMgr = new NetFwMgrClass();
            INetFwProfile currentPolicy = netFwMgr.LocalPolicy.CurrentProfile;
            if (Item.GetType() == typeof(WindowsFirewallV2RuleAuthorizedApplication))
            {
                INetFwAuthorizedApplications authorizedApplications = currentPolicy.AuthorizedApplications;

                WindowsFirewallV2RuleAuthorizedApplication wfrro = (WindowsFirewallV2RuleAuthorizedApplication)Item;
                authorizedApplications.Remove(Path.GetFullPath((wfrro).ProgramPath));
            }
            else
            {
                if (Item.GetType() == typeof(WindowsFirewallV2RuleOpenPort))
                {
                    INetFwOpenPorts globallyOpenPorts = currentPolicy.GloballyOpenPorts;

                    WindowsFirewallV2RuleOpenPort wfrop = (WindowsFirewallV2RuleOpenPort)Item;
                    foreach (INetFwOpenPort openPort in globallyOpenPorts)
                    {
                        if (openPort.Name == Name)
                        {
                            globallyOpenPorts.Remove(openPort.Port, openPort.Protocol);
                            break;
                        }
                    }
                }
                else
                {
                    throw new ArgumentOutOfRangeException("Unexpected type: " + Item.GetType());
                }
            }
        }

        public void Modify()
        {
            try
            {
                Add();
            }
            catch (Exception ex)
            {
                WindowsFirewallUtilitiesException.WrapNonMapException(this, "Failed to modify firewall rule", ex);
                throw;
            }
        }

        public static WindowsFirewallV2Rule FindByName(string firewallName)
        {
            string tempFirewallName = string.Empty;
            try
            {
                INetFwMgr netFwMgr = new NetFwMgrClass();
                INetFwProfile currentPolicy = netFwMgr.LocalPolicy.CurrentProfile;

                foreach (INetFwAuthorizedApplication appFirewall in currentPolicy.AuthorizedApplications)
                {
                    try
                    {
                        tempFirewallName = appFirewall.Name;
                    }
                    catch
                    {
                        // ignore
                    }
                    if (tempFirewallName == firewallName)
                        return new WindowsFirewallV2Rule(appFirewall);
                }

                foreach (INetFwOpenPort openPort in currentPolicy.GloballyOpenPorts)
                {
                    if (openPort.Name == firewallName)
                        return new WindowsFirewallV2Rule(openPort);
                }

                return null;
            }
            catch (Exception e)
            {
                WindowsFirewallUtilitiesException.WrapNonMapException(null, "Error finding firewall rule", e);
                throw;
            }
        }

    }
}
