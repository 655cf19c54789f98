/*
 * Tests the client side of the directory service. One test hosts the service in process and calls
 * it through ActiveDirectoryAccessServiceDecorator over NetTcp. The other checks that reading a
 * domain's groups calls a stored procedure, lets the SQL failure through and leaves the call in
 * the trace. The first uses a thread of its own, and the second sets static settings that stay set
 * after it.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using IDataAccessLayerBase;
using Midetec.ActiveDirectoryAccessClient;
using Midetec.Core.Diagnostics;
using ValnoVio.eCInterfaces.DataContracts;
using Xunit;

namespace Tests.ActiveDirectoryAccessClientTests
{
    public class ActiveDirectoryAccessClientTests
    {
        [Fact]
        public void ClientPingsTheHostedServiceAndTheDomainStaysInItsSession()
        {
            // Results come back through captured locals because a failed assertion or exception on
            // the worker thread would not reach xUnit; they are checked after Join.
            bool alive = false;
            Domain domain = null;
            Exception error = null;
            // Mono's NetTcp channel factory and listener leave their System.Transactions scope on the
            // thread that opens them; host and client run on a thread of their own so the SQL
            // connections of later tests don't meet it.
            var thread = new Thread(() =>
            {
                try
                {
                    ServiceHost host = eCertHostService.Program.CreateHost(new Uri("http://127.0.0.1:18025/eCertHostService"));
                    // Mono 6.8 has no client side for the code's bindings (WSHttp with the session-required
                    // contract, NetNamedPipe); NetTcp carries the same contract and session.
                    string tcpAddress = "net.tcp://127.0.0.1:18026/eCertHostService/ActiveDirectoryAccessService";
                    host.AddServiceEndpoint(typeof(IActiveDirectoryAccess), new NetTcpBinding(SecurityMode.None), tcpAddress);
                    // The extra endpoint is added before Open, since a ServiceHost takes no new
                    // endpoints once opened.
                    host.Open();
                    try
                    {
                        var factory = new ChannelFactory<IActiveDirectoryAccess>(new NetTcpBinding(SecurityMode.None), new EndpointAddress(tcpAddress));
                        var client = new ActiveDirectoryAccessServiceDecorator(factory.CreateChannel());
                        alive = client.IsAlive();
                        // SetDomain and GetDomain go over the same channel, so the domain read
                        // back shows that the session kept it between calls.
                        client.SetDomain(new Domain { DomainName = "corp.example", DomainController = "127.0.0.1:3389" });
                        domain = client.GetDomain();
                        factory.Close();
                    }
                    finally
                    {
                        // Closing the host in finally frees the ports even when a client call
                        // throws.
                        host.Close();
                    }
                }
                catch (Exception e)
                {
                    error = e;
                }
            });
            thread.Start();
            thread.Join();

            Assert.Null(error);
            Assert.True(alive);
            Assert.Equal("corp.example", domain.DomainName);
        }

        [Fact]
        public void GroupsOfADomainAreReadThroughTheConventionProcedureAndFailOnTheConnection()
        {
            ApplicationSettings.IsDesignMode = false;
            DBConnectionInfo.SetConnection(DBConnectionInfo.DefaultDBConnection); // 127.0.0.1 in App.config
            RuntimeTracing.IsEnabled = true;
            try
            {
                // Groups reaches the database, and the SqlException must surface to the caller.
                Assert.Throws<SqlException>(() => new ActiveDirectoryAccessGroups().Groups(new Domain { DomainName = "corp.example" }));
            }
            finally
            {
                RuntimeTracing.IsEnabled = false;
            }
            // Last picks the most recent traced call, the one Groups made, and its log must name
            // the exception.
            var call = RuntimeTracing.GetDbCalls().Last();
            Assert.Equal("exec eCert_ActiveDirectoryAccessConfiguration@SelSuche", call.SqlCall);
            Assert.Contains("SqlException", call.Log);
        }
    }
}
