// Stand-in for the Onsite InspectionOrderService.asmx server: the start.
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Web.Hosting;

namespace InspectionOrderServiceStub
{
    /// <summary>
    /// mono InspectionOrderService.exe [port] [data folder]: serves
    /// http://127.0.0.1:port/InspectionOrderService.asmx (port 5380 by default, the client's
    /// default address) on the data folder (./InspectionOrderServiceData by default), which is
    /// filled from the seed data (seed/: user "inspector" with password "onsite", who is also the
    /// inspector of order 2026-001 with one document) when it does not exist yet. Runs until the
    /// process is stopped.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 5380;
            string data = Path.GetFullPath(args.Length > 1 ? args[1] : "InspectionOrderServiceData");
            string appDir = AppDomain.CurrentDomain.BaseDirectory;
            if (!Directory.Exists(data))
                Store.CopyDirectory(Path.Combine(appDir, "seed"), data);

            // ASP.NET loads the application's assemblies from its bin folder.
            string bin = Path.Combine(appDir, "bin");
            Directory.CreateDirectory(bin);
            foreach (string file in Directory.GetFiles(appDir, "*.dll").Concat(new[] { typeof(Program).Assembly.Location }))
            {
                string copy = Path.Combine(bin, Path.GetFileName(file));
                if (!File.Exists(copy) || File.GetLastWriteTimeUtc(copy) < File.GetLastWriteTimeUtc(file))
                    File.Copy(file, copy, true);
            }
            var host = (Host)ApplicationHost.CreateApplicationHost(typeof(Host), "/", appDir);
            host.Start(port, data);
            Console.WriteLine("Listening on http://127.0.0.1:" + port + "/InspectionOrderService.asmx, data in " + data);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
