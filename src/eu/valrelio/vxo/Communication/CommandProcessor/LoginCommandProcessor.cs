using System;
using de.c1.valrelio.gwc.common.impl;
using eu.valrelio.vxo.InternalClasses;
using eu.valrelio.vxo.Common;
using eu.valrelio.vxo.Mail;
using MailDocument = de.c1.valrelio.jxo.mail.MailDocument;
using eu.valrelio.vxo.Appointment;
using AppointmentDocument = de.c1.valrelio.jxo.appointment.AppointmentDocument;
using eu.valrelio.vxo.Task;
using de.c1.valrelio.jxo.task;
using eu.valrelio.vxo.Contact;
using ContactDocument = de.c1.valrelio.jxo.contact.ContactDocument;

namespace eu.valrelio.vxo.Communication.CommandProcessor
{
    /// <summary>
    /// Processes a login request from a client. 
    /// Checks the requested add-in version, registers the session and returns
    /// the client id, the add-in version and the searchable folders.
    /// </summary>
    public class LoginCommandProcessor : AbstractCommandProcessor, ICommandProcessor
    {
        protected override String getDefaultResponseText()
        {
            return "setTimeout('clientAuthenticated()',800);";
        }

        protected override Object processCommand(
            de.c1.valrelio.gwc.common.impl.CommandImpl cmd,
            ClientResponse clientResponse,
            CommandParameters cmdParams)
        {
            AuthParamsImpl authParams = (AuthParamsImpl)cmd.getCommandData();

            // Check authParams
            if (authParams == null)
            {
                String msg = "Command data value (auth params) must not be NULL.";

                // Logging
                logger.Error(msg);

                throw new CommandException(
                    cmd,
                    Consts.MessageID.CP_COMMAND_DATA_INVALID_ERROR,
                    msg);
            }

            // Validate versions for addin
            DTOMapVersionInfosEntry[] versions = authParams.getVersionInfo();

            if (versions == null || versions.Length == 0)
            {
                String msg = "Version infos must not be NULL or EMPTY.";

                // Logging
                logger.Error(msg);

                throw new CommandException(
                    cmd,
                    Consts.MessageID.CP_COMMAND_DATA_INVALID_ERROR,
                    msg);
            }

            // Only the first version entry is checked.
            String clientVersion = versions[0].getValue(); // comes from webclient
            String minVersion = CommonUtils.AppMinVersion;
            String maxVersion = CommonUtils.AppMaxVersion;

            String[] versionArray = new String[] { minVersion, clientVersion, maxVersion };
            // Versions of numbers compare part by part, so "1.7.10" lies between "1.7.9" and
            // "1.7.13"; any other text compares as text. The client version is accepted only if it
            // lands in the middle, between min and max inclusive.
            Array.Sort(versionArray, (a, b) => System.Version.TryParse(a, out System.Version va) && System.Version.TryParse(b, out System.Version vb)
                ? va.CompareTo(vb) : String.Compare(a, b));

            // The null check covers a null client version, which Array.Sort places first.
            if (versionArray[1] == null || !versionArray[1].Equals(clientVersion))
            {
                //Check if it's the same version or another, only for versioning and nice porpuses in
                //the error case.
                bool equal = minVersion.Equals(maxVersion);

                //Overlap.
                String compatibilityText = equal ? minVersion : minVersion + " - " + maxVersion;

                String msg =
                    "Ihre Anwendung verlangt die Add-In-Version ["
                    + clientVersion + "]. Das installierte Add-In ist in "
                    + (equal ? "der Version " : "den Versionen ") + compatibilityText + " kompatibel.";

                // Logging
                logger.Error(msg);

                throw new CommandException(
                    cmd,
                    Consts.MessageID.LOGIN_VERSION_CONFLICT_ERROR,
                    msg);
            }

            //New Login - create Session for it.
            //Force Session init.
            OnlineClient.AddSession(cmdParams.HttpSessionId, authParams);

            AuthParamsImpl clientAuthParams = new AuthParamsImpl();

            //prepare authparams return value
            String machineToken = MachineIdentificator.MachineToken();

            DTOMapVersionInfosEntry addinVersionEntry
                = new DTOMapVersionInfosEntry("addinVersion", maxVersion);

            DTOMapVersionInfosEntry[] versionInfos = new DTOMapVersionInfosEntry[]{
                addinVersionEntry
            };

            DTOMapSearchFolderEntry[] searchFolders = new DTOMapSearchFolderEntry[]{
                new DTOMapSearchFolderEntry("mailFolders", new MailDocumentService().getFolderNames().ToArray()),
                new DTOMapSearchFolderEntry("appointmentFolders", new AppointmentDocumentService().getFolderNames().ToArray()),
                new DTOMapSearchFolderEntry("taskFolders", new TaskDocumentService().getFolderNames().ToArray()),
                new DTOMapSearchFolderEntry("contactFolders", new ContactDocumentService().getFolderNames().ToArray())
        };

            clientAuthParams.setClientId(machineToken);
            clientAuthParams.setVersionInfo(versionInfos);
            clientAuthParams.setSearchFolders(searchFolders);

            return clientAuthParams;
        }
    }
}
