/*
 * Receives XML sent to any hosted endpoint, parses it with MSXML, and passes the document to the
 * WcfServerEndpoint registered for the address the call arrived on. Whatever XML that endpoint's
 * handler leaves in the document becomes the reply. A failure is raised through the server's
 * OnError, and its message is returned as the reply.
 */
using System;

using System.ServiceModel;

using MSXML2; 

namespace System.Navision.Wcf.Services
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    class NavisionWcfService : INavisionWcfService
    {
        /// <summary>
        /// Set by the WcfServer constructor, because the host creates service instances itself.
        /// </summary>
        public static WcfServer Server;

        #region INavisionWcfService Members

        public string SendXmlMessage(string message)
        {
            try
            {
                string uri = OperationContext.Current.EndpointDispatcher.EndpointAddress.Uri.ToString();
                DOMDocument40Class dom = new DOMDocument40Class();
                dom.resolveExternals = false;
                if (!dom.loadXML(message))
                {
                    throw new Exception("The message is not well-formed XML.");
                }
                WcfServerEndpoint ep = Server.GetEndPoint(uri);
                ep.FireGetMessage(dom);

                return dom.xml;
            }
            catch (Exception ex)
            {
                // When an inner exception exists, its message is reported and returned instead of
                // the outer one.
                if (ex.InnerException != null)
                {
                    Server.FireOnError(ex.InnerException.Message);
                    return ex.InnerException.Message;
                }
                else
                {
                    Server.FireOnError(ex.Message);
                    return ex.Message;
                }
            }
        }

        #endregion
    }
}
