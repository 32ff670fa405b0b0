using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.ServiceModel.Description;

using MSXML2;

using System.Navision.Wcf.Services;

using System.ServiceModel.Channels;

namespace System.Navision.Wcf
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(IWcfServerEvents))]
    [Guid("0CEE1B54-6A6A-4168-9B27-B374E587A964")]
    [ProgId("System.Navision.Wcf.IWcfServer")]
    public sealed partial class WcfServer : IWcfServer
    {
        /// <summary>
        /// Created in the constructor and never replaced, so every member reads the same host.
        /// </summary>
        ServiceHost sh;
        string metadataUrl;
        List<WcfServerEndpoint> Endpoints = new List<WcfServerEndpoint>();

        public WcfServer()
        {
            try
            {
                sh = new ServiceHost(typeof(NavisionWcfService));
                // Static, so service calls always report to the most recently constructed server.
                NavisionWcfService.Server = this;
            }
            catch (Exception ex)
            {
                // The constructor sets no handlers, so OnError is still null here and FireOnError
                // raises nothing; rethrown so creation fails rather than leaving a server with no host.
                FireOnError(ex.Message);
                throw;
            }
        }
    }
}
