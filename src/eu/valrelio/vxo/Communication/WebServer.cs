using System;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using log4net;

namespace eu.valrelio.vxo.Communication
{

    /// <summary>
    ///     Representation of class WebServer
    /// </summary>
    public class WebServer {
        private static readonly ILog logger = LogManager.GetLogger("Communication");

        public ThreadHandler Server(int port) {
            HttpRequestHandler worker = null;
            Thread thread = null;

            try {
                // Binding to the loopback address means only processes on the same machine can
                // connect.
                IPAddress ipAddress = new IPAddress(new byte[] {127, 0, 0, 1});

                TcpListener listener = new TcpListener(ipAddress, port);
                // If the port is already in use, Start throws; the catch below leaves worker and
                // thread null.
                listener.Start();

                if (logger.IsDebugEnabled) {
                    logger.Debug("Web server started at: " + ipAddress.ToString() + ":" + port);
                }

                worker = new HttpRequestHandler(listener);
                // A new thread is a foreground thread, so it keeps the process alive until
                // ProcessThread returns.
                thread = new Thread(worker.ProcessThread);

                thread.Start();
            } catch (Exception e) {
                logger.Error("An error occured while creating server thread for http (port " + port + ")", e);
            }

            return new ThreadHandler(worker, thread);
        }

        /// <summary>
        /// Uses the built-in PFX password from SSLUtils, which matches the one used when SSLUtils
        /// creates the default certificate file.
        /// </summary>
        public ThreadHandler SslServer(int port, string certFilename) {
            return SslServer(port, certFilename, SSLUtils.InternalCertPass);
        }

        /// <param name="port"> Port. </param>
        /// <param name="certFilename"> X509. Filename  </param>
        public ThreadHandler SslServer(int port, string certFilename, string certPass) {
            HttpRequestHandler worker = null;
            Thread thread = null;

            try {
                // The certificate is loaded before the listener starts, so a missing file or wrong
                // password leaves the port unopened, and both worker and thread come back null.
                X509Certificate2  cert = new X509Certificate2 (certFilename, certPass);

                IPAddress ipAddress = new IPAddress(new byte[] {127, 0, 0, 1});

                TcpListener listener = new TcpListener(ipAddress, port);
                listener.Start();

                if (logger.IsDebugEnabled) {
                    logger.Debug("Web server started at: " + ipAddress.ToString() + ":" + port);
                }

                worker = new HttpRequestHandler(listener, cert);
                thread = new Thread(worker.ProcessThread);
                thread.Start();
            } catch (Exception e) {
                logger.Error("An error occured while creating server thread for https (port " + port + ")", e);
            }

            return new ThreadHandler(worker, thread);
        }


    }
}
