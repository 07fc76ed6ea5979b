/*
 * Windows Installer custom actions that manage firewall rules in two stages. The preprocessing
 * entry point reads every winfirewallrules* file in the folder named by the
 * WINDOWS_FIREWALL_CONFIG_PATH property. In each file it turns bracketed conditions into true or
 * false, replaces bracketed property names with their values, and saves the result as a .fwml file
 * beside the source. The rule and rollback entry points then read CustomActionData, load each
 * .fwml file through WindowsFirewall.CreateInstanceFromFile, and add or remove rules. A registry
 * reference count per rule name means a rule shared by several products is removed only when the
 * last one lets go of it. Preprocessing has to run first, because the install stage reads only
 * .fwml files.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;

using Intuit.Jalrato.Map.WindowsFirewallUtilities.Configuration;
using Intuit.Jalrato.Map.WindowsFirewallUtilities.Logger;
using Intuit.Jalrato.Map.WindowsFirewallUtilities.MsiWrapper;
using Intuit.Jalrato.Map.WindowsFirewallUtilities.RefCount;

namespace Intuit.Jalrato.Map.WindowsFirewallUtilities.Installer
{
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class WindowsFirewallException
    {
        /// <summary>
        /// Cast to MessageBoxOptions when showing error dialogs, so this Win32 flag value reaches
        /// the message box even though the enum defines no member for it.
        /// </summary>
        private const uint MB_SYSTEMMODAL = 4096u;

        /// <summary>
        /// Entry point that takes the raw installer handle. It wraps the handle in MsiUtilities,
        /// then hands over to the overload that works on that wrapper.
        /// </summary>
        public void PreProcessFWConfig(uint installerContext)
        {
            MsiUtilities msiUtil = MsiUtilities.Create(installerContext);
            try
            {
                logger.Method(msiUtil, MethodBase.GetCurrentMethod(), installerContext);

                PreProcessFWConfig2(msiUtil);

                logger.Info(msiUtil, "Returning from: " + MethodBase.GetCurrentMethod());
            }
            catch (Exception e)
            {
                logger.Error(msiUtil, e);
                // Shows the message and stack trace in a blocking dialog, then rethrows so the
                // installer still sees the failure.
                MessageBox.Show(e.Message + ": " + e.StackTrace, "Error processing firewall configuration", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, (MessageBoxOptions)MB_SYSTEMMODAL);
                throw;		// it has already written to log
            }
        }

        public void PreProcessFWConfig2(MsiUtilities msiUtil)
        {
            try
            {
                logger.Method(msiUtil, MethodBase.GetCurrentMethod(), msiUtil);

                // The files matched here are the raw rule files. Each one is turned into its own
                // .fwml output by the per-file overload.
                DirectoryInfo di = new DirectoryInfo(msiUtil.MsiGetProperty("WINDOWS_FIREWALL_CONFIG_PATH"));
                FileInfo[] rgFiles = di.GetFiles("winfirewallrules*");
                foreach (FileInfo fi in rgFiles)
                {
                    PreProcessFWConfig2(msiUtil, fi);
                }

                logger.Info(msiUtil, "Returning from: " + MethodBase.GetCurrentMethod());
            }
            catch (Exception e)
            {
                logger.Error(msiUtil, e);
                throw;
            }
        }

        /// <summary>
        /// After a major upgrade, the config files for the latest MSI are in the SUPPORTDIR.  We need to copy the
        /// config files to the WINDOWS_FIREWALL_CONFIG_PATH before the PreProcessFwConfig runs.
        /// </summary>
        private void CopyFWConfigFilesFromSupportDir(MsiUtilities msiUtil, string windowsFirewallConfigPath)
        {
            string path = msiUtil.MsiGetProperty("SUPPORTDIR");
            if (path != null && path.Length > 0)
            {
                CopyFiles(msiUtil, windowsFirewallConfigPath, path);
            }
        }

        /// <summary>
        /// Copies every winfirewallrules* file from the given folder into the config folder,
        /// overwriting any file there with the same name.
        /// </summary>
        private void CopyFiles(MsiUtilities msiUtil, string windowsFirewallConfigPath, string path)
        {
            DirectoryInfo supportDirectory = new DirectoryInfo(path);
            foreach (FileInfo file in supportDirectory.GetFiles("winfirewallrules*"))
            {
                FileInfo nufi = file.CopyTo(System.IO.Path.Combine(windowsFirewallConfigPath, file.Name), true);
                logger.Info(msiUtil, "Copy file " + file.FullName + " to " + nufi.FullName);
            }
        }

        /// <summary>
        /// This property is passed in from the client, during timebomb scenario, when rollback is not available.
        /// This is different from copy from support dir because we do not have rollback file.
        /// </summary>
        private void CopyFWConfigFiesFromCustomPropertyPath(MsiUtilities msiUtil, string windowsFirewallConfigPath)
        {
            string path = msiUtil.MsiGetProperty("WINDOWS_FIREWALL_CUSTOM_PROPERTY_PATH");
            if (path != null && path.Length > 0)
            {
                CopyFiles(msiUtil, windowsFirewallConfigPath, path);
            }
        }

        public void PreProcessFWConfig2(MsiUtilities msiUtil, FileInfo fi)
        {
            try
            {
                logger.Method(msiUtil, MethodBase.GetCurrentMethod(), new object[] { msiUtil, fi });

                XmlDocument xmlConfigDoc = new XmlDocument();
                xmlConfigDoc.Load(fi.FullName);

                // Rewrites bracketed text in every Enabled and Condition element anywhere in the
                // document, whatever its depth.
                EvaluateCondition(msiUtil, xmlConfigDoc, "Enabled");
                EvaluateCondition(msiUtil, xmlConfigDoc, "Condition");

                // Substitute property
                Hashtable properties = new Hashtable();
                // A single cache is shared by both tags, so a property used in ProgramPath and in
                // Grouping is read from the installer only once per file. A new cache is created
                // for each file.
                SubstituteProperty(msiUtil, xmlConfigDoc, "ProgramPath", properties);
                SubstituteProperty(msiUtil, xmlConfigDoc, "Grouping", properties);

                // The output keeps the full source name and adds an extension, so
                // winfirewallrules.xml becomes winfirewallrules.xml.fwml in the same folder.
                FileInfo fiPreproc = new FileInfo(Path.Combine(fi.DirectoryName, fi.Name + ".fwml"));
                xmlConfigDoc.Save(fiPreproc.FullName);

                logger.Info(msiUtil, "Returning from: " + MethodBase.GetCurrentMethod());
            }
            catch (Exception e)
            {
                logger.Error(msiUtil, e);
                throw;
            }
        }

        /// <summary>
        /// Entry point for the rollback action. Unlike CreateFirewallRules, it also shows an error
        /// dialog before rethrowing.
        /// </summary>
        public void CreateFirewallRollback(uint installerContext)
        {
            MsiUtilities msiUtil = MsiUtilities.Create(installerContext);
            try
            {
                logger.Method(msiUtil, MethodBase.GetCurrentMethod(), installerContext);
                CreateFirewallRollback2(msiUtil);
                logger.Info(msiUtil, "Returning from: " + MethodBase.GetCurrentMethod());
            }
            catch (Exception e)
            {
                logger.Error(msiUtil, e);
                MessageBox.Show(e.Message + ": " + e.StackTrace, "Error rolling back firewall rules", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, (MessageBoxOptions)MB_SYSTEMMODAL);
                throw;		// it has already written to log
            }
        }

        public void CreateFirewallRollback2(MsiUtilities msiUtil)
        {
            try
            {
                logger.Method(msiUtil, MethodBase.GetCurrentMethod(), msiUtil);

                // Passing false means rules are removed, unless the fourth CustomActionData field
                // is ALL, which flips the direction inside InstallFirewall.
                InstallFirewall(msiUtil, false);
                logger.Info(msiUtil, "Returning from: " + MethodBase.GetCurrentMethod());
            }
            catch (Exception e)
            {
                logger.Error(msiUtil, e);
                throw;		// it has already written to log
            }
        }

        /// <summary>
        /// Entry point for applying rules. A failure here is only logged and rethrown, with no
        /// dialog.
        /// </summary>
        public void CreateFirewallRules(uint installerContext)
        {
            MsiUtilities msiUtil = MsiUtilities.Create(installerContext);
            try
            {
                logger.Method(msiUtil, MethodBase.GetCurrentMethod(), installerContext);
                CreateFirewallRules2(msiUtil);
                logger.Info(msiUtil, "Returning from: " + MethodBase.GetCurrentMethod());
            }
            catch (Exception e)
            {
                logger.Error(msiUtil, e);
                throw;		// it has already written to log
            }
        }

        /// <summary>
        /// Calls InstallFirewall with isInstalling set to true, so rules are added unless the ALL
        /// flag in CustomActionData reverses the direction.
        /// </summary>
        public void CreateFirewallRules2(MsiUtilities msiUtil)
        {
            try
            {
                logger.Method(msiUtil, MethodBase.GetCurrentMethod(), msiUtil);

                InstallFirewall(msiUtil, true);
                logger.Info(msiUtil, "Returning from: " + MethodBase.GetCurrentMethod());
            }
            catch (Exception e)
            {
                logger.Error(msiUtil, e);
                throw;		// it has already written to log
            }
        }

        /// <summary>
        /// Only text wrapped in one pair of outer brackets is touched. For example, [A AND B] is
        /// evaluated as A AND B and replaced by the lower-cased string form of the result. Plain
        /// text such as true is left alone.
        /// </summary>
        private void EvaluateCondition(MsiUtilities msiUtil, XmlDocument xmlConfigDoc, string tagName)
        {
            XmlNodeList nodeList = xmlConfigDoc.SelectNodes("//" + tagName);
            foreach (XmlNode node in nodeList)
            {
                string text = node.InnerText;
                if (text.StartsWith("[") && text.EndsWith("]"))
                {
                    string cond = text.Substring(1, text.Length - 2);
                    node.InnerText = Convert.ToString(msiUtil.MsiEvaluateCondition(cond)).ToLower();
                }
            }
        }

        /// <summary>
        /// Each matching element's text is replaced in place. The original text is passed twice so
        /// that error messages can quote the whole value while the recursion works on shrinking
        /// tails.
        /// </summary>
        private void SubstituteProperty(MsiUtilities msiUtil, XmlDocument xmlConfigDoc, string tagName, Hashtable properties)
        {
            XmlNodeList nodeList = xmlConfigDoc.SelectNodes("//" + tagName);
            foreach (XmlNode node in nodeList)
            {
                node.InnerText = RecurseSubstituteProperty(msiUtil, node.InnerText, node.InnerText, properties);
            }
        }

        /// <summary>
        /// Replaces each [Name] with its property value, one left-to-right pair per call. Trace for
        /// [A]x[B]: start=0, end=2, start2=3, so A is replaced and the call recurses on x[B]. There
        /// start=1, end=3, so B is replaced and the call recurses on an empty string, which returns
        /// as is. The result is valueA + x + valueB.
        /// </summary>
        private string RecurseSubstituteProperty(MsiUtilities msiUtil, string constantString, string sz, Hashtable properties)
        {
            if (sz == null || sz.Length == 0)
            {
                return sz;
            }
            // Text with no brackets at all ends the recursion unchanged.
            if (sz.IndexOf('[') == -1 && sz.IndexOf(']') == -1)
            {
                return sz;
            }

            int start = sz.IndexOf('[');
            int start2 = sz.IndexOf('[', start + 1);
            int end = sz.IndexOf(']');

            // Rejects unbalanced or nested brackets. A lone ] with no [ fails here, as does ]a[
            // (start 2 is after end 0) and [A[B]] (a second [ at 2 comes before end 4).
            if (sz.IndexOf('[') == -1 || sz.IndexOf(']') == -1 || start > end || (start2 > -1 && start2 < end))
            {
                throw new ArgumentException("String is not in correct format: " + constantString + ", start at: " + sz);
            }

            string prop = sz.Substring(start + 1, end - start - 1);
            string val = null;
            if (properties.ContainsKey(prop) == true)
            {
                val = (string)properties[prop];
            }
            else
            {
                // A property that comes back empty is treated the same as an undefined one and
                // stops the whole file. Only values that are found are cached.
                val = msiUtil.MsiGetProperty(prop);
                if (val == null || val.Length == 0)
                {
                    throw new ArgumentOutOfRangeException("Undefined property: " + prop);
                }
                properties[prop] = val;
            }

            // The text before the bracket is kept literally, and only the tail after the closing
            // bracket is searched again.
            return sz.Substring(0, start) + val + RecurseSubstituteProperty(msiUtil, constantString, sz.Substring(end + 1), properties);
        }

        /// <summary>
        /// Shared by every instance and static method. It is created once for this type when the
        /// class is first used.
        /// </summary>
        static private WfwLogger logger = WfwLogger.GetWfwLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #region Actual firewall operations
        /// <summary>
        /// Handles each .fwml file on its own. Within one file, only the first firewall family that
        /// is present on the machine and has rules in the file is used, checked in the order
        /// advanced, V2, then V1.
        /// </summary>
        private static void InstallFirewall(string configPath, string productName, string productCode, bool isInstalling)
        {
            // find all the fwml files
            DirectoryInfo di = new DirectoryInfo(configPath);
            foreach (FileInfo fi in di.GetFiles("*.fwml"))
            {
                WindowsFirewall wf = WindowsFirewall.CreateInstanceFromFile(fi.FullName);

                if (WindowsFirewallAdvancedRule.IsWindowsFirewallAdvancedAvailable() && wf.WindowsFirewallAdvancedRules != null && wf.WindowsFirewallAdvancedRules.Length > 0)
                {
                    // If the advanced API is present but not working, this file's rules are
                    // skipped entirely. The else-if chain means there is no fallback to the V2 or
                    // V1 rules in that case.
                    if (WindowsFirewallAdvancedRule.IsWindowsFirewallAdvancedFunctional())
                    {
                        foreach (WindowsFirewallAdvancedRule wfr in wf.WindowsFirewallAdvancedRules)
                        {
                            // Rules whose Condition preprocessed to false are neither added nor
                            // removed, and their references stay untouched.
                            if (wfr.Condition)
                            {
                                // create and add reference
                                RegistryReference regReference = new RegistryReference(wfr.Name, productName, productCode);
                                InstallFirewall(isInstalling, wfr, regReference);
                            }
                        }
                    }
                }
                else if (WindowsFirewallV2Rule.IsWindowsFirewallV2Available() && wf.WindowsFirewallV2Rules != null && wf.WindowsFirewallV2Rules.Length > 0)
                {
                    if (WindowsFirewallV2Rule.IsWindowsFirewallV2Functional())
                    {
                        foreach (WindowsFirewallV2Rule wfr in wf.WindowsFirewallV2Rules)
                        {
                            if (wfr.Condition)
                            {
                                // create and add reference
                                RegistryReference regReference = new RegistryReference(wfr.Name, productName, productCode);
                                InstallFirewall(isInstalling, wfr, regReference);
                            }
                        }
                    }
                }
                else if (WindowsFirewallV1Rule.IsWindowsFirewallV1Available() && wf.WindowsFirewallV1Rules != null && wf.WindowsFirewallV1Rules.Length > 0)
                {
                    if (WindowsFirewallV1Rule.IsWindowsFirewallV1Funtional())
                    {
                        foreach (WindowsFirewallV1Rule wfr in wf.WindowsFirewallV1Rules)
                        {
                            if (wfr.Condition)
                            {
                                // create and add reference
                                RegistryReference regReference = new RegistryReference(wfr.Name, productName, productCode);
                                InstallFirewall(isInstalling, wfr, regReference);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// On install, the rule is added and a reference is recorded. On removal, the rule itself
        /// is deleted only when this is the last reference; otherwise only the count is lowered.
        /// </summary>
        private static void InstallFirewall(bool isInstalling, IWindowsFirewall windowsFirewall, RegistryReference regReference)
        {
            if (isInstalling)
            {
                // Add comes before AddReference, so if Add throws, no reference is recorded for a
                // rule that was not applied.
                windowsFirewall.Add();

                regReference.AddReference();
            }
            else
            {
                // A rule this product never referenced is left alone, even if a rule with the same
                // name exists.
                if (regReference.IsReferenceAdded())
                {
                    // With a count of 1 this product is the only user, so the rule is removed
                    // along with its name key. The parent key is removed too once no children
                    // remain.
                    if (regReference.ReferenceCountForFirewallName() == 1)
                    {
                        windowsFirewall.Remove();

                        // remove the reference
                        regReference.RemoveFirewallNameKey();

                        // if there is no more children, remove the parent key
                        if (regReference.WindowsFirewallChildCount() == 0)
                            regReference.RemoveWindowsFirewallKey();
                    }
                    else
                    {
                        regReference.RemoveReference();
                    }
                }
            }
        }

        private static void InstallFirewall(MsiUtilities msiUtil, bool isInstalling)
        {
            // CustomActionData must hold at least four comma-separated fields: config folder,
            // product name, product code and a mode. Fewer fields cause an
            // IndexOutOfRangeException when the array is indexed.
            string customActionDataString = msiUtil.MsiGetProperty("CustomActionData");

            // configPath = data[0], productName = data[1], productCode = data[2]
            string[] rgszArgs = customActionDataString.Split(',');

            string configPath = rgszArgs[0];
            string productName = rgszArgs[1];
            string productCode = rgszArgs[2];

            // The mode check ignores case. For example, "all" turns CreateFirewallRules into a
            // removal and CreateFirewallRollback into an add.
            if (rgszArgs[3].ToUpper() == "ALL")
                isInstalling = !isInstalling;

            InstallFirewall(configPath, productName, productCode, isInstalling);
        }
        #endregion
    }
}
