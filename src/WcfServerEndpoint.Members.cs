/*
 * Supplies the endpoint's members: the stored URI and protocol, and the OnGetMessage event.
 * NavisionWcfService triggers that event with each parsed request, so a COM handler can read or
 * rewrite the document before it is returned.
 */
using System;
using System.Runtime.InteropServices;

using MSXML2;

namespace System.Navision.Wcf
{
    public sealed partial class WcfServerEndpoint
    {
        [DispId(1)]
        public event COMEvent OnGetMessage;
        internal void FireGetMessage(DOMDocument40 dom)
        {
            OnGetMessage(dom);
        }

        #region IWcfServerEndpoint Members

        public string Uri
        {
            get
            {
                return uri;
            }
            set
            {
                uri = value;
            }
        }

        public EndpointProtocol Protocol
        {
            get
            {
                return protocol;
            }
            set
            {
                protocol = value;
            }
        }

        public IXMLDOMDocument2 SendXmlMessage(IXMLDOMDocument2 data)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion
    }
}
