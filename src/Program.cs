using System;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Threading;

namespace CustomerProductDataService
{
    // Does the part of the host (IIS) that opens the service; the endpoint comes from App.config.
    static class Program
    {
        static void Main()
        {
            ServiceHost host = new ServiceHost(typeof(CustomerProductDataService));
            host.Open();
            foreach (ServiceEndpoint endpoint in host.Description.Endpoints)
                Console.WriteLine("Listening on " + endpoint.Address.Uri);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
