/*
 * Writes one value under a key in the current user's registry hive, creating the key if needed.
 * Success is reported as a bool instead of an exception; failures are logged and return false.
 */
using System;
using Microsoft.Win32;


namespace MileDex
{
    public static class RegistryHelper
    {
        public static bool SetCurrentUserValue(string keyName, string valueName, object value)
        {
            bool setOk = false;

            try
            {
                using (var key = Registry.CurrentUser.CreateSubKey(keyName))
                {
                    if (key != null)
                    {
                        key.SetValue(valueName, value);

                        setOk = true;
                    }
                }
            }
            catch (Exception e)
            {
                Logger.WriteWarning($"Could not set registry {keyName}.{valueName} to {value}\n{e.Message}");
            }

            return setOk;
        }
    }
}
