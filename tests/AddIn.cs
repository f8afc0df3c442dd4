using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using AppServerStandIn;
using eu.valrelio.vxo.Communication;
using eu.valrelio.vxo.InternalClasses;
using Xunit;

// The add-in's Outlook store and sessions are one per process, as in Outlook.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The add-in's request path joined with the application server stand-in, as the browser and the
/// server meet it: commands are put into the server's folder, the browser's URL is interpreted,
/// the result is read back from the folder.
/// </summary>
public sealed class AddIn : IDisposable
{
    public readonly string Folder = Path.Combine(Path.GetTempPath(), "venta-tests-" + Guid.NewGuid().ToString("N"));
    public readonly string ServerUrl;
    private readonly AppServer server;

    public AddIn()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        ServerUrl = "http://127.0.0.1:" + port + "/venta/";
        server = new AppServer(port, Folder);
        server.Start();
    }

    /// <summary>A command as the server sends it; data is the XML of its commandData element, or null.</summary>
    public static string Command(string type, string data)
    {
        return "<de.c1.valrelio.gwc.common.impl.CommandImpl>" + (data ?? "") + "<transactionId>1</transactionId><type>" + type
               + "</type></de.c1.valrelio.gwc.common.impl.CommandImpl>";
    }

    /// <summary>A map command data element: entries are key and value XML (a value element with its class attribute).</summary>
    public static string Map(params string[] keysAndValues)
    {
        StringBuilder sb = new StringBuilder("<commandData class=\"map\">");
        for (int i = 0; i < keysAndValues.Length; i += 2)
        {
            string value = keysAndValues[i + 1];
            sb.Append("<commonEntry><mapEntryKey class=\"string\">").Append(keysAndValues[i]).Append("</mapEntryKey>");
            if (value.Length > 0)
            {
                sb.Append("<mapEntryValue").Append(value.Substring(6, value.Length - 14)).Append("</mapEntryValue>");
            }
            sb.Append("</commonEntry>");
        }
        return sb.Append("</commandData>").ToString();
    }

    /// <summary>Runs a command of a logged-in session through the add-in; returns the answer script.</summary>
    public string Run(string session, string jobId, string command)
    {
        File.WriteAllText(Path.Combine(Folder, "commands", jobId + ".xml"), command);
        string type = command.Substring(command.IndexOf("<type>") + 6).Split('<')[0];
        return new RequestInterpreter().interprets("/js/" + type + "/alice/" + session + "/srv1/" + jobId).getResponseText();
    }

    /// <summary>CLIENT_LOGIN through a Response call that carries the client id and the server URL.</summary>
    public string Login(string session, string version = "1.7.13")
    {
        string jobId = "login-" + session;
        File.WriteAllText(Path.Combine(Folder, "commands", jobId + ".xml"), Command("CLIENT_LOGIN",
            "<commandData class=\"de.c1.valrelio.gwc.common.impl.AuthParamsImpl\"><versionInfo><versionInfoEntry><versionInfoKey>addinVersion</versionInfoKey><value>"
            + version + "</value></versionInfoEntry></versionInfo><serverUrl>" + ServerUrl + "</serverUrl></commandData>"));
        string url = Convert.ToBase64String(Encoding.UTF8.GetBytes(ServerUrl));
        new RequestInterpreter().interprets("/js/Response/alice/" + session + "/srv1/" + jobId + "/client1/" + url);
        return Result(jobId);
    }

    public string Result(string jobId)
    {
        return File.ReadAllText(Path.Combine(Folder, "results", jobId + ".xml"));
    }

    public void Dispose()
    {
        server.Stop();
        Directory.Delete(Folder, true);
    }
}
