/*
 * Builds the base URI of the host service from three stored settings. LoadEinstellung receives
 * localhost, 8025 and eCertHostService as its fallback values.
 */
using System;

namespace Midetec.ActiveDirectoryAccessClient
{
    public  class LoadServiceConfiguration
    {
        string ADDRESSSTRING = "http://{0}:{1}/{2}";

        public Uri Load()
        {            
            string hostServiceServer = ActiveDirectoryAccessLib.ActiveDirectoryAccessBaseDataLib.LoadEinstellung<string>("hostserviceserver", "localhost");
            string hostServicePort = ActiveDirectoryAccessLib.ActiveDirectoryAccessBaseDataLib.LoadEinstellung<string>("hostserviceport", "8025");
            string hostServiceName= ActiveDirectoryAccessLib.ActiveDirectoryAccessBaseDataLib.LoadEinstellung<string>("hostservicename", "eCertHostService");
            return new Uri(string.Format(ADDRESSSTRING, hostServiceServer, hostServicePort, hostServiceName));
        }
    }
}
