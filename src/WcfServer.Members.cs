/*
 * Implements the COM-facing server. It wraps one ServiceHost and keeps a list of WcfServerEndpoint
 * objects whose positions match the host description's endpoints. Failures are reported through
 * OnError rather than thrown to the COM caller. AddEndpoint and MetadataUrl change the host
 * description, which WCF reads when Open runs.
 */
using System;
using System.Navision.Wcf.Services;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;

namespace System.Navision.Wcf
{
    public sealed partial class WcfServer
    {
        [DispId(1)]
        public event COMInformationalEvent OnError;
        internal void FireOnError(string message)
        {
            if (OnError != null)
            {
                OnError(message);
            }
        }

        #region IWcfServer Members

        public int State
        {
            get
            {
                return (int)sh.State;
            }
        }

        public string MetadataUrl
        {
            get
            {
                return metadataUrl;
            }
            set
            {
                // Setting the current value again does nothing, so the behaviors are not rebuilt.
                if (metadataUrl != value)
                {
                    try
                    {
                        // Parsed before anything is removed, so a bad URI leaves the previous
                        // publishing as it was.
                        Uri url = string.IsNullOrEmpty(value) ? null : new Uri(value);

                        // Removes every ServiceMetadataBehavior. The i-- after RemoveAt stops the
                        // item that shifted into slot i from being skipped: with [A, Meta, B],
                        // Meta is removed at i=1, then i returns to 1 and B is checked.
                        for (int i = 0; i < sh.Description.Behaviors.Count; i++)
                        {
                            if (typeof(ServiceMetadataBehavior).FullName == sh.Description.Behaviors[i].GetType().FullName)
                            {
                                sh.Description.Behaviors.RemoveAt(i);
                                i--;
                            }
                        }

                        // A null or empty value leaves metadata publishing off, since the old
                        // behavior is already gone.
                        if (!string.IsNullOrEmpty(value))
                        {
                            ServiceMetadataBehavior sm = new ServiceMetadataBehavior();
                            sm.HttpGetEnabled = true;
                            sm.HttpGetUrl = url;
                            sh.Description.Behaviors.Add(sm);
                        }

                        // Stored only when every step succeeded; after an exception the previous
                        // value is kept.
                        metadataUrl = value;
                    }
                    catch (Exception ex)
                    {
                        FireOnError(ex.Message);
                    }
                }
            }
        }

        public void Open()
        {
            try
            {
                sh.Open();
            }
            catch (Exception ex)
            {
                FireOnError(ex.Message);
            }
        }

        public void Close()
        {
            // Only an opened host is closed; in any other state the call does nothing.
            if (sh.State == CommunicationState.Opened)
            {
                try
                {
                    sh.Close();
                }
                catch (Exception ex)
                {
                    FireOnError(ex.Message);
                }
            }
        }

        public void AddEndpoint(WcfServerEndpoint endpoint)
        {
            try
            {
                // Counts host endpoints, so a third add is reported through OnError and the
                // endpoint is not listed.
                if (sh.Description.Endpoints.Count >= 2)
                {
                    throw new Exception("Only 2 endpoints can be created in this demo.");
                }
                sh.AddServiceEndpoint(typeof(INavisionWcfService), new WSHttpBinding(), new Uri(endpoint.Uri));
            }
            catch (Exception ex)
            {
                FireOnError(ex.Message);
                return;
            }

            // Added after the host endpoint so both lists keep the same order, which the URI
            // lookups rely on.
            Endpoints.Add(endpoint);
        }

        public void RemoveEndpoint(string Uri)
        {
            int index = GetEndPointIndex(Uri);
            if (index > -1)
            {
                Endpoints.RemoveAt(index);
                // The same index is removed from both lists to keep them aligned.
                sh.Description.Endpoints.RemoveAt(index);
            }
        }

        public int Count
        {
            get
            {
                return Endpoints.Count;
            }
        }

        public WcfServerEndpoint GetEndPoint(int index)
        {
            // Out-of-range indexes, negatives included, return null instead of throwing.
            if (Endpoints.Count > index && index > -1)
            {
                return Endpoints[index];
            }
            return null;
        }

        public WcfServerEndpoint GetEndPoint(string Uri)
        {
            for (int i = 0; i < sh.Description.Endpoints.Count; i++)
            {
                if (sh.Description.Endpoints[i].Address.Uri.ToString() == Uri)
                {
                    return Endpoints[i];
                }
            }

            return null;
        }

        public int GetEndPointIndex(string Uri)
        {
            for (int i = 0; i < sh.Description.Endpoints.Count; i++)
            {
                if (sh.Description.Endpoints[i].Address.Uri.ToString() == Uri)
                {
                    return i;
                }
            }

            return -1;
        }

        #endregion
    }
}
