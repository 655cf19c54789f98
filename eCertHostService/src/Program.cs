using System;
using System.ServiceModel;
using System.ServiceModel.Description;
using Midetec.ActiveDirectoryAccess;
using Midetec.ActiveDirectoryAccessClient;
using ValnoVio.eCInterfaces.DataContracts;

namespace eCertHostService
{
    /// <summary>
    /// The eCertHostService: hosts the AD access service (026) at the addresses and with the bindings
    /// its clients (027) use. Start: eCertHostService.exe [base address], default from the settings
    /// hostserviceserver/hostserviceport/hostservicename (http://localhost:8025/eCertHostService).
    /// </summary>
    public static class Program
    {
        /// <summary>Address of 027's console ping client (Program.Main).</summary>
        public const string PipeAddress = "net.pipe://localhost/ActiveDirectoryAccess1";

        static void Main(string[] args)
        {
            Uri baseAddress = args.Length > 0 ? new Uri(args[0]) : new LoadServiceConfiguration().Load();
            ServiceHost host = CreateHost(baseAddress);
            host.Open();
            foreach (ServiceEndpoint endpoint in host.Description.Endpoints)
                Console.WriteLine(endpoint.Address);
            Console.WriteLine("Enter: Dienst beenden");
            Console.ReadLine();
            host.Close();
        }

        /// <summary>
        /// ActiveDirectoryAccessService over WSHttpBinding at {baseAddress}/ActiveDirectoryAccessService,
        /// set up as ActiveDirectoryAccessClient.CreateServiceObject sets up its side, and over
        /// NetNamedPipeBinding at PipeAddress.
        /// </summary>
        public static ServiceHost CreateHost(Uri baseAddress)
        {
            ServiceHost host = new ServiceHost(typeof(ActiveDirectoryAccessService), baseAddress);
            WSHttpBinding wsHttpBinding = new WSHttpBinding();
            wsHttpBinding.MaxReceivedMessageSize = 6553600;
            wsHttpBinding.Security.Mode = SecurityMode.None;
            wsHttpBinding.ReliableSession.Enabled = true;
            wsHttpBinding.CloseTimeout = new TimeSpan(0, 10, 0);
            wsHttpBinding.OpenTimeout = new TimeSpan(0, 10, 0);
            wsHttpBinding.SendTimeout = new TimeSpan(0, 10, 0);
            host.AddServiceEndpoint(typeof(IActiveDirectoryAccess), wsHttpBinding, "ActiveDirectoryAccessService");
            host.AddServiceEndpoint(typeof(IActiveDirectoryAccess), new NetNamedPipeBinding(), PipeAddress);
            return host;
        }
    }
}
