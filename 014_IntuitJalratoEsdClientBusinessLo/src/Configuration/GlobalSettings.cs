/*
 * Reads and writes a machine-wide server logging mode override, kept as a named value under a
 * fixed key in HKEY_LOCAL_MACHINE. The getter returns null when the key, the value or a matching
 * enum name is missing, and it logs and swallows any other failure. The setter creates the key
 * when needed and deletes the value when given null.
 */
using Intuit.Jalrato.Esd.Client.Common.Logging;
using Intuit.Jalrato.Esd.Client.DataAccess.Portable;
using Intuit.Jalrato.Esd.Core.Portable.Logging;
using Microsoft.Win32;
using System;
using System.Reflection;

namespace Intuit.Jalrato.Esd.Client.BusinessLogic.Specific.Configuration
{
    internal class GlobalSettings
    {
        private static ClientLogger mLog = Common.Logging.ClientLogger.GetInstance(MethodBase.GetCurrentMethod().DeclaringType);

        private readonly string SETTINGS_PATH = @"SOFTWARE\Intuit\Common\Update Service v5\Settings";

        private readonly string SERVER_LOGGING_MODE_VALUE_NAME = "ServerLoggingMode";

        internal ServerLoggingMode? ServerLoggingMode
        {
            get
            {
                // Opened read-only, so reading needs no write access to the key.
                using (RegistryKey settingKey = Registry.LocalMachine.OpenSubKey(SETTINGS_PATH, false))
                {
                    if (settingKey == null)
                    {
                        return null;
                    }

                    try
                    {
                        // The cast throws if the value is stored as a non-string kind such as a
                        // DWORD, and the catch below turns that into null.
                        string sz = (string)settingKey.GetValue(SERVER_LOGGING_MODE_VALUE_NAME);
                        // IsDefined compares the string with enum member names case-sensitively,
                        // so only exact-case names pass.
                        if (sz == null || !Enum.IsDefined(typeof(ServerLoggingMode), sz))
                        {
                            return null;
                        }

                        return (ServerLoggingMode)Enum.Parse(typeof(ServerLoggingMode), sz, true);
                    }
                    catch (Exception e)
                    {
                        mLog.Error(e);
                        return null;
                    }
                }
            }

            set
            {
                // Opened writable because the value is set or deleted below; writing under
                // HKEY_LOCAL_MACHINE needs administrative rights.
                RegistryKey settingKey = Registry.LocalMachine.OpenSubKey(SETTINGS_PATH, true);
                if (settingKey == null)
                {
                    settingKey = Registry.LocalMachine.CreateSubKey(SETTINGS_PATH);
                }

                using (settingKey)
                {
                    if (value.HasValue)
                    {
                        // A boxed enum is stored as its string form, which is the member name the
                        // getter parses back.
                        settingKey.SetValue(SERVER_LOGGING_MODE_VALUE_NAME, value);
                    }
                    else
                    {
                        // Passing false makes clearing an absent value a no-op instead of an
                        // exception.
                        settingKey.DeleteValue(SERVER_LOGGING_MODE_VALUE_NAME, false);
                    }
                }
            }
        }
    }
}
