// Plays Outlook's part for the add-in: writes the Windows and Office facts the add-in reads from
// the registry, starts the add-in, waits until it is stopped (StopHttpServer) and shuts it down.
using System;
using System.IO;
using System.Threading;
using eu.valrelio.vxo;
using eu.valrelio.vxo.Common;
using Microsoft.Win32;

public static class OutlookHost
{
    public static void Main(string[] args)
    {
        int httpPort = args.Length > 0 ? int.Parse(args[0]) : 8070;
        int httpsPort = args.Length > 1 ? int.Parse(args[1]) : 8071;

        using (RegistryKey environment = Registry.LocalMachine.CreateSubKey(@"SYSTEM\CurrentControlSet\Control\Session Manager\Environment"))
        {
            environment.SetValue("PROCESSOR_ARCHITECTURE", "AMD64");
        }
        using (RegistryKey outlook = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Office\16.0\Outlook"))
        {
            outlook.SetValue("Bitness", "x64");
        }
        // The add-in's installer creates the folder of its ini file and certificate.
        Directory.CreateDirectory(CommonUtils.ApplicationDir());

        VentaOutlookAddIn addIn = new VentaOutlookAddIn();
        addIn.Start(httpPort, httpsPort);
        Console.WriteLine("Add-in started: http://127.0.0.1:" + httpPort + "/ and https://127.0.0.1:" + httpsPort + "/");
        while (addIn.HttpServer.workerThread.IsAlive && addIn.HttpsServer.workerThread.IsAlive)
        {
            Thread.Sleep(200);
        }
        addIn.Stop();
        Console.WriteLine("Add-in stopped.");
    }
}
