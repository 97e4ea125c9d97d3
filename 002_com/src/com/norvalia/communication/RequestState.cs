/*
 * Groups what one attempt needs: the web request, its response and response stream, the read
 * buffer, the request body, the time-out signal, and the ApiConnector that owns it.
 */
using System.IO;
using System.Net;
using System.Threading;

namespace com.norvalia.communication
{
    /// <summary>
    /// What one ApiConnector attempt carries through its asynchronous callbacks.
    /// </summary>
    internal class RequestState
    {
        public HttpWebRequest request;
        public WebResponse response;
        public Stream streamResponse;
        public byte[] BufferRead;
        public MemoryStream requestData;
        public ManualResetEvent TimeOutResetEvent;
        public ApiConnector transport;

        public RequestState(ApiConnector transport)
        {
            this.transport = transport;
        }

        /// <summary>
        /// Closes the response stream before the response and drops the buffers. Closed members are
        /// set to null, so a second call does nothing. The web request and the time-out event are
        /// kept.
        /// </summary>
        public void ReleaseResource()
        {
            if (streamResponse != null)
            {
                streamResponse.Close();
                streamResponse = null;
            }
            if (response != null)
            {
                response.Close();
                response = null;
            }
            requestData = null;
            BufferRead = null;
        }
    }
}
