/*
 * Changes how the embedded browser behaves for this process, chosen by a mode string. One mode
 * writes per-process FEATURE_BROWSER_EMULATION values in the current user's registry. Another
 * clears those values and sets the process user agent through urlmon's UrlMkSetSessionOption. Any
 * other mode only clears them. The user agent is kept in a static field that Install replaces when
 * given a non-empty string. Errors from the registry and native calls are caught, so they do not
 * stop the caller.
 */
using System;
using System.Runtime.InteropServices;
using Midetec.Core.Diagnostics;
using Microsoft.Win32;

namespace Ecert.Onsite.Modules.Base
{
    /// <summary>
    /// Class for WebBrowser hacks
    /// </summary>
    public static class WebBrowserFix
    {
        private const int URLMON_OPTION_USERAGENT = 0x10000001;
        private const int URLMON_OPTION_USERAGENT_REFRESH = 0x10000002;
        /// <summary>
        /// Default user agent, used until Install receives a non-empty override; static, so an
        /// override stays in effect for later calls.
        /// </summary>
        private static string userAgent = "Googlebot/2.1 (+http://www.google.com/bot.html)";

        /// <summary>
        /// CharSet.Ansi marshals pBuffer as a single-byte string, so the string's Length is passed
        /// as its buffer length.
        /// </summary>
        [DllImport("urlmon.dll", CharSet = CharSet.Ansi)]
        private static extern int UrlMkSetSessionOption(int dwOption, string pBuffer, int dwBufferLength, int dwReserved);

        /// <summary>
        /// Makes a modification to the browser (mode parameter).
        /// Possible modes:
        /// setregistry - setting specific registry settings
        /// setsessionoption - setting WinInet settings
        /// none - do nothing (other than clearing any applied hacks)
        /// 
        /// The userAgentSet parameter can be used to use an alternate user agent string.
        /// </summary>
        /// <param name="mode">The mode parameter has multiple options: setregistry, setsessionoption, otherwise default behavior is selected</param>
        /// <param name="userAgentSet">User agent string that will be used by WebBrowser control. If specified it will be cached globally, so remembered.</param>
        public static void Install(string mode, string userAgentSet)
        {
            // A null or empty argument keeps whatever user agent was set before.
            if (!string.IsNullOrEmpty(userAgentSet))
            {
                userAgent = userAgentSet;
            }
            // Matching is case-insensitive, so the "SetSessionOption" default from the settings
            // hits the second case; "none" or any unknown mode falls to the default.
            switch(mode.ToLower())
            {
                case "setregistry":
                    SetRegistryKeys();
                    break;
                case "setsessionoption":
                    // Registry values left by an earlier setregistry run are cleared first, so
                    // only the session option applies.
                    RemoveRegistryKeys();
                    SetSessionOption();
                    break;
                default:
                    RemoveRegistryKeys();
                    break;
            }
        }

        /// <summary>
        /// Sends the refresh option with a null buffer, then the user agent string; return codes
        /// are not checked, and thrown exceptions are only traced.
        /// </summary>
        private static void SetSessionOption()
        {
            try
            {
                UrlMkSetSessionOption(URLMON_OPTION_USERAGENT_REFRESH, null, 0, 0);
                UrlMkSetSessionOption(URLMON_OPTION_USERAGENT, userAgent, userAgent.Length, 0);
            }
            catch (Exception exc)
            {
                RuntimeTracing.TraceLog(exc.Message);
            }
        }

        /// <summary>
        /// Clears the values in both the current-user and local-machine hives. Each hive has its
        /// own try, so a failure in one does not skip the other. CreateSubKey opens the key or
        /// creates it if absent.
        /// </summary>
        private static void RemoveRegistryKeys()
        {
            try
            {
                RegistryKey regKey = Registry.CurrentUser.CreateSubKey("Software\\Microsoft\\Internet Explorer\\Main\\FeatureControl\\FEATURE_BROWSER_EMULATION", true);
                RemoveRegistryKeys(regKey);
                regKey.Close();
            }
            catch(Exception exc)
            {
                RuntimeTracing.TraceLog(exc.Message);
            }
            try
            {
                RegistryKey regKey = Registry.LocalMachine.CreateSubKey(@"Software\Microsoft\Internet Explorer\Main\FeatureControl\FEATURE_BROWSER_EMULATION", true);
                RemoveRegistryKeys(regKey);
                regKey.Close();
            }
            catch(Exception exc)
            {
                RuntimeTracing.TraceLog(exc.Message);
            }
        }

        private static void RemoveRegistryKeys(RegistryKey regKey)
        {
            try
            {
                // The process name comes from the AppDomain's friendly name with ".exe" removed,
                // e.g. "App.exe" becomes "App", giving the value names "App.exe" and
                // "App.vshost.exe".
                string processName = AppDomain.CurrentDomain.FriendlyName.Replace(".exe", "");
                // The existence check comes first, so DeleteValue only runs for values that are
                // present.
                if (regKey.GetValue(string.Format("{0}.exe", processName)) != null)
                {
                    regKey.DeleteValue(string.Format("{0}.exe", processName));
                }
                if (regKey.GetValue(string.Format("{0}.vshost.exe", processName)) != null)
                {
                    regKey.DeleteValue(string.Format("{0}.vshost.exe", processName));
                }
            }
            catch (Exception exc)
            {
                RuntimeTracing.TraceLog(exc.Message);
            }
        }

        /// <summary>
        /// Only the current-user hive is written, whereas removal covers both hives; any exception
        /// here is swallowed without tracing.
        /// </summary>
        private static void SetRegistryKeys()
        {
            try
            {
                RegistryKey regKey = Registry.CurrentUser.CreateSubKey("Software\\Microsoft\\Internet Explorer\\Main\\FeatureControl\\FEATURE_BROWSER_EMULATION", true);
                IERegKeySetValue(regKey);
                regKey.Close();
            }
            catch
            {
            }
        }

        // Sets app process to IE 11 level compatibility
        private static void IERegKeySetValue(RegistryKey regkey)
        {
            if (regkey != null)
            {
                string processName = AppDomain.CurrentDomain.FriendlyName.Replace(".exe", "");

                object val = regkey.GetValue(string.Format("{0}.exe", processName));
                // The value is written only when it is missing or differs from 11000, so repeated
                // startups leave a correct value untouched.
                if (val == null || (int)val != 11000)
                {
                    regkey.SetValue(string.Format("{0}.exe", processName), 11000, RegistryValueKind.DWord);
                }
                // The same value is set for the ".vshost.exe" name of the process.
                val = regkey.GetValue(string.Format("{0}.vshost.exe", processName));
                if (val == null || (int)val != 11000)
                {
                    regkey.SetValue(string.Format("{0}.vshost.exe", processName), 11000, RegistryValueKind.DWord);
                }
            }
        }
    }
}
