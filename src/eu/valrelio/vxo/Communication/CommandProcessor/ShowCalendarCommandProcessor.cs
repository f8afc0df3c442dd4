/*
 * Brings the Outlook calendar to the front. It creates an Outlook Application through COM interop,
 * takes the default calendar folder of its session, and opens an explorer on that folder. It then
 * selects the folder, activates the window and answers "success".
 */
using System;
using de.c1.valrelio.gwc.common;
using de.c1.valrelio.gwc.common.impl;
using eu.valrelio.vxo.InternalClasses;
using eu.valrelio.vxo.Core;
using Microsoft.Office.Interop.Outlook;

namespace eu.valrelio.vxo.Communication.CommandProcessor
{
    public class ShowCalendarCommandProcessor : AbstractCommandProcessor, ICommandProcessor
    {
        protected override String getDefaultResponseText()
        {
            return null;
        }

		protected override Object processCommand(CommandImpl cmd, ClientResponse clientResponse, CommandParameters cmdParams)
        {
           
            Application app = new Microsoft.Office.Interop.Outlook.Application();
            MAPIFolder folder = app.Session.GetDefaultFolder(OlDefaultFolders.olFolderCalendar);

            Explorer explorer = folder.GetExplorer(Type.Missing);
            explorer.SelectFolder(folder);
            explorer.Activate();

            return "success";
        }
    }
}
