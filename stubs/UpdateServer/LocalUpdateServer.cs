// Stand-in for the update server (README: "Stand-ins"): a plain HTTP server on 127.0.0.1 that serves the
// files of one folder (UpdInfo_L.txt, the zip it names, spp_updata/Update_APP.txt). DownloadManager reaches it
// when the preference Preference/DownloadServerURL is set to Url.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace Dortanex.PhotoPro.Stubs.UpdateServer
{
    public sealed class LocalUpdateServer : IDisposable
    {
        private readonly HttpListener m_listener = new HttpListener();
        private readonly string m_root;

        /// <summary>Server address without a trailing slash, e.g. http://127.0.0.1:40123</summary>
        public string Url { get; }

        /// <param name="root">folder whose files are served, by their path under it</param>
        /// <param name="port">0 takes a free port</param>
        public LocalUpdateServer(string root, int port = 0)
        {
            m_root = root;
            if (port == 0)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Url = "http://127.0.0.1:" + port;
            m_listener.Prefixes.Add(Url + "/");
            m_listener.Start();
            m_listener.BeginGetContext(serve, null);
        }

        private void serve(IAsyncResult ar)
        {
            HttpListenerContext context;
            try
            {
                context = m_listener.EndGetContext(ar);
                m_listener.BeginGetContext(serve, null);
            }
            catch (Exception)
            {
                return; // stopped
            }
            string path = Path.Combine(m_root, Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/'));
            using (HttpListenerResponse response = context.Response)
            {
                if (File.Exists(path))
                {
                    byte[] body = File.ReadAllBytes(path);
                    response.ContentLength64 = body.Length;
                    response.OutputStream.Write(body, 0, body.Length);
                }
                else
                {
                    response.StatusCode = 404;
                }
            }
        }

        public void Dispose()
        {
            m_listener.Close();
        }
    }
}
