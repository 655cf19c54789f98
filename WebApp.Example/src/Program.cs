// The example's start.
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Web.Hosting;

namespace WebApp.Example
{
    /// <summary>
    /// mono WebApp.Example.exe [port]: serves http://127.0.0.1:port/Example.aspx (port 5390 by default)
    /// until the process is stopped.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 5390;
            string appDir = AppDomain.CurrentDomain.BaseDirectory;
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
            host.Start(port);
            Console.WriteLine("Listening on http://127.0.0.1:" + port + "/Example.aspx");
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
