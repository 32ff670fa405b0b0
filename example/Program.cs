// Plays the part of the ERP that loads System.Navision.Wcf as a COM object: it hosts the service,
// prints each message that reaches an endpoint and each error, and closes the host on Enter.
using System;
using System.Navision.Wcf;

namespace Example
{
    class Program
    {
        /// <summary>
        /// The first argument is the metadata URL, each further one an endpoint's URI.
        /// </summary>
        static void Main(string[] args)
        {
            WcfServer server = new WcfServer();
            server.OnError += Console.WriteLine;
            server.MetadataUrl = args[0];
            for (int i = 1; i < args.Length; i++)
            {
                WcfServerEndpoint endpoint = new WcfServerEndpoint();
                endpoint.Uri = args[i];
                endpoint.OnGetMessage += data => Console.WriteLine(endpoint.Uri + ": " + data.xml);
                server.AddEndpoint(endpoint);
            }

            server.Open();
            Console.WriteLine("State: " + server.State + ", Count: " + server.Count);
            Console.ReadLine();
            server.Close();
            Console.WriteLine("State: " + server.State);
        }
    }
}
