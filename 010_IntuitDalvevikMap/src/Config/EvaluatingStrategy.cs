using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.XPath;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using Intuit.Dalvevik.Map.Base.Config;

namespace Intuit.Dalvevik.Map.Config
{
    /// <summary>
    /// This IConfigurationProcessorStrategy implementation evaluates XML nodes with a prefix that maps to
    /// "urn:EvaluatingStrategy" (recommended prefix 'e:'), and returns only the content of the nodes that evaluate to TRUE.
    /// 
    /// ELEMENTS |  OPTIONAL ATTRIBUTES | NOTES
    /// <e:if>    || @is | Evaluates to TRUE if value of the expression is equal to the value of the attribute (case-insensitive)
    /// <e:elif>  || @not | Evaluates to TRUE if value of the expression is NOT equal to the value of the attribute
    ///           || @in | Evaluates to TRUE if value of the attribute contains the value of the expression
    ///           || @contains | Evaluates to TRUE if value of the expression contains the value of the attribute
    /// <e:else>  || NONE | This element will be TRUE if no preceding <e:if> or <e:elif> sibling evaluates to TRUE.
    /// 
    /// The value of the expression is taken from @config/@entry, @env or @reg/@key/@entry.
    /// Without any rule attribute, the value itself is interpreted as a boolean or a positive number.
    /// </summary>
    [Localizable(false)]
    public class EvaluatingStrategy : IConfigurationProcessorStrategy
    {
        /// <summary>
        /// Conditional elements are matched by this namespace URI, not by their prefix, so any
        /// prefix bound to it works.
        /// </summary>
        public const string VariantNamespace = "urn:EvaluatingStrategy";

        // environment variables
        static Dictionary<string, string> myEnvVariables = null;

        /// <summary>
        /// First resolves e:if/e:elif/e:else blocks, then expands macros in the result. Macro
        /// lookup order: registered env variables, then PathFinder folders, then "config:entry"
        /// references.
        /// </summary>
        public object LoadingEntry(string key, object input)
        {
            string evaluation = LoadingEntryImp(key, input) as string;
            // Null or empty evaluations fall back to the raw input, so macros in it are not
            // expanded.
            if (string.IsNullOrEmpty(evaluation))
            {
                return input;
            }
            else
            {
                foreach (Match match in System.Text.RegularExpressions.Regex.Matches(evaluation, MacroHelper.MacroPattern))
                {
                    string matchString = match.ToString();

                    // Strip off $, {, }, and ()
                    string varString = MacroHelper.StripMacroSign(matchString);
                    string replaceString = string.Empty;

                    // Environmental variables
                    if (myEnvVariables != null && myEnvVariables.ContainsKey(varString.ToLower()))
                    {
                        // Keys are stored lowercased, so macro names match case-insensitively.
                        replaceString = myEnvVariables[varString.ToLower()];
                        evaluation = evaluation.Replace(matchString, replaceString);
                    }
                    // $(VisualStudioDir): C:\program files\....
                    else
                    {
                        if (PathFinder.TryGetAbsolutePath(varString, out replaceString))
                        {
                            evaluation = evaluation.Replace(matchString, replaceString);
                        }
                        // this is the Configuration Name
                        else
                        {
                            // A macro of the form config:entry reads an entry from another
                            // configuration. Text after a second ':' is ignored.
                            if (varString.Contains(":"))
                            {
                                string[] strs = varString.Split(':');
                                string variantSource = strs[0];
                                string variantKey = strs[1];

                                IBaseImmutableConfiguration dynamicConfig = ConfigManager.GetConfiguration(variantSource);
                                // A missing entry expands to an empty string rather than leaving
                                // the macro text in place.
                                string dynamicReplacement = dynamicConfig.GetString(variantKey, string.Empty);
                                evaluation = evaluation.Replace(matchString, dynamicReplacement);
                            }
                        }
                    }
                }
                return evaluation;
            }
        }

        /// <summary>
        /// Returns the evaluated XML string, or the input unchanged when it is empty, has no
        /// conditional element, or fails to parse.
        /// </summary>
        public object LoadingEntryImp(string key, object input)
        {
            string entry = input as string;
            if (string.IsNullOrEmpty(entry))
            {
                return input;
            }

            // Only entries that contain an "if" node are evaluated.
            if (!Regex.Match(entry, @"<*:if ").Success)
            {
                return input;
            }

            try
            {
                XmlDocument node = new XmlDocument();
                node.LoadXml(entry);

                // Only the first node's namespace declarations are consulted. A prefix declared
                // deeper in the entry returns the input unchanged.
                string vPrefix = node.FirstChild.GetPrefixOfNamespace(EvaluatingStrategy.VariantNamespace);
                if (string.IsNullOrEmpty(vPrefix))
                {
                    return input;
                }

                // Expects Root node: 
                // <root xmlns:e="urn:EvaluatingStrategy">
                // <e:if env="OSType" is="WINDOWS"> HELLO WINDOWS! - Duplicate</e:if>
                // </root>
                return EvaluateNestedNode(vPrefix, entry);
            }
            catch (XmlException excp)
            {
                // Malformed XML is logged and the raw entry is returned instead of throwing to the
                // caller.
                Logger.Instance().Error(excp);
            }

            return input;
        }

        /// <summary>
        /// Evaluation is one-way. Stored values are written back untouched.
        /// </summary>
        public object StoringEntry(string key, object input)
        {
            return input;
        }

        public static bool IsEnvVariable(string key)
        {
            return myEnvVariables != null && myEnvVariables.ContainsKey(key.ToLower());
        }

        #region Private members

        private static string EvaluateForConfigRefernece(XPathNavigator childNode)
        {
            XPathNavigator configNavigator = childNode.SelectSingleNode("@config");
            XPathNavigator entryNavigator = childNode.SelectSingleNode("@entry");
            if (configNavigator != null && entryNavigator != null)
            {
                string configName = configNavigator.Value;
                string strEntry = entryNavigator.Value;

                IBaseImmutableConfiguration config = ConfigManager.GetConfiguration(configName);
                return config.GetString(strEntry, "");
            }
            return string.Empty;
        }

        private string EvaluateForRegReference(XPathNavigator childNode)
        {
            XPathNavigator regNavigator = childNode.SelectSingleNode("@reg");
            XPathNavigator keyNavigator = childNode.SelectSingleNode("@key");
            XPathNavigator entryNavigator = childNode.SelectSingleNode("@entry");
            if (regNavigator != null && keyNavigator != null && entryNavigator != null)
            {
                string strRegName = regNavigator.Value;
                string strKey = keyNavigator.Value;
                string strEntry = entryNavigator.Value;

                RegistryKey regKey = null;
                switch (strRegName)
                {
                    case "HKEY_CLASSES_ROOT":
                        regKey = Registry.ClassesRoot.OpenSubKey(strKey);
                        break;

                    case "HKEY_CURRENT_USER":
                        regKey = Registry.CurrentUser.OpenSubKey(strKey);
                        break;

                    case "HKEY_LOCAL_MACHINE":
                        regKey = Registry.LocalMachine.OpenSubKey(strKey);
                        break;

                    case "HKEY_USERS":
                        regKey = Registry.Users.OpenSubKey(strKey);
                        break;

                    case "HKEY_CURRENT_CONFIG":
                        regKey = Registry.CurrentConfig.OpenSubKey(strKey);
                        break;
                }

                // An unknown hive name also lands here, because regKey stays null.
                if (regKey == null) // invalid key string, return empty.
                {
                    return string.Empty;
                }

                // Non-string registry values (such as DWORD) fail the 'as string' cast and
                // evaluate to empty.
                string strRegValue = regKey.GetValue(strEntry, "") as string;
                if (strRegValue != null)
                {
                    return strRegValue;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Stores under the lowercased key and also registers the macro with PathFinder. A null
        /// value is stored as an empty string, and a null key is ignored.
        /// </summary>
        public static string SetEnvVariable(string key, string value)
        {
            if (key == null)
            {
                return string.Empty;
            }

            if (value == null)
            {
                value = string.Empty;
            }

            if (myEnvVariables == null)
            {
                myEnvVariables = new Dictionary<string, string>();
            }
            myEnvVariables[key.ToLower()] = value;
            // Associate with PathFinder explicitly
            PathFinder.AddMacroDefinition(key, value);

            return value;
        }

        private static string EvaluateForEnvReference(XPathNavigator childNode)
        {
            XPathNavigator envNavigator = childNode.SelectSingleNode("@env");
            if (envNavigator != null)
            {
                // The built-in names dotnetver, wpf and debug take precedence over a variable
                // registered with the same name.
                string strEnv = envNavigator.Value.ToLower();
                switch (strEnv)
                {
                    case "dotnetver":
                        return RuntimeInformation.HighestInstalledVersion.ToString();

                    case "wpf":
                        return RuntimeInformation.WpfSupported.ToString();

                    case "debug":
                        if (!RuntimeMode.IsDebugAssembly())
                        {
                            // bool.ToString yields "True" or "False". These are compared
                            // case-insensitively by @is, or parsed by the implicit boolean test.
                            return (false.ToString());
                        }
                        else
                        {
                            return (true.ToString());
                        }
                    default:
                        if (myEnvVariables != null && myEnvVariables.ContainsKey(envNavigator.Value.ToLower()))
                        {
                            return myEnvVariables[envNavigator.Value.ToLower()];
                        }
                        else
                        {
                            Logger.Instance().Debug("Variant configuration has invalid value for env attribute");
                        }
                        break;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Selects the first child node who evaluates to true based on the rules below:
        /// 
        ///     - @config and @entry retreive the value from the configuration named by @config;
        ///     - @env retreives the value from the environment variable;
        ///     - @reg, @key and @entry retreive the value from the registry;
        /// 
        ///     - @is matches when the value equals the string.
        ///     - @not matches when the value does not equal the string.
        ///     - @in matches when the string contains the value.
        ///     - @contains matches when the value contains the string.
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private string EvaluateNode(string vPrefix, IXPathNavigable iNode)
        {
            // Evaluates the conditional children of one node. The first child that evaluates to
            // true supplies the result.
            XPathNavigator node = iNode.CreateNavigator();

            // Returned as is when no child evaluates to TRUE
            string name = node.InnerXml;

            // From the list of children, use the FIRST child that evaluates TRUE
            foreach (XPathNavigator childNode in node.SelectChildren("", EvaluatingStrategy.VariantNamespace))
            {
                XPathNavigator navigator = childNode.CreateNavigator();

                // Default condition
                bool isMatch = false;
                bool hasRule = false;

                // Set a blank target test result; later code will check to see if this is blank
                string strTest = string.Empty;

                string strMatch = navigator.LocalName.ToLower();

                switch (strMatch)
                {
                    case "if":
                    case "elif":
                        {
                            //Check for config
                            strTest = EvaluateForConfigRefernece(navigator);

                            //check for env
                            if (string.IsNullOrEmpty(strTest))
                            {
                                strTest = EvaluateForEnvReference(navigator);
                            }

                            //check for reg
                            if (string.IsNullOrEmpty(strTest))
                            {
                                strTest = EvaluateForRegReference(navigator);
                            }

                            // An empty test value leaves isMatch false, so the element is skipped
                            // without checking any rule.
                            if (string.IsNullOrEmpty(strTest)) // invalid key string, return empty.
                            {
                                Logger.Instance().Debug("Variant configuration or env evaluated to emtpy string:" + navigator.OuterXml);
                                break;
                            }

                            // Rules are tried in the order is, not, in, contains. The first rule
                            // that matches ends the checks. If none match, the last rule tried
                            // decides isMatch.
                            XPathNavigator matcherNavigator = navigator.SelectSingleNode("@is");
                            if (matcherNavigator != null)
                            {
                                hasRule = true;
                                // Case-insensitive equality. For example, "windows" matches
                                // is="WINDOWS".
                                isMatch = 0 == string.Compare(strTest, matcherNavigator.Value, true);

                                if (isMatch)
                                {
                                    break;
                                }
                            }

                            matcherNavigator = navigator.SelectSingleNode("@not");
                            if (matcherNavigator != null)
                            {
                                hasRule = true;
                                isMatch = !(0 == string.Compare(strTest, matcherNavigator.Value, true));

                                if (isMatch)
                                {
                                    break;
                                }
                            }

                            matcherNavigator = navigator.SelectSingleNode("@in");
                            if (matcherNavigator != null)
                            {
                                hasRule = true;
                                // @in tests substring containment, not list membership. For
                                // example, in="WINDOWS,LINUX" also matches the value "LIN".
                                isMatch = matcherNavigator.Value.ToLower().Contains(strTest.ToLower());

                                if (isMatch)
                                {
                                    break;
                                }
                            }

                            matcherNavigator = navigator.SelectSingleNode("@contains");
                            if (matcherNavigator != null)
                            {
                                hasRule = true;
                                isMatch = strTest.ToLower().Contains(matcherNavigator.Value.ToLower());

                                if (isMatch)
                                {
                                    break;
                                }
                            }
                            break;
                        }

                    case "else":
                        {
                            // An else always matches. It only acts as a fallback because earlier
                            // siblings that match stop the loop first.
                            hasRule = true;
                            isMatch = true;
                            break;
                        }

                    default:
                        {
                            break;
                        }
                }

                // If the element does not have any rule, but the test value is not null,
                // perform an implicit TRUE/FALSE interpretation of the value.
                // e.g.: <e:if env="debug"> returned only in a debug build</e:if>
                if (!string.IsNullOrEmpty(strTest) && !hasRule)
                {
                    bool boolVariantResult;

                    if (!bool.TryParse(strTest, out boolVariantResult))
                    {
                        // Try evaluating the result as an integer,
                        // only positive numbers are set to TRUE
                        int intVariantResult;
                        if (int.TryParse(strTest, out intVariantResult))
                        {
                            isMatch = intVariantResult > 0;
                        }
                    }
                    else
                    {
                        isMatch = boolVariantResult;
                    }
                }

                if (isMatch)
                {
                    // The chosen child's contents replace the whole conditional group.
                    string innerNode = childNode.InnerXml;

                    // recursive opration to interpret those nested ifs!
                    if (innerNode.Contains(string.Format("<{0}:if ", vPrefix)))
                    {
                        // need add another wrapping root node to the outerXML before passing down since
                        // innerXml for above does not have a wrapping node.
                        name = EvaluateNestedNode(vPrefix, string.Format("<root xmlns:{0}='{1}'>{2}</root>", vPrefix, EvaluatingStrategy.VariantNamespace, innerNode));
                    }
                    else
                    {
                        // Without nested ifs, this returns the child's inner XML, since it has no
                        // conditional children of its own.
                        name = EvaluateNode(vPrefix, childNode);
                    }
                    // Only the first match is used. Later siblings, including else, are ignored.
                    break;
                }
            }

            return name;
        }

        /// <summary>
        /// Performs an XML pre-processing, this step allows for having <e:if>,<e:else> with the requirement that 
        /// these do not have child nodes. This process assumes nested structures where the innermost <e:if> are 
        /// evaluated first.
        /// For example: 
        /// 
        /// <imedia serverName="mydefaultdomain">
        ///   <e:if env="OSType" is="WINDOWS">
        ///     <e:if env="debug">
        ///       <idomain-server>debug server</idomain-server>
        ///     </e:if>
        ///     <e:else>
        ///       <idomain-server>windows servers</idomain-server>
        ///     </e:else>
        ///   </e:if>
        ///   <e:else>
        ///     <idomain-server>default servers</idomain-server>
        ///   </e:else>
        /// </imedia>
        /// 
        /// </summary>
        /// <param name="vPrefix"></param>
        /// <param name="xmlBlob"></param>
        /// <returns></returns>
        private string EvaluateNestedNode(string vPrefix, string xmlBlob)
        {
            // Expects a wrapping xml tag, for example: 
            // <root xmlns:e="urn:EvaluatingStrategy">
            // <e:if env="OSType" is="WINDOWS"> HELLO WINDOWS! - Duplicate</e:if>
            // <e:if env="OSType" is="LINUX"> HELLO LINUX!</e:if>
            // </root>
            XmlDocument document = new XmlDocument();
            // Throws XmlException on malformed input. LoadingEntryImp catches this for the
            // top-level call.
            document.LoadXml(xmlBlob);
            XmlNode variantNode = document.FirstChild;

            // Leaf content is returned as-is, without evaluation.
            if (variantNode.SelectSingleNode("*") == null)
            {
                return variantNode.InnerXml;
            }

            StringBuilder builder = new StringBuilder();

            // Concatenated conditional fragments
            StringBuilder conditionalFrags = new StringBuilder();

            // Walks the children in order. Consecutive conditional elements form one group, and
            // any ordinary element closes the group.
            foreach (XmlNode node in variantNode.ChildNodes)
            {
                // Text, comment and whitespace nodes directly under the root are dropped from the
                // output.
                if (node.NodeType != XmlNodeType.Element)
                {
                    continue;
                }

                // The node is not a child, it is from the same namespace.
                if (node.NamespaceURI == EvaluatingStrategy.VariantNamespace)
                {
                    // This builds a string with all the conditional fragments, such as:
                    // '<e:if env="OSTYpe" is="WINDOWS">....</e:if>'
                    // '<e:if env="OSTYpe" is="LINUX">....</e:if>'
                    // '<e:else>....</e:else>'
                    conditionalFrags.Append(node.OuterXml);
                }
                else
                {
                    // This is no longer a conditional evaluation, AND there is a string with conditional fragments that needs evaluation.
                    if (conditionalFrags.Length > 0)
                    {
                        // The group is evaluated before the ordinary element is written, so
                        // document order is kept.
                        string evaluation = EvaluateNestedConditions(vPrefix, conditionalFrags.ToString());
                        builder.Append(evaluation);

                        // Reset the buffer in case of possible subsequent evaluations
                        conditionalFrags = new System.Text.StringBuilder();
                    }

                    //Evaluation of a child tag e.g. <server>
                    builder.AppendFormat("<{0}", node.Name);

                    // There are normally NO attributes in the nodes we are evaluating, such as e:if(without any attribute)
                    // But soeetime nested node such as 'server', will have attributes.
                    if (node.Attributes != null)
                    {
                        foreach (XmlAttribute attribute in node.Attributes)
                        {
                            // Attribute values are escaped inside single quotes, so a value
                            // containing ' or & still produces XML that parses again.
                            builder.AppendFormat(" {0}='{1}'", attribute.Name, System.Security.SecurityElement.Escape(attribute.Value));
                        }
                    }

                    builder.Append(">");

                    // Empty elements come out as an explicit open/close pair, never self-closing.
                    if (!string.IsNullOrEmpty(node.InnerXml))
                    {
                        string evaluation = EvaluateNestedNode(vPrefix, string.Format("<root xmlns:{0}='{1}'>{2}</root>", vPrefix, EvaluatingStrategy.VariantNamespace, node.InnerXml));
                        builder.Append(evaluation);
                    }

                    builder.AppendFormat("</{0}>", node.Name);
                }
            }

            // This is the last element of the nodeList, RETURN the evaluation of the children
            // nodes with a possible <e:else>, if the previous <e:if> nodes evaluate to false.
            if (conditionalFrags.Length > 0)
            {
                string evaluation = EvaluateNestedConditions(vPrefix, conditionalFrags.ToString());
                builder.Append(evaluation);
            }

            return builder.ToString();
        }


        // ***********************************************************
        //
        // Helper methods
        //
        // ***********************************************************

        /// <summary>
        /// This method will generate a root node so that the input XML string can be valid.
        /// This method is used to evaluate a fragment of content 
        /// that may contain:
        ///  * more than one "e:if" clause
        ///  * one or more "e:else" clause with an element "e:if" clause
        /// </summary>
        /// <param name="vPrefix"></param>
        /// <param name="conditions"></param>
        /// <returns></returns>
        private string EvaluateNestedConditions(string vPrefix, string conditions)
        {
            // Wraps a sibling group under one root so that EvaluateNode sees them as alternatives
            // of a single node.
            XmlDocument document = new XmlDocument();
            // e.g.,:
            // <root xmlns:e="urn:EvaluatingStrategy"> 
            // <e:if> ... </e:if> 
            // <e:else> </e:else> 
            // </root>
            document.LoadXml(string.Format("<root xmlns:{0}='{1}'>{2}</root>", vPrefix, EvaluatingStrategy.VariantNamespace, conditions));

            return EvaluateNode(vPrefix, document.FirstChild);
        }

        #endregion Private members
    }
}
