using System.Xml.Serialization;
using System;
using System.Xml.Schema;
using System.Text;
using System.Xml;
using System.IO;
using System.Diagnostics;
using System.ComponentModel;
using Intuit.Jalrato.Map.WindowsFirewallUtilities.Utility;
using System.Collections.Generic;
using Logger = Intuit.Jalrato.Map.WindowsFirewallUtilities.Logger;
using System.Reflection;
using Intuit.Jalrato.Map.WindowsFirewallUtilities.NetFw;

namespace Intuit.Jalrato.Map.WindowsFirewallUtilities.Configuration
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DebuggerStepThrough]
    public class WindowsFirewall
    {
        private static readonly Logger.WfwLogger logger = Logger.WfwLogger.GetWfwLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private WindowsFirewallV1Rule[] windowsFirewallV1RulesField;

        private WindowsFirewallV2Rule[] windowsFirewallV2RulesField;

        private WindowsFirewallAdvancedRule[] windowsFirewallAdvancedRulesField;

        [System.Xml.Serialization.XmlArrayAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [System.Xml.Serialization.XmlArrayItemAttribute("WindowsFirewallV1Rule", IsNullable = false)]
        public WindowsFirewallV1Rule[] WindowsFirewallV1Rules
        {
            get
            {
                return this.windowsFirewallV1RulesField;
            }
            set
            {
                this.windowsFirewallV1RulesField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [System.Xml.Serialization.XmlArrayItemAttribute("WindowsFirewallV2Rule", IsNullable = false)]
        public WindowsFirewallV2Rule[] WindowsFirewallV2Rules
        {
            get
            {
                return this.windowsFirewallV2RulesField;
            }
            set
            {
                this.windowsFirewallV2RulesField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [System.Xml.Serialization.XmlArrayItemAttribute("WindowsFirewallAdvancedRule", IsNullable = false)]
        public WindowsFirewallAdvancedRule[] WindowsFirewallAdvancedRules
        {
            get
            {
                return this.windowsFirewallAdvancedRulesField;
            }
            set
            {
                this.windowsFirewallAdvancedRulesField = value;
            }
        }

        public static WindowsFirewall CreateInstanceFromFile(string filePath)
        {
            WindowsFirewall firewall = null;

            try
            {
                logger.Method(MethodInfo.GetCurrentMethod(), filePath);

                string xml = null;

                using (StreamReader reader = File.OpenText(filePath))
                {
                    //Read in the entire file
                    xml = reader.ReadToEnd();
                }

                WindowsFirewall.FirewallXmlValidation(xml);

                firewall = WindowsFirewall.CreateInstance(xml);

                logger.Info("Returning from: " + MethodInfo.GetCurrentMethod() + ", return value: " + firewall);
            }
            catch (Exception ex)
            {
                WindowsFirewallUtilitiesException.WrapNonMapException(null,
                    "Failed to create instance from the given file.",
                    ex);
                throw;
            }

            return firewall;
        }

        public static WindowsFirewall CreateInstance(string xmlConfig)
        {
            try
            {
                logger.Method(MethodInfo.GetCurrentMethod(), xmlConfig);

                WindowsFirewall.FirewallXmlValidation(xmlConfig);

                WindowsFirewall firewall = (WindowsFirewall)WindowsFirewallUtilities.Utility.XmlSerializerHelper.FromXml(xmlConfig, typeof(WindowsFirewall));

                logger.Info("Returning from: " + MethodInfo.GetCurrentMethod());

                return firewall;
            }
            catch (Exception ex)
            {
                WindowsFirewallUtilitiesException.WrapNonMapException(null,
                    "Failed to create instance from the given XML string.",
                    ex);
                throw;
            }
        }

        private static void FirewallXmlValidation(string xmlConfig)
        {
            using (MemoryStream memoryStream = new MemoryStream(new UTF8Encoding().GetBytes(xmlConfig)))
            {
                XmlReader docReader = XmlReader.Create(memoryStream);

                // setup the schema set
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.ValidationType = ValidationType.Schema;
                settings.Schemas.Add(null, XmlReader.Create(new StringReader(Resource1.FirewallXconfig)));

                // setup the reader
                XmlReader reader = XmlReader.Create(docReader, settings);

                // iterate through and validate the document
                while (reader.Read())
                {

                }
            }
        }

        internal static NET_FW_IP_PROTOCOL_ ToNetFwProtocolType(Protocol protocol)
        {
            switch (protocol)
            {
                case Protocol.Tcp:
                    return NET_FW_IP_PROTOCOL_.NET_FW_IP_PROTOCOL_TCP;
                case Protocol.Udp:
                    return NET_FW_IP_PROTOCOL_.NET_FW_IP_PROTOCOL_UDP;
                case Protocol.Any:
                    return NET_FW_IP_PROTOCOL_.NET_FW_IP_PROTOCOL_ANY;
                default:
                    throw new ArgumentOutOfRangeException("Unexpected Protocol: " + protocol.ToString());
            }
        }

        internal static Protocol FromNetFwProtocolType(NET_FW_IP_PROTOCOL_ protocol)
        {
            switch (protocol)
            {
                case NET_FW_IP_PROTOCOL_.NET_FW_IP_PROTOCOL_TCP:
                    return Protocol.Tcp;
                case NET_FW_IP_PROTOCOL_.NET_FW_IP_PROTOCOL_UDP:
                    return Protocol.Udp;
                case NET_FW_IP_PROTOCOL_.NET_FW_IP_PROTOCOL_ANY:
                    return Protocol.Any;
                default:
                    throw new ArgumentOutOfRangeException("Unexpected Protocol: " + protocol.ToString());
            }
        }

        internal static NET_FW_SCOPE_ ToNetFwScopeType(NetworkScope scope)
        {
            switch (scope)
            {
                case NetworkScope.All:
                    return NET_FW_SCOPE_.NET_FW_SCOPE_ALL;
                case NetworkScope.LocalSubnet:
                    return NET_FW_SCOPE_.NET_FW_SCOPE_LOCAL_SUBNET;
                default:
                    throw new ArgumentOutOfRangeException("Unexpected scope: " + scope.ToString());
            }
        }

        internal static NetworkScope FromNetFwScopeType(NET_FW_SCOPE_ scope)
        {
            switch (scope)
            {
                case NET_FW_SCOPE_.NET_FW_SCOPE_ALL:
                    return NetworkScope.All;
                case NET_FW_SCOPE_.NET_FW_SCOPE_LOCAL_SUBNET:
                    return NetworkScope.LocalSubnet;
                default:
                    throw new ArgumentOutOfRangeException("Unexpected scope: " + scope.ToString());
            }
        }

        internal static NET_FW_RULE_DIRECTION_ ToNetFwDirectionType(Direction direction)
        {
            switch (direction)
            {
                case Direction.In:
                    return NET_FW_RULE_DIRECTION_.NET_FW_RULE_DIR_IN;
                case Direction.Out:
                    return NET_FW_RULE_DIRECTION_.NET_FW_RULE_DIR_OUT;
                default:
                    throw new ArgumentOutOfRangeException("Unexpected direction: " + direction.ToString());
            }
        }

        internal static Direction FromNetFwDirectionType(NET_FW_RULE_DIRECTION_ direction)
        {
            switch (direction)
            {
                case NET_FW_RULE_DIRECTION_.NET_FW_RULE_DIR_IN:
                    return Direction.In;
                case NET_FW_RULE_DIRECTION_.NET_FW_RULE_DIR_OUT:
                    return Direction.Out;
                default:
                    throw new ArgumentOutOfRangeException("Unexpected direction: " + direction.ToString());
            }
        }

        internal static NET_FW_PROFILE_TYPE2_ ToNetFwProfileType(WindowsFirewallAdvancedRuleProfile profile)
        {
            switch (profile)
            {
                case WindowsFirewallAdvancedRuleProfile.Domain:
                    return NET_FW_PROFILE_TYPE2_.NET_FW_PROFILE2_DOMAIN;
                case WindowsFirewallAdvancedRuleProfile.Private:
                    return NET_FW_PROFILE_TYPE2_.NET_FW_PROFILE2_PRIVATE;
                case WindowsFirewallAdvancedRuleProfile.Public:
                    return NET_FW_PROFILE_TYPE2_.NET_FW_PROFILE2_PUBLIC;
                case WindowsFirewallAdvancedRuleProfile.All:
                    return NET_FW_PROFILE_TYPE2_.NET_FW_PROFILE2_ALL;
                default:
                    throw new ArgumentOutOfRangeException("Unexpected profile: " + profile.ToString());
            }
        }

        internal static WindowsFirewallAdvancedRuleProfile ToNetFwProfileType(NET_FW_PROFILE_TYPE2_ profile)
        {
            switch (profile)
            {
                case NET_FW_PROFILE_TYPE2_.NET_FW_PROFILE2_DOMAIN:
                    return WindowsFirewallAdvancedRuleProfile.Domain;
                case NET_FW_PROFILE_TYPE2_.NET_FW_PROFILE2_PRIVATE:
                    return WindowsFirewallAdvancedRuleProfile.Private;
                case NET_FW_PROFILE_TYPE2_.NET_FW_PROFILE2_PUBLIC:
                    return WindowsFirewallAdvancedRuleProfile.Public;
                case NET_FW_PROFILE_TYPE2_.NET_FW_PROFILE2_ALL:
                    return WindowsFirewallAdvancedRuleProfile.All;
                default:
                    throw new ArgumentOutOfRangeException("Unexpected profile: " + profile.ToString());
            }
        }

        internal static NET_FW_PROFILE_TYPE2_ ToNetFwProfilesType(WindowsFirewallAdvancedRuleProfile[] profiles)
        {
            NET_FW_PROFILE_TYPE2_ profileType = 0;

            foreach (WindowsFirewallAdvancedRuleProfile profile in profiles)
            {
                profileType |= ToNetFwProfileType(profile);
            }

            return profileType;
        }

        internal static WindowsFirewallAdvancedRuleProfile[] FromNetFwProfilesType(NET_FW_PROFILE_TYPE2_ profiles)
        {
            List<WindowsFirewallAdvancedRuleProfile> profileList = new List<WindowsFirewallAdvancedRuleProfile>();

            if ((profiles & NET_FW_PROFILE_TYPE2_.NET_FW_PROFILE2_ALL) == NET_FW_PROFILE_TYPE2_.NET_FW_PROFILE2_ALL)
            {
                profileList.Add(WindowsFirewallAdvancedRuleProfile.All);
                return profileList.ToArray();
            }

            if ((profiles & NET_FW_PROFILE_TYPE2_.NET_FW_PROFILE2_DOMAIN) > 0)
            {
                profileList.Add(WindowsFirewallAdvancedRuleProfile.Domain);
            }
            if ((profiles & NET_FW_PROFILE_TYPE2_.NET_FW_PROFILE2_PRIVATE) > 0)
            {
                profileList.Add(WindowsFirewallAdvancedRuleProfile.Private);
            }
            if ((profiles & NET_FW_PROFILE_TYPE2_.NET_FW_PROFILE2_PUBLIC) > 0)
            {
                profileList.Add(WindowsFirewallAdvancedRuleProfile.Public);
            }

            return profileList.ToArray();
        }

        internal static NET_FW_ACTION_ ToNetFwActionType(WindowsFirewallAdvancedRuleAction action)
        {
            switch (action)
            {
                case WindowsFirewallAdvancedRuleAction.Block:
                    return NET_FW_ACTION_.NET_FW_ACTION_BLOCK;
                case WindowsFirewallAdvancedRuleAction.Allow:
                    return NET_FW_ACTION_.NET_FW_ACTION_ALLOW;
                default:
                    throw new ArgumentOutOfRangeException("Unexpected action: " + action.ToString());
            }
        }

        internal static WindowsFirewallAdvancedRuleAction FromNetFwActionType(NET_FW_ACTION_ action)
        {
            switch (action)
            {
                case NET_FW_ACTION_.NET_FW_ACTION_BLOCK:
                    return WindowsFirewallAdvancedRuleAction.Block;
                case NET_FW_ACTION_.NET_FW_ACTION_ALLOW:
                    return WindowsFirewallAdvancedRuleAction.Allow;
                default:
                    throw new ArgumentOutOfRangeException("Unexpected action: " + action.ToString());
            }
        }
    }
}
