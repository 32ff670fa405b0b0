// Stand-in for MSXML2, the interop assembly of the MSXML 4.0 COM library, which needs Windows COM.
// It holds only the members that System.Navision.Wcf calls and hands the work on to System.Xml.
using System;
using System.Xml;

namespace MSXML2
{
    public interface IXMLDOMDocument2
    {
        bool resolveExternals { get; set; }
        string xml { get; }
        bool loadXML(string bstrXML);
    }

    public interface DOMDocument40 : IXMLDOMDocument2
    {
    }

    public class DOMDocument40Class : DOMDocument40
    {
        private XmlDocument document = new XmlDocument();

        #region IXMLDOMDocument2 Members

        /// <summary>
        /// When false, no external entity or DTD is fetched.
        /// </summary>
        public bool resolveExternals { get; set; }

        /// <summary>
        /// The document's markup as it stands now.
        /// </summary>
        public string xml
        {
            get
            {
                return document.OuterXml;
            }
        }

        /// <summary>
        /// Like MSXML, returns false on malformed text and leaves the document empty.
        /// </summary>
        public bool loadXML(string bstrXML)
        {
            document = new XmlDocument();
            document.XmlResolver = resolveExternals ? new XmlUrlResolver() : null;
            try
            {
                document.LoadXml(bstrXML);
                return true;
            }
            catch (XmlException)
            {
                document = new XmlDocument();
                return false;
            }
        }

        #endregion
    }
}
