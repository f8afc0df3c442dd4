/*
 * Acquires an image as a PDF file through DesktopService, uploads it with SendFile and returns the
 * name SendFile gives back.
 */
using System;
using System.IO;

using eu.valrelio.vxo.InternalClasses;
using eu.valrelio.vxo.Common;
using eu.valrelio.vxo.Core;

namespace eu.valrelio.vxo.Communication.CommandProcessor
{
    public class ScanImageCommandProcessor : AbstractCommandProcessor, ICommandProcessor
    {
        override protected string getDefaultResponseText()
        {
            return null;
        }

        override protected Object processCommand(de.c1.valrelio.gwc.common.impl.CommandImpl cmd, ClientResponse clientResponse, CommandParameters cmdParams)
        {
            String file = null;
            try
            {
                file = new DesktopService().AcquireImageAsPDF();

                return CommandUtils.SendFile(file,
                    cmdParams.User,
                    cmdParams.HttpSessionId,
                    cmdParams.ServerId,
                    cmdParams.JobId,
                    "application/pdf");
            }
            finally
            {
                // The local PDF is deleted whether the upload succeeds or throws. If acquisition
                // itself throws, file stays null and nothing is deleted.
                if (file != null)
                {
                    File.Delete(file);
                }
            }
        }
    }
}
