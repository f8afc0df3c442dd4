/*
 * Runs a minimal blocking HTTP/1.1 server on a TcpListener. ProcessThread loops on AcceptTcpClient
 * and queues each connection to the thread pool. There Process optionally wraps the stream in TLS,
 * reads the request line, skips the headers and answers with the text from RequestInterpreter.
 * Each connection carries one request and is closed after the answer. When the interpreter returns
 * StopHttpServer, the handler stops its own listener, which makes the waiting AcceptTcpClient
 * throw and ends ProcessThread.
 */
using System;
using System.IO;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using eu.valrelio.vxo.Common;
using eu.valrelio.vxo.InternalClasses;
using log4net;

namespace eu.valrelio.vxo.Communication {
    /// <summary>
    ///     Accepts the browser's requests on the listener it is given (over TLS when it holds a
    ///     certificate), hands their path to the RequestInterpreter and answers with its text.
    /// </summary>
    public class HttpRequestHandler {
        private static readonly ILog logger = LogManager.GetLogger("Communication");

        private readonly TcpListener listener;
        private readonly X509Certificate2 cert;

        public HttpRequestHandler(TcpListener listener) : this(listener, null) {
        }

        public HttpRequestHandler(TcpListener listener, X509Certificate2 cert) {
            this.listener = listener;
            this.cert = cert;
        }

        /// <summary>
        /// Blocks its thread until the listener is stopped; the listener must already be started,
        /// or AcceptTcpClient throws at once and the loop ends.
        /// </summary>
        public void ProcessThread() {
            try {
                while (true) {
                    TcpClient client = listener.AcceptTcpClient();
                    // Each connection is handled on a pool thread so a slow client does not hold
                    // up further accepts; client is declared inside the loop, so each lambda
                    // captures its own connection.
                    ThreadPool.QueueUserWorkItem(state => Process(client));
                }
            } catch (Exception e) {
                // Stop() ends AcceptTcpClient with an exception.
                logger.Debug("Web server stopped: " + e.Message);
            }
        }

        public void Stop() {
            listener.Stop();
        }

        private void Process(TcpClient client) {
            try {
                // Disposing the client at the end closes the connection, also on the early return
                // below.
                using (client) {
                    Stream stream = client.GetStream();
                    if (cert != null) {
                        SslStream sslStream = new SslStream(stream, false);
                        // Server-side TLS handshake with the certificate, asking for no client
                        // certificate; a failed handshake throws and is logged by the catch below.
                        sslStream.AuthenticateAsServer(cert);
                        stream = sslStream;
                    }
                    // The body is never read, so any data sent after the headers is ignored.
                    StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                    string requestLine = reader.ReadLine();
                    // Consumes header lines up to the blank line that ends them, or up to the end
                    // of the stream.
                    while (!string.IsNullOrEmpty(reader.ReadLine())) {
                        // headers are not needed
                    }
                    if (requestLine == null) {
                        return;
                    }
                    // Takes the request target and drops the query string: "GET /a/b?x=1 HTTP/1.1"
                    // gives "/a/b". A line without a space throws IndexOutOfRangeException, which
                    // the catch logs.
                    string path = requestLine.Split(' ')[1].Split('?')[0];
                    ClientResponse response = new RequestInterpreter().interprets(path);
                    string text = response.getResponseText();
                    // An Undefined response without text is answered with the machine token
                    // instead.
                    if (text == null && response.getState() == InternalStates.Undefined) {
                        text = MachineIdentificator.MachineToken();
                    }
                    byte[] body = Encoding.UTF8.GetBytes(text ?? "");
                    // Every answer has status 200; the HTML state picks text/html and all others
                    // application/javascript. Content-Length counts the UTF-8 bytes, not the
                    // characters.
                    string header = "HTTP/1.1 200 OK\r\nContent-Type: " + (response.getState() == InternalStates.HTML ? "text/html" : "application/javascript")
                                    + "; charset=UTF-8\r\nContent-Length: " + body.Length
                                    + "\r\nCache-Control: no-cache\r\nAccess-Control-Allow-Origin: *\r\nConnection: close\r\n\r\n";
                    byte[] head = Encoding.ASCII.GetBytes(header);
                    stream.Write(head, 0, head.Length);
                    stream.Write(body, 0, body.Length);
                    stream.Flush();
                    stream.Close();
                    // The listener is stopped only after the answer is written, so the client that
                    // asked for the stop still receives its reply.
                    if (response.getState() == InternalStates.StopHttpServer) {
                        Stop();
                    }
                }
            } catch (Exception e) {
                logger.Error("Processing of request failed.", e);
            }
        }
    }
}
