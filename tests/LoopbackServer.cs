/*
 * Starts an HTTP listener on a free loopback port and answers every request from a background
 * thread with the string the supplied function returns, sent as UTF-8 JSON. Construction points
 * the SDK's API base environment variable at this listener, and Dispose clears it again, so an
 * instance owns that process-wide setting while it lives.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace DorviNix.Tests
{
    /// <summary>
    /// A loopback HTTP listener answering every request with the text the test computes, and the
    /// address setting pointed at it while it lives.
    /// </summary>
    public sealed class LoopbackServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly Thread thread;

        public LoopbackServer(Func<HttpListenerRequest, string> answer)
        {
            // Binding to port 0 lets the OS pick a free port; the probe is stopped so HttpListener
            // can take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Environment.SetEnvironmentVariable("DORVINIX_API_BASE", "http://127.0.0.1:" + port);
            thread = new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    // GetContext throws once Dispose closes the listener, which ends the loop and
                    // the thread.
                    try { context = listener.GetContext(); } catch (Exception) { return; }
                    // The answer function runs on this thread, so anything it writes, such as a
                    // captured variable, is set before the response is sent.
                    byte[] body = Encoding.UTF8.GetBytes(answer(context.Request));
                    context.Response.ContentType = "application/json; charset=utf-8";
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            }) { IsBackground = true };
            thread.Start();
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("DORVINIX_API_BASE", null);
            listener.Close();
        }
    }
}
