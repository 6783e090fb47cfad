using System;
using System.Diagnostics;
using NetFwTypeLib;

namespace TraceClient.Utility
{
    /// <summary>
    /// Grants and removes a program's authorization in the Windows firewall through its COM
    /// objects. Where they are missing, or refuse (without administrator rights), nothing happens.
    /// </summary>
    internal static class FirewallHelper
    {
        public static void GrantAuthorization(string applicationFullPath, string appName, NET_FW_SCOPE_ scope, NET_FW_IP_VERSION_ ipVersion)
        {
            try
            {
                var applicationType = Type.GetTypeFromProgID("HNetCfg.FwAuthorizedApplication");
                dynamic authorizedApplications = GetAuthorizedApplications();
                if (applicationType == null || authorizedApplications == null)
                    return;

                dynamic application = Activator.CreateInstance(applicationType);
                application.Name = appName;
                application.ProcessImageFileName = applicationFullPath;
                application.Scope = (int)scope;
                application.IpVersion = (int)ipVersion;
                application.Enabled = true;
                authorizedApplications.Add(application);
            }
            catch (Exception exception)
            {
                Logger.WriteWarning("Firewall authorization not granted: {0}", exception.Message);
            }
        }

        public static void RemoveAuthorization(string applicationFullPath)
        {
            try
            {
                GetAuthorizedApplications()?.Remove(applicationFullPath);
            }
            catch (Exception exception)
            {
                Logger.WriteWarning("Firewall authorization not removed: {0}", exception.Message);
            }
        }

        private static dynamic GetAuthorizedApplications()
        {
            var managerType = Type.GetTypeFromProgID("HNetCfg.FwMgr");
            if (managerType == null)
                return null;

            dynamic manager = Activator.CreateInstance(managerType);
            return manager.LocalPolicy.CurrentProfile.AuthorizedApplications;
        }
    }
}
