/*
 * Declares the COM types for a single endpoint: the event and dual interfaces a COM client sees,
 * the event delegate, and the class that holds the address and protocol used when a server
 * registers it.
 */
using System;
using System.Runtime.InteropServices;

using MSXML2;

namespace System.Navision.Wcf
{
    public delegate void COMEvent(IXMLDOMDocument2 data);

    public enum EndpointProtocol { WebServices }

    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [AutomationProxy(true)]
    [Guid("DA272531-9974-4d17-B5B0-A0FE2B081C91")]
    public interface IWcfServerEndpointEvents
    {
        [DispId(1)]
        void OnGetMessage(IXMLDOMDocument2 data);
    }

    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [AutomationProxy(true)]
    [Guid("DA272531-9974-4d17-B5B0-A0FE2B081C90")]
    public interface IWcfServerEndpoint
    {
        string Uri{ get; set; }
        EndpointProtocol Protocol { get; set; }

        IXMLDOMDocument2 SendXmlMessage(IXMLDOMDocument2 data);
    }

    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(IWcfServerEndpointEvents))]
    [Guid("DA272531-9974-4d17-B5B0-A0FE2B081C92")]
    [ProgId("System.Navision.Wcf.IWcfServerEndpoint")]
    public sealed partial class WcfServerEndpoint : IWcfServerEndpoint
    {
        /// <summary>
        /// Parsed as a Uri by WcfServer.AddEndpoint; changing it later does not move the host
        /// endpoint.
        /// </summary>
        private string uri;
        private EndpointProtocol protocol;
    }
}
