using System;

using System.ServiceModel;

namespace System.Navision.Wcf.Services
{
    /// <summary>
    /// The contract of every endpoint: one XML message in, the handled message out.
    /// </summary>
    [ServiceContract]
    public interface INavisionWcfService
    {
        [OperationContract]
        string SendXmlMessage(string message);
    }
}
