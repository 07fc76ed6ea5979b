using System;
using System.Collections.Generic;
using Intuit.Dalvevik.Map.Base.Config;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;

namespace Intuit.Dalvevik.Map.Config
{
    /// <summary>
    /// Defines a way to load and store autimented collections derived from a Xml file backing store.
    /// </summary>
    /// <remarks>
    /// This provider works in conjunction with the XmlConfiguration.
    /// It delegates all operations of that configuration, and does no work of its own.
    /// </remarks>
    public class XmlConfigurationProvider : BaseXmlConfigurationProvider
    {
        /// <summary>
        /// Created once in Init. Store and the Load result both refer to this same instance.
        /// </summary>
        private XmlConfiguration myConfiguration;

        public override void Init(Dictionary<string, object> properties)
        {
            this.myConfiguration = new XmlConfiguration(properties);
        }

        /// <summary>
        /// Returns the shared instance, not a copy, so edits through the result are seen by the
        /// next Store.
        /// </summary>
        public override IBaseConfiguration Load(IBaseImmutableConfiguration configConstants)
        {
            return myConfiguration;
        }

        /// <summary>
        /// Stores only XmlConfiguration instances. Any other type is ignored silently.
        /// </summary>
        public override void Store(IBaseConfiguration config)
        {
            // only store information that is supposed to be stored in the XMLConfiguration
            // otherwise skip
            XmlConfiguration configuration = config as XmlConfiguration;
            if (configuration != null)
            {
                try
                {
                    configuration.Store();
                }
                catch (System.IO.IOException e)
                {
                    // If the module is declared as optional option, we simply log a non-fatal warning and do nothing
                    if (myConfiguration.IsOptional == true)
                    {
                        //issue a warning, but don't exit
                        Logger.Instance().Warn("Non-fatal: cannot save information to module = " + this.myConfiguration.ModuleID);
                        Logger.Instance().Warn(e);
                    }
                    else
                    {
                        // If the module is not declared as optional, we have a fatal situation and abort installation
                        Logger.Instance().Fatal("Fatal: cannot save information to module = " + this.myConfiguration.ModuleID);
                        Logger.Instance().Fatal(e);
                        // Logs the programs holding the file before rethrowing, so the log names
                        // them.
                        findLockingProcess(e);
                        //Needed for lock exception.
                        if (!string.IsNullOrEmpty(e.Message) && e.Message.Contains(@"used by another process"))
                        {
                            throw new ProviderUpdateException(@"TurboTaxFileLocked -- " + this.myConfiguration.ModuleID);
                        }
                        else
                        {
                            // 'throw e' restarts the stack trace at this line.
                            throw e;
                        }
                    }
                }
                catch (System.UnauthorizedAccessException ue)
                {
                    // If the module is declared as optional option, we simply log a non-fatal warning and do nothing
                    if (myConfiguration.IsOptional == true)
                    {
                        //issue a warning, but don't exit
                        Logger.Instance().Warn("Non-fatal: cannot save information to module = " + this.myConfiguration.ModuleID);
                        Logger.Instance().Warn(ue);
                    }
                    else
                    {
                        // If the module is not declared as optional, we have a fatal situation and abort installation
                        Logger.Instance().Fatal("Fatal: cannot save information to module = " + this.myConfiguration.ModuleID);
                        Logger.Instance().Fatal(ue);
                        throw ue;
                    }
                }
            }
        }

        /// <summary>
        /// Only logs. It does not close or otherwise act on the locking processes.
        /// </summary>
        private void findLockingProcess(System.IO.IOException e)
        {
            if (!string.IsNullOrEmpty(e.Message) && e.Message.Contains(@"used by another process"))
            {
                List<System.Diagnostics.Process> lockingProcesses = null;
                LockProcessFinder finder = new LockProcessFinder();
                lockingProcesses = finder.GetProcessesLockingFile(this.myConfiguration.XmlFilePathProperty);
                if (lockingProcesses != null && lockingProcesses.Count >= 1)
                {
                    foreach (System.Diagnostics.Process proc in lockingProcesses)
                    {
                        // MainModule can throw for processes owned by another user or with a
                        // different bitness; the file name is then left out so the loop continues.
                        string moduleFileName;
                        try
                        {
                            moduleFileName = proc.MainModule.FileName;
                        }
                        catch (Exception)
                        {
                            moduleFileName = @"unavailable";
                        }
                        string strLockMsg = @"Please shut down program --> " + proc.MainWindowTitle + @" run as " + moduleFileName + ".";
                        Logger.Instance().Error(strLockMsg);
                    }
                }
            }
        }
    }
}
