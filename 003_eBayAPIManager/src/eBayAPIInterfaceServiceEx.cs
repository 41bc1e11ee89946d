using System;
using System.Net;
using System.Linq;
using eBayAPIManager.ebaySvc;

namespace eBayAPIManager
{
    /// <summary>
    /// Keeps one HttpWebRequest for each instance, so callers can set headers before the SOAP call
    /// is made; each call sends a copy of it.
    /// </summary>
    public class eBayAPIInterfaceServiceEx : eBayAPIInterfaceService
    {
        public readonly HttpWebRequest request;

        public eBayAPIInterfaceServiceEx(string requestURL)
        {
            // The base virtual is called during construction while request is still null, so the
            // override falls through to the base implementation.
            request = (HttpWebRequest) GetWebRequest(new Uri(requestURL));
        }

        protected override WebRequest GetWebRequest(Uri uri)
        {
            // Once built, every call on this instance gets a copy of the request object, as an
            // HttpWebRequest can be sent only once.
            if (request != null)
            {
                return StoredWebRequest.CopyTo(request, base.GetWebRequest(request.RequestUri));
            }

            return base.GetWebRequest(uri);
        }

        protected override WebResponse GetWebResponse(WebRequest request)
        {
            return base.GetWebResponse(request);
        }

        public void SetHeader(string name, string value)
        {
            // Removing first makes sure the header holds exactly one value, since Add would
            // otherwise append to it.
            if (request.Headers.AllKeys.Contains(name))
            {
                request.Headers.Remove(name);
            }
            request.Headers.Add(name, value);
        }
    }
}
