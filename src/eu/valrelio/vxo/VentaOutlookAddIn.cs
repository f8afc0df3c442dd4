/*
 * Start first points log4net at the log4net.config beside the add-in's assembly. It then calls
 * OutlookHelper.checkOutlookHelper, and passes the path SSLUtils returns to the HTTPS server as
 * its certificate file. It keeps the ThreadHandler of the HTTP and HTTPS servers it starts. Stop
 * stops each handler's request worker and waits for its thread.
 */
using System.IO;
using eu.valrelio.vxo.Communication;
using eu.valrelio.vxo.Config;
using log4net.Config;

namespace eu.valrelio.vxo
{
    /// <summary>
    /// The add-in as Outlook loads it: Start when Outlook starts, Stop when it shuts down.
    /// </summary>
    public class VentaOutlookAddIn
    {
        public ThreadHandler HttpServer { get; private set; }
        public ThreadHandler HttpsServer { get; private set; }

        public void Start(int httpPort, int httpsPort)
        {
            XmlConfigurator.Configure(new FileInfo(Path.Combine(Path.GetDirectoryName(typeof(VentaOutlookAddIn).Assembly.Location), "log4net.config")));
            OutlookHelper.checkOutlookHelper(null);
            string certFile = SSLUtils.CheckAndCreateSelfSignedCertificate();
            WebServer webServer = new WebServer();
            HttpServer = webServer.Server(httpPort);
            HttpsServer = webServer.SslServer(httpsPort, certFile);
        }

        public void Stop()
        {
            foreach (ThreadHandler server in new[] { HttpServer, HttpsServer })
            {
                // Either server is null when Start threw before setting it or never ran, so Stop
                // skips it rather than failing.
                if (server != null && server.workerHttpRequestHandler != null)
                {
                    server.workerHttpRequestHandler.Stop();
                    server.workerThread.Join();
                }
            }
        }
    }
}
