// Stand-in for the web application's server: serves the four calls the add-in makes
// (getCommand, retrieveResult, getFile, retrieveFile) from a folder:
//   commands/{jobId}.xml   the pending command of a job, as the add-in fetches it
//   results/{jobId}.xml    the result the add-in posted for that job
//   files/{documentId}     the files getFile hands out
//   uploads/{filename}     the files retrieveFile received
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace AppServerStandIn
{
    public class AppServer
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string folder;

        public AppServer(int port, string folder)
        {
            this.folder = folder;
            foreach (string sub in new[] { "commands", "results", "files", "uploads" })
            {
                Directory.CreateDirectory(Path.Combine(folder, sub));
            }
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        public static void Main(string[] args)
        {
            AppServer server = new AppServer(int.Parse(args[0]), args.Length > 1 ? args[1] : "appserver-data");
            server.Start();
            Console.WriteLine("Application server stand-in on port " + args[0] + ", folder " + Path.GetFullPath(server.folder));
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    try
                    {
                        HttpListenerContext context = listener.GetContext();
                        ThreadPool.QueueUserWorkItem(state => Handle(context));
                    }
                    catch (Exception)
                    {
                        return;
                    }
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        private void Handle(HttpListenerContext context)
        {
            HttpListenerResponse response = context.Response;
            try
            {
                // path: .../cmd/{function}/{user}/{jobId}[/{extra}]
                string path = context.Request.Url.AbsolutePath;
                string[] parts = path.Substring(path.IndexOf("/cmd/") + 5).Split('/');
                string function = parts[0], jobId = parts[2];
                byte[] body = ReadAll(context.Request.InputStream);
                byte[] answer = new byte[0];
                switch (function)
                {
                    case "getCommand":
                        answer = File.ReadAllBytes(Path.Combine(folder, "commands", jobId + ".xml"));
                        break;
                    case "retrieveResult":
                        File.WriteAllBytes(Path.Combine(folder, "results", jobId + ".xml"), Part(context.Request.ContentType, body, "result", out string ignored));
                        break;
                    case "getFile":
                        string file = Path.Combine(folder, "files", Path.GetFileName(parts[3]));
                        response.AddHeader("Content-disposition", "attachment;filename=\"" + WebUtility.UrlEncode(Path.GetFileName(file)) + "\"");
                        answer = File.ReadAllBytes(file);
                        break;
                    case "retrieveFile":
                        byte[] content = Part(context.Request.ContentType, body, null, out string filename);
                        filename = Path.GetFileName(WebUtility.UrlDecode(filename));
                        File.WriteAllBytes(Path.Combine(folder, "uploads", filename), content);
                        answer = Encoding.UTF8.GetBytes(filename);
                        break;
                    default:
                        response.StatusCode = 404;
                        break;
                }
                response.OutputStream.Write(answer, 0, answer.Length);
            }
            catch (Exception e)
            {
                response.StatusCode = e is FileNotFoundException || e is DirectoryNotFoundException ? 404 : 500;
                Console.Error.WriteLine(e.Message);
            }
            response.Close();
        }

        private static byte[] ReadAll(Stream stream)
        {
            MemoryStream memory = new MemoryStream();
            stream.CopyTo(memory);
            return memory.ToArray();
        }

        /// <summary>The content of the multipart part with the given name (or the first file part when name is null).</summary>
        private static byte[] Part(string contentType, byte[] body, string name, out string filename)
        {
            string boundary = "--" + contentType.Substring(contentType.IndexOf("boundary=") + 9).Trim('"');
            // Latin-1 keeps one char per byte, so indexes in the text are indexes in the body.
            string text = Encoding.GetEncoding("iso-8859-1").GetString(body);
            int start = 0;
            while ((start = text.IndexOf(boundary, start)) >= 0)
            {
                int headerEnd = text.IndexOf("\r\n\r\n", start);
                if (headerEnd < 0)
                {
                    break;
                }
                string header = text.Substring(start, headerEnd - start);
                int end = text.IndexOf("\r\n" + boundary, headerEnd);
                filename = Attribute(header, "filename");
                if (name == null ? filename != null : Attribute(header, "name") == name)
                {
                    byte[] part = new byte[end - headerEnd - 4];
                    Array.Copy(body, headerEnd + 4, part, 0, part.Length);
                    return part;
                }
                start = end;
            }
            throw new InvalidDataException("Part '" + (name ?? "file") + "' not found.");
        }

        private static string Attribute(string header, string attribute)
        {
            Match match = Regex.Match(header, ";\\s*" + attribute + "=\"([^\"]*)\"");
            return match.Success ? match.Groups[1].Value : null;
        }
    }
}
