/*
 * Declares the COM contracts for the WCF server. COM clients call the dual interface to publish
 * metadata, open and close the host and manage endpoints. Failures are delivered through the
 * dispatch-only event interface as OnError calls, not as exceptions.
 */
using System;
using System.Runtime.InteropServices;

using MSXML2;

namespace System.Navision.Wcf
{
    public delegate void COMInformationalEvent(string msg);

    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [AutomationProxy(true)]
    [Guid("0CEE1B54-6A6A-4168-9B27-B374E587A963")]
    public interface IWcfServerEvents
    {
        [DispId(1)]
        void OnError(string msg);
    }

    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [AutomationProxy(true)]
    [Guid("0CEE1B54-6A6A-4168-9B27-B374E587A962")]
    public interface IWcfServer
    {
        int State
        {
            get;
        }

        string MetadataUrl
        {
            get;
            set;
        }

        void Open();
        void Close();

        void AddEndpoint(WcfServerEndpoint callback);
        void RemoveEndpoint(string Uri);

        int Count
        {
            get;
        }

        WcfServerEndpoint GetEndPoint(int index);
        WcfServerEndpoint GetEndPoint(string Uri);
        /// <summary>
        /// Returns -1 when no host endpoint has that address string.
        /// </summary>
        int GetEndPointIndex(string Uri);
    }
}
