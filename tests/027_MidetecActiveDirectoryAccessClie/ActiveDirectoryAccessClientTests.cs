using System;
using System.Data.SqlClient;
using System.Linq;
using System.ServiceModel;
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
            ServiceHost host = eCertHostService.Program.CreateHost(new Uri("http://127.0.0.1:18025/eCertHostService"));
            // Mono 6.8 has no client side for the code's bindings (WSHttp with the session-required
            // contract, NetNamedPipe); NetTcp carries the same contract and session.
            string tcpAddress = "net.tcp://127.0.0.1:18026/eCertHostService/ActiveDirectoryAccessService";
            host.AddServiceEndpoint(typeof(IActiveDirectoryAccess), new NetTcpBinding(SecurityMode.None), tcpAddress);
            host.Open();
            try
            {
                var factory = new ChannelFactory<IActiveDirectoryAccess>(new NetTcpBinding(SecurityMode.None), new EndpointAddress(tcpAddress));
                var client = new ActiveDirectoryAccessServiceDecorator(factory.CreateChannel());
                Assert.True(client.IsAlive());
                client.SetDomain(new Domain { DomainName = "corp.example", DomainController = "127.0.0.1:3389" });
                Assert.Equal("corp.example", client.GetDomain().DomainName);
                factory.Close();
            }
            finally
            {
                host.Close();
            }
        }

        [Fact]
        public void GroupsOfADomainAreReadThroughTheConventionProcedureAndFailOnTheConnection()
        {
            ApplicationSettings.IsDesignMode = false;
            DBConnectionInfo.SetConnection(DBConnectionInfo.DefaultDBConnection); // 127.0.0.1 in App.config
            RuntimeTracing.IsEnabled = true;
            try
            {
                Assert.Throws<SqlException>(() => new ActiveDirectoryAccessGroups().Groups(new Domain { DomainName = "corp.example" }));
            }
            finally
            {
                RuntimeTracing.IsEnabled = false;
            }
            var call = RuntimeTracing.GetDbCalls().Last();
            Assert.Equal("exec eCert_ActiveDirectoryAccessConfiguration@SelSuche", call.SqlCall);
            Assert.Contains("SqlException", call.Log);
        }
    }
}
