using NetFwTypeLib;
using System;
using System.Collections;
using System.IO;
using System.Linq;

namespace ObroRio.EasyAccess.Bootstrapper.BackgroundWorker
{
    /// <summary>
    /// Lazily created singleton around the Windows Firewall manager COM object. The manager may be
    /// null when the ProgID is not registered.
    /// </summary>
    public class FirewallHelper
    {
        public static FirewallHelper Instance => instance.Value;

        private static Lazy<FirewallHelper> instance = new Lazy<FirewallHelper>(() =>  new FirewallHelper());
        private INetFwMgr fireWallManager;
        private const String PROGID_OPEN_PORT = "HNetCfg.FWOpenPort";

        private FirewallHelper()
        {
            var type = Type.GetTypeFromProgID("HNetCfg.FwMgr", false);
            // A null manager is tolerated here. Members that check IsFirewallInstalled guard
            // against it, but GloballyOpenPort does not check.
            fireWallManager = null;
            //we can handle the exception where we need it
            if (null != type)
            {
                fireWallManager = (INetFwMgr)Activator.CreateInstance(type);
            }
        }

        /// <summary>
        /// Determines whether Firewall is installed in the system.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if firewall is installed otherwise, <c>false</c>.
        /// </returns>
        public bool IsFirewallInstalled
        {
            get
            {
                // Each link in the chain is checked because the manager, the policy or the profile
                // can each be missing.
                return fireWallManager != null && fireWallManager.LocalPolicy != null && fireWallManager.LocalPolicy.CurrentProfile != null;
            }
        }

        /// <summary>
        /// Determines whether Firewall is enabled in the system.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if firewall is enabled otherwise, <c>false</c>.
        /// </returns>
        public bool IsFirewallEnabled
        {
            get
            {
                return IsFirewallInstalled && fireWallManager.LocalPolicy.CurrentProfile.FirewallEnabled;
            }
        }

        /// <summary>
        /// Determines whether Application issued exemptions are allowed in the Firewall. This will return
        /// false if it is disabled due to Group Policies.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if application exemptions are allowed otherwise, <c>false</c>.
        /// </returns>
        public bool AppAuthorizationsAllowed
        {
            get
            {
                return IsFirewallInstalled && !fireWallManager.LocalPolicy.CurrentProfile.ExceptionsNotAllowed;
            }
        }

        /// <summary>
        /// Globally open port in firewall 
        /// </summary>
        /// <param name="title">Name of the application or service or any meaningful text</param>
        /// <param name="portNo">Port number that needs to be opened</param>
        /// <param name="scope">Which network it is valid for Local, Lan, Internet etc</param>
        /// <param name="protocol">TCP OR UDP</param>
        /// <param name="ipVersion">IPv4 or IPv6</param>
        public String GloballyOpenPort(String title, int portNo, NET_FW_SCOPE_ scope, NET_FW_IP_PROTOCOL_ protocol, NET_FW_IP_VERSION_ ipVersion)
        {
            // The port count is taken first so that success can be judged by the count growing
            // after Add.
            int openPortCountPrior = fireWallManager.LocalPolicy.CurrentProfile.GloballyOpenPorts.Count;
            // The "as" cast yields null if the created object is not an INetFwOpenPort, and the
            // next assignment would then throw.
            INetFwOpenPort openPort = Activator.CreateInstance(Type.GetTypeFromProgID(PROGID_OPEN_PORT)) as INetFwOpenPort;
            openPort.Name = title;
            openPort.Port = portNo;
            openPort.Scope = scope;
            openPort.Protocol = protocol;
            openPort.IpVersion = ipVersion;
            fireWallManager.LocalPolicy.CurrentProfile.GloballyOpenPorts.Add(openPort);

            // If an entry for the same port already exists, the count may not rise and the failure
            // message is returned even though the port is open.
            return  fireWallManager.LocalPolicy.CurrentProfile.GloballyOpenPorts.Count > openPortCountPrior
                        ? $"GloballyOpenPort success {title} port number :{portNo}"
                        : $"GloballyOpenPort  Fail success {title} port number :{portNo}";
        }


        /// <summary>
        /// Grants authorization for the given application to receive 
        /// inbound connections.
        /// </summary>
        /// <param name="applicationFullPath">The full path to the application executable.</param>
        /// <param name="appName">The name of the application - can be anything.</param>
        /// <param name="scope">Indicates what sort of network traffic the exception should apply to.</param>
        /// <param name="ipVersion">Indicates whether the exception applies to IPv4, IPv6 or both.</param>
        public String GrantAuthorization(string applicationFullPath,
                                        String appName,
                                        NET_FW_SCOPE_ scope,
                                        NET_FW_IP_VERSION_ ipVersion)
        {
            if (applicationFullPath == null)
            {
                throw new ArgumentNullException("applicationFullPath");
            }

            if (appName == null)
            {
                throw new ArgumentNullException("appName");
            }

            // An input made only of whitespace is rejected, so " " fails just like an empty
            // string.
            if (applicationFullPath.Trim().Length == 0)
            {
                throw new ArgumentException("applicationFullPath must not be blank");
            }

            if (applicationFullPath.Trim().Length == 0)
            {
                throw new ArgumentException("appName must not be blank");
            }

            if (applicationFullPath.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
            {
                throw new ArgumentException("applicationFullPath must not contain invalid path characters");
            }

            if (!Path.IsPathRooted(applicationFullPath))
            {
                throw new ArgumentException("applicationFullPath is not an absolute path");
            }

            if (!File.Exists(applicationFullPath))
            {
                throw new FileNotFoundException("File does not exist", applicationFullPath);
            }

            if (!IsFirewallInstalled)
            {
                throw new Exception("Cannot grant authorization: Firewall is not installed.");
            }

            if (!AppAuthorizationsAllowed)
            {
                throw new Exception("Application exemptions are not allowed.");
            }

            // Already authorized paths are left untouched, so running the command again adds no
            // duplicate entry.
            if (!HasAuthorization(applicationFullPath))
            {
                Type type = Type.GetTypeFromProgID("HNetCfg.FwAuthorizedApplication", false);

                INetFwAuthorizedApplication auth = null;

                if (type != null)
                {
                    auth = (INetFwAuthorizedApplication)Activator.CreateInstance(type);
                }

                if (auth == null)
                {
                    throw new Exception("Could not grant authorization: can't create INetFwAuthorizedApplication instance.");
                }

                // The count before adding is compared afterwards in the same way as in
                // GloballyOpenPort.
                var authorizedApplicationCountBefore = fireWallManager.LocalPolicy.CurrentProfile.AuthorizedApplications.Count;
                auth.Name = appName;
                auth.ProcessImageFileName = applicationFullPath;
                auth.Scope = scope;
                auth.IpVersion = ipVersion;
                auth.Enabled = true;

                fireWallManager.LocalPolicy.CurrentProfile.AuthorizedApplications.Add(auth);


                return fireWallManager.LocalPolicy.CurrentProfile.AuthorizedApplications.Count > authorizedApplicationCountBefore
                    ? $"Grant Firewall Success for {applicationFullPath}"
                    : File.Exists(applicationFullPath) == false
                    ? $"Grant Firewall Fail because {applicationFullPath} does not exists"
                    : $"Grant Firewall Fail";

            }
            else
            {
                return $"Authorization already exists for {applicationFullPath}";
            }
        }

        /// <summary>
        /// Revokes authorization for the given application to receive inbound connections.
        /// </summary>
        /// <param name="applicationFullPath">Full path to the appliction to be removed from the authorization list - must not be null and must exist</param>
        public void RemoveAuthorization(string applicationFullPath)
        {
            if (applicationFullPath == null)
            {
                throw new ArgumentNullException("applicationFullPath");
            }

            if (applicationFullPath.Trim().Length == 0)
            {
                throw new ArgumentException("applicationFullPath must not be blank");
            }

            if (applicationFullPath.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
            {
                throw new ArgumentException("applicationFullPath must not contain invalid path characters");
            }

            if (!Path.IsPathRooted(applicationFullPath))
            {
                throw new ArgumentException("applicationFullPath is not an absolute path");
            }

            if (!File.Exists(applicationFullPath))
            {
                throw new FileNotFoundException("File does not exist", applicationFullPath);
            }

            if (!IsFirewallInstalled)
            {
                throw new Exception("Cannot remove authorization: Firewall is not installed.");
            }

            // Remove is called only for a path that is present, so a missing entry is not an
            // error.
            if (HasAuthorization(applicationFullPath))
            {
                fireWallManager.LocalPolicy.CurrentProfile.AuthorizedApplications.Remove(applicationFullPath);
            }
        }

        /// <summary>
        /// Determines whether the specified application has received an authorization exemption.
        /// </summary>
        /// <param name="applicationFullPath">The full path to the application executable.</param>
        /// <returns>
        /// 	<c>true</c> if the specified application has an authorization exemption; otherwise, <c>false</c>.
        /// </returns>
        public bool HasAuthorization(String applicationFullPath)
        {
            if (applicationFullPath == null)
            {
                throw new ArgumentNullException("applicationFullPath");
            }

            if (applicationFullPath.Trim().Length == 0)
            {
                throw new ArgumentException("applicationFullPath must not be string.Empty");
            }

            if (applicationFullPath.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
            {
                throw new ArgumentException("applicationFullPath must not contain invalid path characters");
            }

            if (!Path.IsPathRooted(applicationFullPath))
            {
                throw new ArgumentException("applicationFullPath is not an absolute path");
            }

            if (!File.Exists(applicationFullPath))
            {
                throw new FileNotFoundException("File does not exist.", applicationFullPath);
            }

            if (!IsFirewallInstalled)
            {
                throw new Exception("Cannot remove authorization: Firewall is not installed.");
            }

            // Paths are compared case-insensitively. For example, "C:\A.exe" matches "c:\a.exe".
            return (GetAuthorizedAppPaths().Cast<String>().Any(appName => appName.ToLower() == applicationFullPath.ToLower()));
        }

        /// <summary>
        /// Gets the authorized applications that are excempt from the firewall.
        /// </summary>
        /// <returns></returns>
        public ICollection GetAuthorizedAppPaths()
        {
            if (!IsFirewallInstalled)
            {
                throw new Exception("Cannot remove authorization: Firewall is not installed.");
            }

            var authorizedAppPaths = new ArrayList();

            foreach (INetFwAuthorizedApplication authApp in fireWallManager.LocalPolicy.CurrentProfile.AuthorizedApplications)
            {
                authorizedAppPaths.Add(authApp.ProcessImageFileName);
            }

            return authorizedAppPaths;
        }

        public void EnableMulticastBroadcast()
        {
            if (IsFirewallInstalled)
            {
                // Setting this to false allows unicast replies to multicast and broadcast traffic.
                // Nothing happens when no firewall is present.
                fireWallManager.LocalPolicy.CurrentProfile.UnicastResponsesToMulticastBroadcastDisabled = false;
            }
        }
    }
}
