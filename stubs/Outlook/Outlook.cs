// Stand-in for Microsoft.Office.Interop.Outlook: application, namespace, folders and explorer over the shared in-memory store of the Redemption stand-in.
using System;
using System.Collections;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Redemption;

namespace Microsoft.Office.Interop.Outlook
{
    public enum OlDefaultFolders
    {
        olFolderDeletedItems = 3, olFolderOutbox = 4, olFolderSentMail = 5, olFolderInbox = 6, olFolderCalendar = 9,
        olFolderContacts = 10, olFolderJournal = 11, olFolderNotes = 12, olFolderTasks = 13, olFolderDrafts = 16,
        olPublicFoldersAllPublicFolders = 18, olFolderConflicts = 19, olFolderSyncIssues = 20, olFolderLocalFailures = 21,
        olFolderServerFailures = 22, olFolderJunk = 23, olFolderRssFeeds = 25, olFolderToDo = 28, olFolderManagedEmail = 29,
        olFolderSuggestedContacts = 30
    }

    public enum OlItemType
    {
        olMailItem = 0, olAppointmentItem = 1, olContactItem = 2, olTaskItem = 3, olJournalItem = 4, olNoteItem = 5, olPostItem = 6, olDistributionListItem = 7
    }

    public enum OlImportance
    {
        olImportanceLow = 0, olImportanceNormal = 1, olImportanceHigh = 2
    }

    public enum OlSensitivity
    {
        olNormal = 0, olPersonal = 1, olPrivate = 2, olConfidential = 3
    }

    public interface MailItem
    {
        void SaveAs(string Path, object Type);
    }

    public class Application
    {
        public NameSpace Session { get { return new NameSpaceObject(); } }

        /// <summary>Handed out as a COM wrapper, so that Marshal.ReleaseComObject accepts it.</summary>
        public NameSpace GetNamespace(string Type)
        {
            return (NameSpace)Marshal.GetTypedObjectForIUnknown(Marshal.GetIUnknownForObject(new NameSpaceObject()), typeof(NameSpaceClass));
        }
    }

    [ComImport, Guid("7C2D5E90-41AB-4E36-B5F8-0A9C3D1E6B21"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface NameSpace
    {
        void Logon(object Profile, object Password, object ShowDialog, object NewSession);
        MAPIFolder GetDefaultFolder(OlDefaultFolders FolderType);
        object GetItemFromID(string EntryIDItem, [Optional] object EntryIDStore);
        object MAPIOBJECT { get; }
        void SendAndReceive(bool showProgressDialog);
    }

    [ComImport, Guid("7C2D5E90-41AB-4E36-B5F8-0A9C3D1E6B22")]
    public class NameSpaceClass : NameSpace
    {
        [MethodImpl(MethodImplOptions.InternalCall)] public extern void Logon(object Profile, object Password, object ShowDialog, object NewSession);
        [MethodImpl(MethodImplOptions.InternalCall)] public extern MAPIFolder GetDefaultFolder(OlDefaultFolders FolderType);
        [MethodImpl(MethodImplOptions.InternalCall)] public extern object GetItemFromID(string EntryIDItem, [Optional] object EntryIDStore);
        public extern object MAPIOBJECT { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        [MethodImpl(MethodImplOptions.InternalCall)] public extern void SendAndReceive(bool showProgressDialog);
    }

    public class NameSpaceObject : NameSpace
    {
        /// <summary>
        /// Logon ignores the profile, password and dialog arguments and only counts the call;
        /// Outlook logs on to the given profile.
        /// </summary>
        public void Logon(object Profile, object Password, object ShowDialog, object NewSession)
        {
            lock (RDOStore.Sync) RDOStore.Logons++;
        }

        public MAPIFolder GetDefaultFolder(OlDefaultFolders FolderType)
        {
            return new MAPIFolder(RDOStore.GetDefaultFolder((int)FolderType));
        }

        public object GetItemFromID(string EntryIDItem, [Optional] object EntryIDStore)
        {
            return RDOStore.GetMessage(EntryIDItem);
        }

        public object MAPIOBJECT { get { return RDOStore.Root; } }

        /// <summary>
        /// Only counts the call; Outlook starts a send and receive of its accounts.
        /// </summary>
        public void SendAndReceive(bool showProgressDialog)
        {
            lock (RDOStore.Sync) RDOStore.SendAndReceives++;
        }
    }

    public class MAPIFolder
    {
        internal readonly RDOFolder folder;

        public MAPIFolder(RDOFolder folder)
        {
            this.folder = folder;
        }

        public string Name { get { return folder.Name; } }
        public string EntryID { get { return folder.EntryID; } }
        public OlItemType DefaultItemType { get { return (OlItemType)folder.DefaultItemType; } }
        public MAPIFolder Parent { get { return folder.Parent == null ? null : new MAPIFolder(folder.Parent); } }
        public Folders Folders { get { return new Folders(folder); } }
        public PropertyAccessor PropertyAccessor { get { return new PropertyAccessor(folder); } }

        /// <summary>
        /// DisplayMode is ignored, and each call gives a new Explorer tied to no window, unlike
        /// Outlook, which opens an explorer window for the folder.
        /// </summary>
        public Explorer GetExplorer(object DisplayMode = null)
        {
            return new Explorer { CurrentFolder = this };
        }
    }

    public class Folders : IEnumerable
    {
        private readonly RDOFolder folder;

        internal Folders(RDOFolder folder)
        {
            this.folder = folder;
        }

        public int Count { get { return folder.Folders.Count; } }

        public IEnumerator GetEnumerator()
        {
            return folder.Folders.Cast<RDOFolder>().Select(f => new MAPIFolder(f)).ToList().GetEnumerator();
        }
    }

    public class PropertyAccessor
    {
        private readonly object owner;

        internal PropertyAccessor(object owner)
        {
            this.owner = owner;
        }

        /// <summary>SchemaName ends in a property tag in hex, e.g. .../proptag/0x10F4000B.</summary>
        public dynamic GetProperty(string SchemaName)
        {
            // Only a schema name ending in a hex property tag works, since everything after the
            // last "0x" is parsed; Outlook also accepts named-property schema names, which this
            // parse rejects or misreads.
            int tag = Convert.ToInt32(SchemaName.Substring(SchemaName.LastIndexOf("0x", StringComparison.OrdinalIgnoreCase) + 2), 16);
            object value = RDOStore.GetTagValue(owner, tag);
            if (value == null) throw new COMException("Property not found: " + SchemaName);
            return value;
        }
    }

    /// <summary>An explorer window; the last one selected and activated is recorded for tests.</summary>
    public class Explorer
    {
        public static Explorer LastActivated;
        public static int Activations;

        public MAPIFolder CurrentFolder { get; set; }

        public void SelectFolder(MAPIFolder Folder)
        {
            CurrentFolder = Folder;
        }

        public void Activate()
        {
            lock (RDOStore.Sync)
            {
                LastActivated = this;
                Activations++;
            }
        }
    }
}
