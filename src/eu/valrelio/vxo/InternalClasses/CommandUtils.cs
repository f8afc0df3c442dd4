/*
 * Helpers for talking to the server and preparing command data. RetrieveFile and SendFile find the
 * server URL through OnlineClient by HTTP session id. They build a "cmd/..." address with
 * CreateRequestURL and a request with CreateHttpWebRequest, which sends that id as the JSESSIONID
 * cookie. RetrieveFile saves a download into the temp folder; SendFile posts a local file as
 * multipart form data. PickFile shows a file dialog on its own thread, and the remaining methods
 * turn DTO entry arrays into a dictionary or object arrays into typed arrays.
 */
using System;
using System.Net;
using System.Threading;
using System.Text;
using System.IO;
using System.Collections.Generic;
using System.Web;
using System.Windows.Forms;

using log4net;

using de.c1.valrelio.jxo.core;
using de.c1.valrelio.gwc.common.impl;

namespace eu.valrelio.vxo.InternalClasses
{
    public class CommandUtils
    {
        static readonly ILog logger = LogManager.GetLogger( "Communication" );

        private static string NAME_J_SESSION_ID = "JSESSIONID";

        public static string RetrieveFile( string documentId, string user, string jobId, string httpSessionId )
        {
            // The address ends in "cmd/getFile/{user}/{jobId}/{documentId}". An unknown session id
            // makes getServerUrl return null, which throws in CreateRequestURL. GetResponse throws
            // WebException for error status codes.
            String requestURL = CommandUtils.CreateRequestURL( OnlineClient.getServerUrl( httpSessionId ), "getFile", user, jobId, documentId );
            HttpWebRequest httpWebRequest = CommandUtils.CreateHttpWebRequest( requestURL, "GET", httpSessionId );

            HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();

            String contentDisposition = httpWebResponse.GetResponseHeader( "Content-disposition" );
            if ( logger.IsDebugEnabled )
            {
                logger.Debug( "Content-Disposition: " + contentDisposition );
            }
            // A missing or empty Content-disposition header means no file: the response is closed
            // and null returned, which pickFile passes on as the template filename.
            if ( contentDisposition == null || contentDisposition.Length == 0 )
            {
                if ( logger.IsDebugEnabled )
                {
                    logger.Debug( "No file received. Skipping process." );
                }
                httpWebResponse.Close();
                return null;
            }
            // Takes the text after "attachment;filename=", strips quotes and URL-decodes it:
            // attachment;filename="Plan%20A.pdf" gives "Plan A.pdf". Without that marker IndexOf
            // returns -1, and the substring starts at index 19 of the header.
            String filename = HttpUtility.UrlDecode( contentDisposition.Substring( contentDisposition.IndexOf( "attachment;filename=" ) + "attachment;filename=".Length ).Replace( "\"", "" ) );
            if ( logger.IsDebugEnabled )
            {
                logger.Debug( "Filename: " + filename );
            }
            Stream inputStream = httpWebResponse.GetResponseStream();

            // Keeping only the last path part stores the file directly in the temp folder; empty,
            // "." and ".." are refused with IOException.
            String localName = Path.GetFileName( filename );
            if ( String.IsNullOrEmpty( localName ) || localName == "." || localName == ".." )
            {
                httpWebResponse.Close();
                throw new IOException( "Invalid filename received: " + filename );
            }
            // FileMode.Create overwrites an existing temp file of the same name, so two downloads
            // with one name share a path.
            String outputFilename = Path.GetTempPath() + localName;
            if ( logger.IsDebugEnabled )
            {
                logger.Debug( "Using target path: " + outputFilename );
            }
            using ( inputStream )
            using ( FileStream outputStream = new FileStream( outputFilename, FileMode.Create ) )
            {
                CopyStream( inputStream, outputStream );
            }

            return outputFilename;
        }

        /// <summary>
        /// Copies in 1024-byte chunks until Read returns 0, then flushes and closes both streams;
        /// the caller's using blocks dispose them again, which Stream permits.
        /// </summary>
        private static void CopyStream( Stream inputStream, Stream outputStream )
        {
            byte[] buffer = new byte[1024];
            int bytesRead = -1;
            // Simple do/while loop to read from stream until
            // no bytes are returned
            bytesRead = inputStream.Read( buffer, 0, buffer.Length );
            while ( bytesRead > 0 )
            {
                // Write data from the stream to the file
                outputStream.Write( buffer, 0, bytesRead );

                // Read the next line from the input stream
                bytesRead = inputStream.Read( buffer, 0, buffer.Length );
            }

            // Flush the data from the buffer to the actual file
            outputStream.Flush();

            // Close the Input and Output streams
            inputStream.Close();
            outputStream.Close();
        }

        public static string SendFile( string filename, string user, string httpSessionId, string serverId, string jobId, string contentType )
        {
            var responseText = string.Empty;

            // The content type travels Base64-encoded as the last path element: "text/plain"
            // becomes "dGV4dC9wbGFpbg==", giving
            // "cmd/retrieveFile/{user}/{jobId}/dGV4dC9wbGFpbg==".
            String requestURL = CommandUtils.CreateRequestURL( OnlineClient.getServerUrl( httpSessionId ), "retrieveFile", user, jobId, Convert.ToBase64String( Encoding.UTF8.GetBytes( contentType ) ) );
            HttpWebRequest request = CommandUtils.CreateHttpWebRequest( requestURL, "POST", httpSessionId );

            //分界信息
            string boundary = Guid.NewGuid().ToString();

            request.Headers.Add( "Accept-Language", "de,en-us;q=0.7,en;q=0.3" );
            request.PreAuthenticate = true;
            // The GUID boundary here must match the one written into the body, which is a single
            // part followed by the closing "--boundary--" line.
            request.ContentType = string.Format( "multipart/form-data;boundary={0}", boundary );

            //分割线开始分界信息      
            string partBoundaryString = string.Format( "--{0}", boundary );
            string partBoundaryEndingString = partBoundaryString + "--";

            // The whole local path, URL-encoded, serves as both field name and file name:
            // "C:\tmp\a b.msg" becomes "C%3a%5ctmp%5ca+b.msg".
            var encodedFilename = HttpUtility.UrlEncode( filename );

            //文件头
            StringBuilder fileHead = new StringBuilder();
            fileHead.Append( partBoundaryString );
            fileHead.Append( "\r\n" );
            fileHead.Append( "Content-Disposition:form-data;name=\"" + encodedFilename + "\";filename=\"" + encodedFilename + "\"" + "\r\n" );
            fileHead.Append( "Content-Type: " + contentType + "\r\n" );
            fileHead.Append( "\r\n" );

            //文件尾
            string fileFoot = "\r\n" + partBoundaryEndingString + "\r\n";

            //发送文件数据
            byte[] fileHeadData = Encoding.UTF8.GetBytes( fileHead.ToString() );
            byte[] fileFootData = Encoding.UTF8.GetBytes( fileFoot );

            //copy file to TEMP directory
            string tempfile = Path.GetTempPath() + Guid.NewGuid().ToString() + ".tmp";
            // The upload reads a temporary copy, and finally deletes it even when copying, reading
            // or sending fails; File.Delete does not throw when the copy was never made.
            try
            {
                File.Copy( filename, tempfile );

                //这里读取tempfile而不是filename，因为无法打开正被OutLook使用的Email附件文件
                using ( FileStream fileStream = new FileStream( tempfile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite ) )
                {
                    //读取文件
                    byte[] fileData = new byte[fileStream.Length];
                    fileStream.Read( fileData, 0, fileData.Length );

                    //总长度
                    request.ContentLength = fileHeadData.Length + fileData.Length + fileFootData.Length;

                    // The ContentLength set just before must equal the exact sum of head, file and
                    // foot bytes, and must be set before the request stream opens.
                    using ( Stream requestStream = request.GetRequestStream() )
                    {
                        //发文件头
                        requestStream.Write( fileHeadData, 0, fileHeadData.Length );

                        //发文件内容
                        requestStream.Write( fileData, 0, fileData.Length );

                        //发文件尾
                        requestStream.Write( fileFootData, 0, fileFootData.Length );

                        requestStream.Flush();
                        requestStream.Close();

                        //获取返回值
                        using ( WebResponse response = request.GetResponse() )
                        {
                            using ( var reader = new StreamReader( response.GetResponseStream() ) )
                            {
                                responseText = reader.ReadToEnd();
                            }
                        }
                    }
                }
            }
            finally
            {
                File.Delete( tempfile );
            }
            // Returns the response body as text; any failure propagates after the temp copy is
            // removed.
            return responseText;
        }

        public static HttpWebRequest CreateHttpWebRequest( string url, string method, string sessionId )
        {
            Uri uri = new Uri( url );

            // SecurityProtocol is a process-wide setting, so this limits every later HTTPS
            // connection in the process to TLS 1.1 and 1.2.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

            CookieContainer requestCookieContainer = new CookieContainer();
            // The cookie is scoped to the URL's host and path. The request also gets a 30 second
            // timeout and the system proxy with the user's default credentials.
            Cookie cookie = new Cookie( NAME_J_SESSION_ID, sessionId, uri.LocalPath, uri.Host );
            requestCookieContainer.Add( cookie );

            HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create( uri );
            webRequest.Method = method; // "GET" or "POST"
            webRequest.Timeout = 30 * 1000;
            webRequest.CookieContainer = requestCookieContainer;
            webRequest.Proxy = WebRequest.GetSystemWebProxy();
            webRequest.Proxy.Credentials = CredentialCache.DefaultCredentials;

            return webRequest;
        }

        public static string CreateRequestURL( string serverUrl, string functionName, string user, string jobId )
        {
            return CreateRequestURL( serverUrl, functionName, user, jobId, null );
        }

        /// <summary>
        /// Example: function "getFile", user "u1", job "7", extra "42" gives "cmd/getFile/u1/7/42".
        /// A server URL containing "{0}" has that path formatted into it, so any other brace in it
        /// throws FormatException. Otherwise the path is appended with no separator, so the server
        /// URL must end in '/'.
        /// </summary>
        public static string CreateRequestURL( string serverUrl, string functionName, string user, string jobId, string additionalPathElements )
        {
            StringBuilder sb = new StringBuilder();
            sb.Append( "cmd/" ).Append(
                    functionName ).Append( "/" ).Append( user ).Append( "/" ).Append( jobId );
            if ( !string.IsNullOrEmpty( additionalPathElements ) )
            {
                sb.Append( "/" ).Append( additionalPathElements );
            }

            StringBuilder retVal = new StringBuilder();
            if ( serverUrl.Contains( "{0}" ) )
            {
                retVal.Append( string.Format( serverUrl, sb ) );
            }
            else
            {
                retVal.Append( serverUrl ).Append( sb );
            }
            string requestUrl = retVal.ToString();
            logger.Debug( "Generated request url: " + requestUrl );
            return requestUrl;
        }

        /// <summary>
        /// Dialogs need a single-threaded apartment, so the dialog runs on a new STA thread and
        /// Join blocks the caller until it closes. FilterIndex 2 preselects the second pair in the
        /// filter; with "Text|*.txt|All|*.*" that is the All entry. Cancel or an empty choice
        /// returns null.
        /// </summary>
        public static string PickFile( string title, string filter )
        {
            string file = null;

            Thread thread = new Thread( new ThreadStart( delegate
                {
                    OpenFileDialog dialog = new OpenFileDialog();
                    dialog.Title = title;
                    dialog.Filter = filter;
                    dialog.FilterIndex = 2;
                    dialog.RestoreDirectory = true;

                    if ( dialog.ShowDialog() == DialogResult.OK )
                    {
                        if ( !String.IsNullOrEmpty( dialog.FileName ) )
                        {
                            file = dialog.FileName;
                        }
                    }
                } ) );

            thread.SetApartmentState( ApartmentState.STA );
            thread.Start();
            thread.Join();
            return file;
        }

        /// <summary>
        /// A repeated key throws ArgumentException and a null key ArgumentNullException; a null
        /// array throws at Length.
        /// </summary>
        public static Dictionary<object, object> GetDictionary( DTOMapCommonEntry[] dtoMapCommonEntries )
        {
            var dic = new Dictionary<object, object>( dtoMapCommonEntries.Length );
            foreach ( var commonEntry in dtoMapCommonEntries )
            {
                dic.Add( commonEntry.getMapEntryKey(), commonEntry.getMapEntryValue() );
            }
            return dic;
        }

        /// <summary>
        /// Copies element by element because an array created as object[] cannot be cast to
        /// string[] as a whole. A null array stays null, and a non-string element throws
        /// InvalidCastException.
        /// </summary>
        public static string[] WrapStrings( object[] value )
        {
            if ( value == null )
            {
                return null;
            }
            string[] retVals = new string[value.Length];
            for ( int i = 0; i < value.Length; i++ )
            {
                retVals[i] = (string) value[i];
            }
            return retVals;
        }

        /// <summary>
        /// Uses the same element-wise cast into a typed array; any element not of type T throws
        /// InvalidCastException.
        /// </summary>
        public static T[] WrapDocuments<T>( object[] value ) where T : ATMCDocument
        {
            if ( value == null )
            {
                return null;
            }

            T[] retVals = new T[value.Length];
            for ( int i = 0; i < value.Length; i++ )
            {
                retVals[i] = (T) value[i];
            }
            return retVals;
        }

        public static T[] WrapDTOMapEntries<T>( object[] value ) where T : DTOMapCommonEntry
        {
            if ( value == null )
            {
                return null;
            }

            T[] retVals = new T[value.Length];
            for ( int i = 0; i < value.Length; i++ )
            {
                retVals[i] = (T) value[i];
            }
            return retVals;
        }
    }
}
