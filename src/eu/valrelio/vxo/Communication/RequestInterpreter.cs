/*
 * Turns a local request path into a ClientResponse by splitting it on slashes, answering a few
 * control requests directly and running a fetch, process and deliver round trip with a remote
 * server for all others. For a normal request, interprets resolves a client id and server URL,
 * posts to a "getCommand" URL through fetchCommandString, and deserializes the XML reply with
 * Serializer.FromXML. It then hands the command to processType, and if a result comes back,
 * serializes it and posts it through deliverResult to a "retrieveResult" URL. Any exception in
 * that round trip becomes a SCRIPT response that calls commonProcessError. Creating an instance
 * replaces the certificate validation callback that ServicePointManager uses for the whole
 * process.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Web;
using de.c1.valrelio.gwc.common.impl;
using eu.valrelio.vxo.Common;
using eu.valrelio.vxo.Communication.CommandProcessor;
using eu.valrelio.vxo.InternalClasses;
 
using log4net;
using MappedType = de.c1.valrelio.gwc.common.mapped.Type;

namespace eu.valrelio.vxo.Communication {
    /// <summary>
    ///     Representation of class RequestInterpreter
    /// </summary>
    public class RequestInterpreter {
        private static readonly ILog logger = LogManager.GetLogger("Communication");

        // Workaround for GetResource() == null which happens sometimes on register for custom funnel.
        private static string DUMMY_SCRIPT = "var anyValue = null;";
        public static string CHARSET = "UTF-8";
        public static string CONTENTTYPE = "multipart/form-data";
        /// <summary>
        /// Field names for the multipart body built in deliverResult; the clientId value is also
        /// the path segment that interprets treats as a client id request.
        /// </summary>
        public static String SERVER_ID_KEY = "serverId";
        private static String CLIENT_ID_KEY = "clientId";
        private static String RESULT_DATA_KEY = "result";


        /// <summary>
        /// The callback is process-wide, so it applies to every later HttpWebRequest in the
        /// process, not only to the requests made by this class.
        /// </summary>
        public RequestInterpreter() {
            ServicePointManager.ServerCertificateValidationCallback = ValidateServerCertificate;
        }

        /// <summary>
        /// Accepts the server certificate only when the platform reports no policy error, so an
        /// untrusted chain, a name mismatch or a missing certificate makes the TLS handshake fail.
        /// </summary>
        private static bool ValidateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors) {
            return sslPolicyErrors == SslPolicyErrors.None;
        }
        
     
        /// <summary>
        /// Expects type/typeName/user/httpSessionId/serverId/jobId, optionally followed by clientId
        /// and a Base64 server URL, and then by Base64 user and password. Example:
        /// "/t/X/u/sess/srv/42,7" becomes 6 segments with typeName "X" and jobId "42".
        /// </summary>
        public ClientResponse interprets(string requestUri) {
            // Only one leading slash is removed; a trailing slash adds an empty segment and so
            // changes the count that the switch checks.
            if (requestUri.StartsWith("/")) {
                requestUri = requestUri.Remove(0, 1);
            }

            string[] parts = requestUri.Split('/');
            int numberOfParts = parts.Length;
            switch (numberOfParts) {
                // The Heartbeat, StopHttpServer, DummyScript and clientId requests need only the
                // first two segments; every other type reads segments up to index 5.
                case 3:
                case 6:
                case 8:
                case 10:
                    string type = parts[0];
                    string typeName = parts[1];

                    // typeName is compared, case-sensitively, with the name of the enum member.
                    if (MappedType.Heartbeat.ToString().Equals(typeName)) {
                        // Heartbeat.
                        return new ClientResponse(InternalStates.Heartbeat);
                    }
                    if (MappedType.StopHttpServer.ToString().Equals(typeName)) {
                        // Stop HttpServer.
                        return new ClientResponse(InternalStates.StopHttpServer);
                    }
                    if (MappedType.DummyScript.ToString().Equals(typeName)) {
                        // DummyScript, for workarounds.
                        ClientResponse dummyResponse = new ClientResponse(InternalStates.Undefined);
                        dummyResponse.setResponseText(DUMMY_SCRIPT);
                        return dummyResponse;
                    }
                    // A client id request returns an Undefined response with no text set.
                    if (CLIENT_ID_KEY.Equals(typeName)) {
                        // Request for clientID.
                        return new ClientResponse(InternalStates.Undefined);
                    }
                    string user = parts[2];
                    string httpSessionId = parts[3];
                    string serverId = parts[4];
                    // Only the text before the first comma of the sixth segment is the job id, so
                    // "42,7" gives "42"; a segment with no comma is used whole.
                    string jobId = parts[5].Split(',')[0];
                    string clientIdValue = null;
                    string serverUrlValue = null;
                    // With 8 or 10 segments, the client id and the decoded server URL are read;
                    // with 6 segments both stay null.
                    if (numberOfParts == 8 || numberOfParts == 10) {
                        clientIdValue = parts[6];
                        serverUrlValue = CommonUtils.FromBase64String(parts[7]);
                    }
                    string basicAuthUsername = null;
                    string basicAuthPassword = null;
                    // Only a 10-segment path carries the Base64-encoded basic-auth pair, which is
                    // decoded here.
                    if (numberOfParts == 10) {
                        basicAuthUsername = CommonUtils.FromBase64String(parts[8]);
                        basicAuthPassword = CommonUtils.FromBase64String(parts[9]);
                    }

                    if (logger.IsDebugEnabled) {
                        logger.Debug("type = " + typeName);

                        logger.Debug("user = " + user);
                        logger.Debug("httpSessionId = " + httpSessionId);
                        logger.Debug("serverId = " + serverId);
                        logger.Debug("jobId = " + jobId);
                        // Undefined and Response types don't have a HTTP-client yet.
                        if (numberOfParts == 8 || numberOfParts == 10) {
                            logger.Debug("tempClientId = " + clientIdValue);
                            logger.Debug("tempServerUrl = " + serverUrlValue);
                        }

                        if (numberOfParts == 10) {
                            logger.Debug("basicAuthUsername = " + basicAuthUsername);
                            // The password is never written to the log, only "***" when one is
                            // present.
                            logger.Debug("basicAuthPassword = " + (basicAuthPassword == null ? "" : "***"));
                        }
                    }
                    
                    // Create client response.
                    ClientResponse cr;
                    try {
                        // Default outcome: a SCRIPT response carrying the dummy script. The same
                        // object is passed to the command processor below.
                        cr = new ClientResponse(InternalStates.SCRIPT);
                        cr.setResponseText(DUMMY_SCRIPT);

                        string clientIdUsed = null;
                        string serverUrlUsed = null;

                        // Undefined and Response types don't have a HTTP-client yet.
                        if (MappedType.Undefined.ToString().Equals(typeName)) {
                            clientIdUsed = "undefined";
                            serverUrlUsed = serverUrlValue;
                        } else if (MappedType.Response.ToString().Equals(typeName)) {
                            clientIdUsed = clientIdValue;
                            serverUrlUsed = serverUrlValue;
                        } else {
                            clientIdUsed = MachineIdentificator.MachineToken();
                            serverUrlUsed = OnlineClient.getServerUrl(httpSessionId);
                            // An unknown session ends the request at once with an alert script,
                            // without contacting the server.
                            if (serverUrlUsed == null) {
                                string msg = "alert('Invalid session');";
                                if (logger.IsErrorEnabled) {
                                    logger.Error(msg);
                                }
                                cr = new ClientResponse(InternalStates.SCRIPT);
                                cr.setResponseText(msg);
                                return cr;
                            }
                        }
                       
                        string getCommandRequestUrl = CommandUtils.CreateRequestURL(serverUrlUsed, "getCommand", user, jobId);
                        string cmdStr = fetchCommandString(getCommandRequestUrl, clientIdUsed, serverId, httpSessionId);

                        // An empty body is turned into an exception so the catch below reports it
                        // the same way as any other failure.
                        if (String.IsNullOrEmpty(cmdStr))
                            throw new Exception("Received empty response body from server with URL:\n" + getCommandRequestUrl);

                        if (logger.IsDebugEnabled)
                            logger.Debug(cmdStr);

                        // FromXML runs the incoming XSLT before deserializing, so a malformed
                        // reply also surfaces here as an exception.
                        CommandImpl cmd = Serializer.FromXML(cmdStr);

                        // parts[0] becomes the processor's client argument, and requestUri is the
                        // path without its leading slash.
                        CommandResultWrapper crw = processType(cmd, cr, type, requestUri, user, httpSessionId, serverId, jobId);
                        // A null CommandResult means nothing is posted back, and cr is returned as
                        // the processor left it.
                        if (crw.CommandResult != null) {
                            string cmdResultUrl, cmdResultClientIdValue;
                            
                            cmdResultUrl = CommandUtils.CreateRequestURL(serverUrlUsed, "retrieveResult", user, jobId);

                            // Response types don't have a HTTP-client yet.
                            if (MappedType.Response.ToString().Equals(typeName)) {
                                cmdResultClientIdValue = clientIdValue;
                            } else {
                                cmdResultClientIdValue = MachineIdentificator.MachineToken();
                            }

                            string xml = Serializer.ToXML(crw);

                            if (logger.IsDebugEnabled) {
                                logger.Debug(xml);
                                logger.Debug("Result request length: " + xml.Length);
                            }

                            // The reply body is not used here; only an exception from the post
                            // changes the outcome, and it goes to the catch.
                            deliverResult(cmdResultUrl, cmdResultClientIdValue, serverId, xml, httpSessionId);

                        }
                    } catch (Exception e) {
                        // Each exception from the round trip, including the CommunicationException
                        // from processType and the WebException from the HTTP helpers, ends here.
                        // The fixed prefix plus the exception message is
                        // JavaScript-string-encoded, so quotes and newlines are escaped inside the
                        // single-quoted argument.
                        String msg = "Outlook Add-In: Fehler bei der Verarbeitung der Aktion.\n\n";
                        logger.Error(msg, e);
                        msg += e.Message;
                        cr = new ClientResponse(InternalStates.SCRIPT);
                        cr.setResponseText("commonProcessError('" + HttpUtility.JavaScriptStringEncode(msg) + "');");
                        return cr;
                    }
                    return cr;
                default:
                    // Any other segment count yields a SCRIPT response whose text is this plain
                    // message rather than a script call.
                    string errorMsg = "Invalid URI: Expected path-depth = 3, 6, 8 or 10. Yours is " + numberOfParts + " detail: '" + requestUri + "'.";
                    if (logger.IsErrorEnabled) {
                        logger.Error(errorMsg);
                    }
                    ClientResponse cRes = new ClientResponse(InternalStates.SCRIPT);
                    cRes.setResponseText(errorMsg);
                    return cRes;
            }
        }

        /// <summary>
        /// Posts clientId and serverId as a form-encoded body and returns the whole response body
        /// decoded as UTF-8. The values are put into the body as given.
        /// </summary>
        private string fetchCommandString(string url, string clientIdValue, string serverIdValue, string httpSessionId) {

            // Create the request.

            HttpWebRequest request = CommandUtils.CreateHttpWebRequest(url, "POST", httpSessionId);
            request.ContentType = "application/x-www-form-urlencoded; charset=utf-8";
            
            string postData = "clientId={0}&serverId={1}";
            byte[] byteArray = System.Text.Encoding.UTF8.GetBytes(String.Format(postData, clientIdValue, serverIdValue));
            
            using (Stream requestStream = request.GetRequestStream()) {
                requestStream.Write(byteArray, 0, byteArray.Length);
            }

            // Send the request and read the response.

            using (HttpWebResponse response = (HttpWebResponse) request.GetResponse()) {
                HttpStatusCode statusCode = response.StatusCode;

                // GetResponse already throws for 4xx and 5xx statuses; this check also rejects
                // other codes such as 204 before the body is read.
                if (HttpStatusCode.OK != statusCode) {
                    throw new WebException("Error occured on server-side while fetching pending command.\nURL: " + url
                        + "\nStatusCode: " + statusCode + "\nStatusText: " + response.StatusDescription);
                }

                using (StreamReader reader = new StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8)) {
                    return reader.ReadToEnd();
                }
            }
        }

        /// <summary>
        /// Works in two steps, each with its own handler: looking up the processor for the
        /// command's type, then running it. Both failures are logged and rethrown as
        /// CommunicationException with different message ids, so an unsupported type can be told
        /// apart from a failed run.
        /// </summary>
        public CommandResultWrapper processType(CommandImpl cmd, ClientResponse cr, string client, string requestUri, string user, string httpSessionId, string serverId, string jobId) {
            string logMsg = "Processing command for type: '" + cmd.getType() + "' ";
            if (logger.IsDebugEnabled) {
                logger.Debug(logMsg + "...");
            }

            ICommandProcessor cp = null;
            try {
                cp = CommandProcessorMapper.Get(cmd.getType());
            } catch (Exception e) {
                logger.Error("Command processor for command type '" + cmd.getType() + "' is not supported.", e);
                throw new CommunicationException(Consts.MessageID.CP_PROCESSOR_NOT_SUPPORTED_ERROR, e);
            }

            try {
                // The argument order here must match the constructor of CommandParameters: client,
                // requestUri, user, httpSessionId, serverId, jobId.
                CommandParameters cmdParams = new CommandParameters(client, requestUri, user, httpSessionId, serverId, jobId);
                return cp.process(cmd, cr, cmdParams);
            } catch (Exception e) {
                logger.Error(logMsg + "failed.", e);
                throw new CommunicationException(Consts.MessageID.CP_PROCESSING_COMMAND_ERROR, e);
            }            
        }
        
        /// <summary>
        /// Posts clientId, serverId and the result XML, in that order, as multipart/form-data
        /// fields and returns the response body as text. The result stays "" if the body is empty.
        /// </summary>
        public string deliverResult(string url, string clientId, string serverId, string xml, string httpSessionId) {
            string response = "";
            
            HttpWebRequest request = CommandUtils.CreateHttpWebRequest(url, "POST", httpSessionId);
            // A new GUID is the boundary for each call: "--" plus the GUID opens each part, and
            // the same line with a trailing "--" closes the body.
            string boundary = Guid.NewGuid().ToString();
            request.Headers.Add("Accept-Language", "de,en-us;q=0.7,en;q=0.3");
            request.PreAuthenticate = true;
            request.ContentType = string.Format("multipart/form-data;boundary={0}", boundary);
            string header = string.Format("--{0}", boundary);
            string footer = header + "--";
            StringBuilder contents = new StringBuilder();
            appendFormDataPart(contents, header, CLIENT_ID_KEY, clientId);
            appendFormDataPart(contents, header, SERVER_ID_KEY, serverId);
            appendFormDataPart(contents, header, RESULT_DATA_KEY, xml);

            // The leading CRLF sits after the CRLF that ended the last part, so a blank line comes
            // before the closing boundary.
            contents.Append("\r\n" + footer + "\r\n");

            byte[] byteContents = Encoding.UTF8.GetBytes(contents.ToString());
            // ContentLength must be the UTF-8 byte count, not the character count, because
            // non-ASCII text in the XML takes more than one byte per character.
            request.ContentLength = byteContents.Length;

            using (Stream requestStream = request.GetRequestStream()) {
                requestStream.Write(byteContents, 0, byteContents.Length);
                requestStream.Flush();
                // The stream is closed before GetResponse so the upload is complete when the
                // response is requested.
                requestStream.Close();
                using (HttpWebResponse webResponse = (HttpWebResponse) request.GetResponse()) {
                    HttpStatusCode statusCode = webResponse.StatusCode;
                    if (logger.IsDebugEnabled) {
                        logger.Debug("Result response: " + statusCode);
                    }

                    if (HttpStatusCode.OK != statusCode) {
                        throw new WebException("Error occured on server-side while sending results.\nURL: " + url
                                               + "\nStatusCode: " + statusCode
                                               + "\nStatusText: " + webResponse.StatusDescription);
                    }
                    // No encoding is given, so the reader defaults to UTF-8 unless the body starts
                    // with a byte order mark.
                    using (StreamReader srRes = new StreamReader(webResponse.GetResponseStream())) {
                        response = srRes.ReadToEnd();
                    }
                }
            }


           

            logger.Debug("deliverResult ret = " + response);

            return response;
        }

        /// <summary>
        /// Appends one part: the boundary line, a Content-Disposition header with no space after
        /// the colon, a blank line, the content and a CRLF. Example: name "serverId" with content
        /// "s1" gives "--b", "Content-Disposition:form-data;name=\"serverId\"", "", "s1" as
        /// CRLF-ended lines.
        /// </summary>
        private static void appendFormDataPart(StringBuilder contents, string header, string formDataPartName,
            string content) {
            contents.Append(header);
            contents.Append("\r\n");
            contents.Append("Content-Disposition:form-data;name=\"" + formDataPartName + "\"\r\n");
            contents.Append("\r\n");
            contents.Append(content);
            contents.Append("\r\n");

        }
    }
}
