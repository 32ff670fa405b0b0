/*
 * These tests build WcfServer objects through NewServer, which collects every OnError report into
 * a list, so each test can count exactly how many errors it expects. They cover opening and
 * closing, endpoint bookkeeping, metadata publishing, and how a message reaches an endpoint. Send
 * calls NavisionWcfService directly inside an operation context, so message tests never open a
 * host. Answers probes a real HTTP listener instead. Each test uses its own ports, so hosts from
 * different tests never share an address.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Runtime.InteropServices;
using System.Navision.Wcf;
using System.Navision.Wcf.Services;
using System.ServiceModel;
using System.ServiceModel.Dispatcher;

using Xunit;

// The service reports to the most recently constructed server, so servers are never built in parallel.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace System.Navision.Wcf.Tests
{
    public class WcfServerTests
    {
        /// <summary>
        /// xUnit builds a new class instance for every test, so this list starts empty in each one.
        /// </summary>
        List<string> errors = new List<string>();

        WcfServer NewServer(params string[] uris)
        {
            WcfServer server = new WcfServer();
            server.OnError += errors.Add;
            foreach (string uri in uris)
            {
                server.AddEndpoint(new WcfServerEndpoint { Uri = uri });
            }
            return server;
        }

        /// <summary>
        /// True when anything answers an HTTP GET at the URL, even with an error status.
        /// </summary>
        static bool Answers(string url)
        {
            try
            {
                using (WebResponse response = WebRequest.Create(url).GetResponse())
                {
                    return true;
                }
            }
            catch (WebException ex)
            {
                // A WebException that carries a response means an error status came back, so
                // something is listening; a refused connection carries none and gives false.
                return ex.Response != null;
            }
        }

        /// <summary>
        /// Calls the service as WCF's dispatcher does, for a message that reached the given address.
        /// </summary>
        static string Send(string uri, string message)
        {
            ChannelFactory<INavisionWcfService> factory = new ChannelFactory<INavisionWcfService>(new BasicHttpBinding(), uri);
            using (new OperationContextScope((IContextChannel)factory.CreateChannel()))
            {
                // The scope makes this context current. Setting its EndpointDispatcher supplies
                // the target address, just as the dispatcher would for an incoming message.
                OperationContext.Current.EndpointDispatcher = new EndpointDispatcher(new EndpointAddress(uri), "INavisionWcfService", "http://tempuri.org/");
                return new NavisionWcfService().SendXmlMessage(message);
            }
        }

        [Fact]
        public void OpensAndCloses()
        {
            WcfServer server = NewServer("http://localhost:8741/a");
            server.Open();
            // The test expects state 2 after Open and state 4 after Close.
            Assert.Equal(2, server.State);
            server.Close();
            Assert.Equal(4, server.State);
            // A second Close leaves the state at 4 and reports no error.
            server.Close();
            Assert.Equal(4, server.State);
            Assert.Empty(errors);

            // Opening again after Close is expected to report exactly one error.
            server.Open();
            Assert.Single(errors);
        }

        [Fact]
        public void KeepsEndpointsInStep()
        {
            WcfServer server = NewServer("http://localhost:8742/a", "http://localhost:8742/b");
            WcfServerEndpoint second = server.GetEndPoint(1);
            Assert.Equal("http://localhost:8742/b", second.Uri);
            Assert.Same(second, server.GetEndPoint("http://localhost:8742/b"));
            Assert.Equal(1, server.GetEndPointIndex("http://localhost:8742/b"));
            // An index past the end or below zero yields null rather than throwing.
            Assert.Null(server.GetEndPoint(2));
            Assert.Null(server.GetEndPoint(-1));

            // The test expects this third endpoint to be rejected with one error, leaving Count at
            // 2 and the URI without an index.
            server.AddEndpoint(new WcfServerEndpoint { Uri = "http://localhost:8742/c" });
            Assert.Single(errors);
            Assert.Equal(2, server.Count);
            Assert.Equal(-1, server.GetEndPointIndex("http://localhost:8742/c"));

            // After the first endpoint goes, the second must still be the same instance when
            // looked up by its URI.
            server.RemoveEndpoint("http://localhost:8742/a");
            Assert.Equal(1, server.Count);
            Assert.Same(second, server.GetEndPoint("http://localhost:8742/b"));

            // COM creates each class by its own ProgId.
            Assert.NotEqual(Marshal.GenerateProgIdForType(typeof(WcfServer)), Marshal.GenerateProgIdForType(typeof(WcfServerEndpoint)));
        }

        [Fact]
        public void PublishesMetadata()
        {
            WcfServer server = NewServer("http://localhost:8743/a");
            server.MetadataUrl = "http://localhost:8744/meta";
            // An unusable URL is reported once, and the previous value stays.
            server.MetadataUrl = "::bad";
            Assert.Single(errors);
            Assert.Equal("http://localhost:8744/meta", server.MetadataUrl);
            server.Open();
            Assert.True(Answers("http://localhost:8744/meta"));
            server.Close();

            server = NewServer("http://localhost:8745/a");
            server.MetadataUrl = "http://localhost:8746/meta";
            // An empty URL is expected to turn publishing off, so nothing answers at the former
            // address after Open.
            server.MetadataUrl = "";
            server.Open();
            Assert.False(Answers("http://localhost:8746/meta"));
            server.Close();
        }

        [Fact]
        public void HandsMessageToItsEndpoint()
        {
            WcfServer server = NewServer("http://localhost:8747/a", "http://localhost:8747/b");
            List<string> seen = new List<string>();
            server.GetEndPoint(0).OnGetMessage += data => seen.Add("a");
            server.GetEndPoint(1).OnGetMessage += data =>
            {
                seen.Add("b");
                // The handler rewrites the shared document in place. The reply is that document's
                // markup after handling, so "<ping/>" comes back as "<pong />", the form
                // XmlDocument gives an empty element.
                data.loadXML(data.xml.Replace("ping", "pong"));
            };

            Assert.Equal("<pong />", Send("http://localhost:8747/b", "<ping/>"));
            // Only the handler of the addressed endpoint ran.
            Assert.Equal(new[] { "b" }, seen);
            Assert.Empty(errors);
        }

        [Fact]
        public void ReportsMessageWithNoHandler()
        {
            // No handler is attached, so the reply must not echo the input and must equal the
            // single error reported.
            NewServer("http://localhost:8748/a");
            string reply = Send("http://localhost:8748/a", "<ping/>");
            Assert.NotEqual("<ping />", reply);
            Assert.Equal(new[] { reply }, errors);
        }
    }
}
