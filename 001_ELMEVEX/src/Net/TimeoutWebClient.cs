/*
 * WebClient whose requests use a timeout in milliseconds, 10000 (10 seconds) by default, read each
 * time a request is created, so a change affects the next request.
 */
using System;
using System.Net;

namespace ELMEVEX.Net
{
    public class TimeoutWebClient : WebClient
    {
        public int Timeout { get; set; }

        public TimeoutWebClient()
        {
            Timeout = 10*1000; //10 sec
        }

        public TimeoutWebClient(int timeout)
        {
            Timeout = timeout;
        }

        protected override WebRequest GetWebRequest(Uri address)
        {
            WebRequest request = base.GetWebRequest(address);
            request.Timeout = Timeout;
            return request;
        }
    }
}
