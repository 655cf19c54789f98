using ValnoVio.eCInterfaces.DataContracts;
using System;
using System.ServiceModel;

namespace Midetec.ActiveDirectoryAccessClient
{
    class Program
    {
        static void Main(string[] args)
        {
            Console.WriteLine("Client Started");
            string ac = string.Empty;
            // The test runs before the next read, so the line e itself still triggers one more
            // IsAlive call before the loop exits.
            while(ac!= "e")
            {
                ac = Console.ReadLine();
                NetNamedPipeBinding netNamedPipeBinding = new System.ServiceModel.NetNamedPipeBinding();
                EndpointAddress endpointAddress = new EndpointAddress("net.pipe://localhost/ActiveDirectoryAccess1");
                ChannelFactory<IActiveDirectoryAccess> channelFactory = new ChannelFactory<IActiveDirectoryAccess>(netNamedPipeBinding, endpointAddress);
                try
                {
                    IActiveDirectoryAccess iActiveDirectoryAccessService = channelFactory.CreateChannel();
                    bool isAlive = iActiveDirectoryAccessService.IsAlive();
                }
                catch (Exception exception)
                {
                    string m = exception.Message;
                }
            }
        }


    }
}
