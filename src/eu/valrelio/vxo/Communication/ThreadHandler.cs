/*
 * Pairs the HttpRequestHandler started by WebServer with the thread running its ProcessThread;
 * either may be null when startup failed.
 */
using System.Threading;

namespace eu.valrelio.vxo.Communication
{

    /// <summary>
    ///     Representation of class ThreadHandler
    /// </summary>
    public class ThreadHandler {
        public ThreadHandler(HttpRequestHandler workerHttpRequestHandler, Thread workerThread) {
            this.workerHttpRequestHandler = workerHttpRequestHandler;
            this.workerThread = workerThread;
        }

        public Thread workerThread { get; set; }
        public HttpRequestHandler workerHttpRequestHandler { get; set; }
    }
}
