namespace Intuit.Dalvevik.Map.SystemFix
{
    using System;
    using System.IO;
    using System.Security.AccessControl;
    using System.Security.Principal;
    using System.Windows.Forms;
    using Intuit.Dalvevik.Common;
    using Intuit.Dalvevik.Map.Resources;
    using Intuit.Dalvevik.Wte.Service.ProcessStart;

    /// <summary>Working with directory/file permissions</summary>
    public static class FolderPermissions
    {
        #region interface
 
        //// Ensure permissions on the folder have user with full control
        //// returns string which equals permissions error message or empty string if no error
        /// <summary>Ensures folder permissions</summary>
        /// <param name="directory">Directory to ensure permissions on</param>
        /// <returns>String containing any error</returns>
        public static string EnsureFolderPermissions(string directory)
        {
            string retVal = string.Empty;

            // Make sure that the user has the necessary permissions to change the state of the file 
            if (AnyDirectoryDenial(directory))
            {
                retVal = MakeDirectoryAccessible(directory);
            } ////if (AnyDirectoryDenial(directory))

            return retVal;
        }

        /// <summary>Verifies that directory provided denies permissions of the folder to user</summary>
        /// <param name="directory">Directory to check for</param>
        /// <returns>True if directory is denied, false otherwise</returns>
        public static bool AnyDirectoryDenial(string directory)
        {
            bool retVal = false;
            // A missing or empty path counts as no denial.
            if (!string.IsNullOrEmpty(directory) && Directory.Exists(directory))
            {
                try
                {
                    string user = Environment.UserDomainName + PhiConstants.BackSlash + Environment.UserName;
                    DirectoryInfo dirInfo = new DirectoryInfo(directory);

                    // Value referes to value of identity reference (also known as username)
                    foreach (FileSystemAccessRule accessRule in dirInfo.GetAccessControl().GetAccessRules(true, true, typeof(NTAccount)))
                    {
                        if (accessRule.AccessControlType == AccessControlType.Deny && accessRule.IdentityReference.Value.Equals(user))
                        {
                            retVal = true;
                            break;
                        }
                    }
                }
                catch (UnauthorizedAccessException ex)
                {
                    Logger.Instance().Error(ex);
                }
                catch (InvalidOperationException ex)
                {
                    Logger.Instance().Error(ex);
                }
                catch (SystemException ex)
                {
                    Logger.Instance().Error(ex);
                }
            }
 
            return retVal;
        }

        /// <summary>Ensures the directory is accessible to user provided</summary>
        /// <param name="directory">Directory to ensure accessability on</param>
        /// <returns>String containing any error</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1303:DoNotPassLiteralsAsLocalizedParameters", MessageId = "Intuit.Dalvevik.Map.SystemFix.FolderPermissions.MakeDirectoryAccessible(System.String)", Justification = "RSDK00167841")]
        public static string MakeDirectoryAccessible(string directory)
        {
            string retVal = string.Empty;

            // Removing any deny fc to folder
            // Creation of if TTW.lock and TTW.log will succeed because of inheritance permissions from main directory someplace in the parent chain
            string user = Environment.UserDomainName + PhiConstants.BackSlash + Environment.UserName;
            try
            {
                // If user has enough privileges make sure the folder for local app data in TurboTax\Data folder has proper security applicatio issued error dialog
                if (!Permissions.IsRunningAsAdmin())
                {
                    // The executable is started again elevated, whether or not the user agrees,
                    // and the ACL change below is still tried in this process.
                    Permissions.RunElevated(Application.ExecutablePath);
                }

                DirectoryInfo dirInfo = new DirectoryInfo(directory);
                DirectorySecurity dirSecurity = dirInfo.GetAccessControl();
                // Every deny rule for this user is removed, whatever rights it covers.
                dirSecurity.RemoveAccessRuleAll(new FileSystemAccessRule(user, FileSystemRights.FullControl, AccessControlType.Deny));
                dirInfo.SetAccessControl(dirSecurity);
            }
            catch (UnauthorizedAccessException ex)
            {
                Logger.Instance().Error(ex);
            }
            catch (InvalidOperationException ex)
            {
                Logger.Instance().Error(ex);
            }
            catch (SystemException ex)
            {
                Logger.Instance().Error(ex);
            }

            // Post-condition: make sure security has been properly setup
            if (AnyDirectoryDenial(directory))
            {
                // The message gets the user name as argument 0 and the directory as argument 1.
                retVal = string.Format(CS_Resource.File_Save_Permission_Denied, user, directory);

                Logger.Instance().Info("SystemFix: Failure to add full control permissions to folder '" + directory + "' as " + user);
            }

            return retVal;
        }

        #endregion interface
    } ////public static class FolderPermissions
 
    /// <summary>Working with permissions</summary>
    public static class Permissions
    {
        #region interface

        /// <summary>Verifies whether running as administrator</summary>
        /// <returns>True if running as administrator, false otherwise</returns>
        public static bool IsRunningAsAdmin()
        {
            // See if the user has admin privilegs
            bool retVal = false;
            try
            {
                // This is true only when the process token holds the administrators role; an
                // unelevated administrator is false.
                retVal = new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator);
            }
            catch (UnauthorizedAccessException ex)
            {
                Logger.Instance().Error(ex);
            }

            return retVal;
        }

        /// <summary>Runs elevated on file</summary>
        /// <param name="fileName">Filename</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1303:DoNotPassLiteralsAsLocalizedParameters", MessageId = "Intuit.Dalvevik.Map.SystemFix.Permissions.RunElevated(System.String)", Justification = "RSDK00167841")]
        public static void RunElevated(string fileName)
        {
            if( string.IsNullOrEmpty( fileName ) || !File.Exists( fileName ) )
                return;
 
            System.Diagnostics.ProcessStartInfo processInfo = new System.Diagnostics.ProcessStartInfo();
            // The "runas" verb asks Windows for elevation, which shows the consent prompt.
            processInfo.Verb = "runas";
            processInfo.FileName = fileName;

            try
            {
                // The process is started through whatever IProcessStart the container returns; if
                // none, nothing starts.
                IProcessStart processStart = Factory.Ioc.Resolve<IProcessStart>();
                if (processStart != null)
                {
                    processStart.StartProcess(processInfo);
                }
            }
            catch ( System.ComponentModel.Win32Exception ex )
            {
                //// When the user clicks No, we end up here
                Logger.Instance().Info("Permissions::RunElevated: " + ex);
                Logger.Instance().Warn("Unable to start the process.", ex);
            }
        }

        #endregion interface
    } ////public static class Permissions
}
