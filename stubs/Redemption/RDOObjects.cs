// Stand-in for the Redemption library: sessions, folders, items, recurrence, MAPI utilities and tables over the in-memory store.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;

namespace Redemption
{
    public static class RedemptionLoader
    {
        /// <summary>
        /// These locations are only stored and nothing is loaded from them, whereas the Redemption
        /// loader loads the library from the path set here.
        /// </summary>
        public static string DllLocation32Bit { get; set; }
        public static string DllLocation64Bit { get; set; }

        public static RDOSession new_RDOSession()
        {
            return new RDOSession();
        }

        /// <summary>Handed out as a COM wrapper, so that Marshal.ReleaseComObject accepts it.</summary>
        public static MAPIUtils new_MAPIUtils()
        {
            return (MAPIUtils)Marshal.GetTypedObjectForIUnknown(Marshal.GetIUnknownForObject(new MAPIUtilsObject()), typeof(MAPIUtilsClass));
        }

        public static MAPITable new_MAPITable()
        {
            return new MAPITable();
        }
    }

    [ComImport, Guid("3B4E7A1C-92D5-4F60-8C1A-6E2B9D7F0A11"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IMAPIUtils
    {
        int GetIDsFromNames(object MAPIProp, string GUID, string ID, bool bCreate);
        object HrGetOneProp(object MAPIProp, int PropTag);
        void HrSetOneProp(object MAPIProp, int PropTag, object Value, bool bSave);
        string HrArrayToString(object InputArray);
    }

    [ComImport, Guid("3B4E7A1C-92D5-4F60-8C1A-6E2B9D7F0A12"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface MAPIUtils : IMAPIUtils
    {
    }

    [ComImport, Guid("3B4E7A1C-92D5-4F60-8C1A-6E2B9D7F0A13")]
    public class MAPIUtilsClass : MAPIUtils
    {
        [MethodImpl(MethodImplOptions.InternalCall)] public extern int GetIDsFromNames(object MAPIProp, string GUID, string ID, bool bCreate);
        [MethodImpl(MethodImplOptions.InternalCall)] public extern object HrGetOneProp(object MAPIProp, int PropTag);
        [MethodImpl(MethodImplOptions.InternalCall)] public extern void HrSetOneProp(object MAPIProp, int PropTag, object Value, bool bSave);
        [MethodImpl(MethodImplOptions.InternalCall)] public extern string HrArrayToString(object InputArray);
    }

    /// <summary>The managed object behind the MAPIUtils COM wrapper; MAPI objects are store items and folders.</summary>
    public class MAPIUtilsObject : MAPIUtils
    {
        public int GetIDsFromNames(object MAPIProp, string GUID, string ID, bool bCreate)
        {
            // The GUID and MAPIProp arguments are ignored, so one ID gives the same tag in every
            // property set; Redemption resolves the name within the given GUID.
            return RDOStore.NamedId(ID, bCreate);
        }

        public object HrGetOneProp(object MAPIProp, int PropTag)
        {
            return RDOStore.GetTagValue(MAPIProp, PropTag);
        }

        public void HrSetOneProp(object MAPIProp, int PropTag, object Value, bool bSave)
        {
            RDOStore.SetTagValue(MAPIProp, PropTag, Value);
            if (bSave && MAPIProp is RDOMail) ((RDOMail)MAPIProp).Save();
        }

        public string HrArrayToString(object InputArray)
        {
            return InputArray is byte[] ? BitConverter.ToString((byte[])InputArray).Replace("-", "") : Convert.ToString(InputArray);
        }
    }

    public class RDOSession
    {
        /// <summary>
        /// Setting MAPIOBJECT only stores the value; unlike Redemption, it does not make this
        /// session share Outlook's MAPI session.
        /// </summary>
        public object MAPIOBJECT { get; set; }
        /// <summary>
        /// A fixed version, whatever Outlook is installed; Redemption reports the installed one.
        /// </summary>
        public string OutlookVersion { get { return "16.0.0.0"; } }
        public RDOProfiles Profiles { get { return new RDOProfiles(); } }

        public RDOFolder GetDefaultFolder(rdoDefaultFolders FolderType)
        {
            return RDOStore.GetDefaultFolder((int)FolderType);
        }

        public RDOMail GetMessageFromID(string EntryIDMessage, object EntryIDStore = null, object Flags = null)
        {
            return RDOStore.GetMessage(EntryIDMessage);
        }

        public RDOFolder GetFolderFromID(string EntryIDFolder, object EntryIDStore = null, object Flags = null)
        {
            return RDOStore.GetFolder(EntryIDFolder);
        }

        public RDOAddressEntry GetAddressEntryFromID(string EntryID, object Flags = null)
        {
            RDOAddressEntry entry = null;
            // A null or unknown EntryID gives null here; Redemption raises an error for an ID it
            // cannot open.
            if (EntryID != null) RDOStore.AddressEntries.TryGetValue(EntryID, out entry);
            return entry;
        }
    }

    public class RDOProfiles
    {
        /// <summary>
        /// A fixed name, whatever profiles exist; Redemption reads the default profile of the
        /// system.
        /// </summary>
        public string DefaultProfileName { get { return "Outlook"; } }
    }

    public class RDOAddressEntry
    {
        public string EntryID { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
        public string SMTPAddress { get; set; }
        public string Type { get; set; }
    }

    public interface RDOFolder2
    {
        object FolderFields { get; }
    }

    public interface IRDOFolderFields
    {
        object Add(string Name, object Type, object AddToFolderFields, object DisplayFormat);
        void Save();
    }

    public class RDOFolderFields : IRDOFolderFields
    {
        public readonly List<string> Names = new List<string>();

        public object Add(string Name, object Type, object AddToFolderFields, object DisplayFormat)
        {
            // Type, AddToFolderFields and DisplayFormat are ignored; only the name is registered,
            // once, with no field type kept as Redemption would.
            RDOStore.NamedId(Name, true);
            if (!Names.Contains(Name)) Names.Add(Name);
            return Name;
        }

        /// <summary>
        /// Does nothing here; Redemption writes the folder field definitions to the folder.
        /// </summary>
        public void Save()
        {
        }
    }

    public class RDOFolder : RDOFolder2
    {
        internal readonly List<RDOMail> items = new List<RDOMail>();
        internal readonly List<RDOMail> hiddenItems = new List<RDOMail>();
        internal readonly Dictionary<int, object> Props = new Dictionary<int, object>();
        private readonly RDOFolderFields fields = new RDOFolderFields();

        public RDOFolder(string name, int defaultItemType, RDOFolder parent)
        {
            Name = name;
            DefaultItemType = defaultItemType;
            Parent = parent;
            EntryID = RDOStore.NewId();
            Folders = new RDOFolders(this);
        }

        public string Name { get; set; }
        public string EntryID { get; private set; }
        public int DefaultItemType { get; private set; }
        public RDOFolder Parent { get; private set; }
        public RDOFolders Folders { get; private set; }
        public RDOItems Items { get { return new RDOItems(this, false); } }
        public RDOItems HiddenItems { get { return new RDOItems(this, true); } }
        public object MAPIOBJECT { get { return this; } }
        public object FolderFields { get { return fields; } }
    }

    public class RDOFolders : IEnumerable
    {
        private readonly RDOFolder parent;
        private readonly List<RDOFolder> list = new List<RDOFolder>();

        public RDOFolders(RDOFolder parent)
        {
            this.parent = parent;
        }

        public int Count { get { return list.Count; } }

        public RDOFolder Add(string Name, object FolderType = null)
        {
            var f = new RDOFolder(Name, FolderType is int ? (int)FolderType : parent.DefaultItemType, parent);
            lock (RDOStore.Sync) list.Add(f);
            return f;
        }

        public RDOFolder Item(object index)
        {
            return index is int ? list[(int)index - 1] : list.FirstOrDefault(f => f.Name == Convert.ToString(index));
        }

        public IEnumerator GetEnumerator()
        {
            lock (RDOStore.Sync) return list.ToList().GetEnumerator();
        }
    }

    public class RDOItems : IEnumerable
    {
        private readonly RDOFolder folder;
        private readonly bool hidden;
        private List<string> filter;
        private RDOMail[] found;
        private int next;

        public RDOItems(RDOFolder folder, bool hidden)
        {
            this.folder = folder;
            this.hidden = hidden;
        }

        internal RDOMail[] Snapshot()
        {
            lock (RDOStore.Sync) return (hidden ? folder.hiddenItems : folder.items).ToArray();
        }

        public int Count { get { return Snapshot().Length; } }

        /// <summary>New unsaved item; Type is an item type number, else the folder's default item type.</summary>
        public RDOMail Add(object Type = null)
        {
            int type = Type is int ? (int)Type : Type is Enum ? Convert.ToInt32(Type) : folder.DefaultItemType;
            RDOMail item = type == 1 ? new RDOAppointmentItem() : type == 2 ? new RDOContactItem() : type == 3 ? (RDOMail)new RDOTaskItem() : new RDOMail();
            item.Parent = folder;
            item.Hidden = hidden;
            return item;
        }

        public RDOMail GetFirst()
        {
            return Snapshot().FirstOrDefault();
        }

        public RDOMail Item(int index)
        {
            return Snapshot()[index - 1];
        }

        public RDOMail Find(string Filter)
        {
            filter = RDOFilter.Tokenize(Filter);
            found = Snapshot();
            next = 0;
            return FindNext();
        }

        public RDOMail FindNext()
        {
            if (found == null) return null;
            while (next < found.Length)
            {
                RDOMail item = found[next++];
                if (RDOFilter.Matches(filter, item)) return item;
            }
            return null;
        }

        public IEnumerator GetEnumerator()
        {
            return Snapshot().GetEnumerator();
        }
    }

    /// <summary>A message of any kind; the kinds below add their own fields.</summary>
    public class RDOMail : Microsoft.Office.Interop.Outlook.MailItem
    {
        internal Dictionary<int, object> Props = new Dictionary<int, object>();
        private RDOUserPropertiesObject userProperties;

        public RDOMail()
        {
            userProperties = new RDOUserPropertiesObject(this);
            Recipients = new RDORecipients();
            Attachments = new RDOAttachments();
            Importance = 1;
            CreationTime = DateTime.Now;
            MessageClass = "IPM.Note";
        }

        public string EntryID { get; internal set; }
        public RDOFolder Parent { get; internal set; }
        public bool Hidden { get; internal set; }
        public string MessageClass { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public string HTMLBody { get; set; }
        public int Importance { get; set; }
        public int Sensitivity { get; set; }
        public bool UnRead { get; set; }
        public bool Sent { get; set; }
        public DateTime SentOn { get; set; }
        public DateTime ReceivedTime { get; set; }
        public DateTime CreationTime { get; set; }
        public DateTime LastModificationTime { get; set; }
        public string SenderName { get; set; }
        public string SenderEmailAddress { get; set; }
        public RDORecipients Recipients { get; private set; }
        public RDOAttachments Attachments { get; private set; }
        public IRDOUserProperties UserProperties { get { return userProperties; } }
        public object MAPIOBJECT { get { return this; } }
        public RDOSession Session { get { return new RDOSession(); } }
        public string To { get { return Recipients.Names(1); } }
        public string CC { get { return Recipients.Names(2); } }
        public string BCC { get { return Recipients.Names(3); } }

        /// <summary>Set on an occurrence of a recurring item: its master and the original start.</summary>
        internal RDOMail Master;
        internal DateTime OriginalDate;

        public virtual void Save()
        {
            LastModificationTime = DateTime.Now;
            if (ReceivedTime == default(DateTime)) ReceivedTime = LastModificationTime; // the store stamps the delivery time of a new item
            if (Master != null)
            {
                Master.recurrence.SetException(OriginalDate, false, this);
                return;
            }
            lock (RDOStore.Sync)
            {
                if (EntryID == null) EntryID = RDOStore.NewId();
                RDOStore.Messages[EntryID] = this;
                List<RDOMail> list = Hidden ? Parent.hiddenItems : Parent.items;
                if (!list.Contains(this)) list.Add(this);
            }
        }

        public void Delete(redDeleteFlags DeleteFlags = redDeleteFlags.dfSoftDelete)
        {
            if (Master != null)
            {
                Master.recurrence.SetException(OriginalDate, true, null);
                return;
            }
            RDOFolder deleted = RDOStore.GetDefaultFolder(3);
            if (DeleteFlags == redDeleteFlags.dfMoveToDeletedItems && Parent != deleted && EntryID != null && !Hidden)
            {
                Move(deleted);
                return;
            }
            lock (RDOStore.Sync)
            {
                Parent.items.Remove(this);
                Parent.hiddenItems.Remove(this);
                if (EntryID != null) RDOStore.Messages.Remove(EntryID);
            }
        }

        public RDOMail Move(RDOFolder DestFolder)
        {
            lock (RDOStore.Sync)
            {
                Parent.items.Remove(this);
                Parent = DestFolder;
            }
            Save();
            return this;
        }

        /// <summary>Sends the message: it gets sent and received time and moves to Sent Items.</summary>
        public void Send()
        {
            RDORecipient from = Recipients.list.FirstOrDefault(r => r.Type == 0);
            SenderEmailAddress = SenderEmailAddress ?? (from != null ? from.Address : RDOStore.CurrentUserAddress);
            SenderName = SenderName ?? (from != null ? from.Name : SenderEmailAddress);
            Sent = true;
            UnRead = false;
            SentOn = ReceivedTime = DateTime.Now;
            // The move is the whole of sending: no copy reaches any recipient, whereas Redemption
            // submits the message to the transport for delivery.
            Move(RDOStore.GetDefaultFolder(5));
        }

        /// <summary>Writes the message as text (headers, blank line, body) to Path.</summary>
        public void SaveAs(string Path, object Type = null)
        {
            // Type is ignored and the file is always these plain-text headers and body; Redemption
            // writes the format Type names, such as MSG.
            var sb = new StringBuilder();
            sb.Append("Subject: ").Append(Subject).Append("\r\nFrom: ").Append(SenderEmailAddress)
              .Append("\r\nTo: ").Append(To).Append("\r\nCC: ").Append(CC).Append("\r\nDate: ").Append(SentOn.ToString("s"))
              .Append("\r\n\r\n").Append(HTMLBody ?? Body);
            File.WriteAllText(Path, sb.ToString());
            lock (RDOStore.Sync) RDOStore.SavedFiles.Add(Path);
        }

        public void Display(object Modal = null)
        {
            // Only records the item in RDOStore.Displayed; Redemption opens an inspector window.
            lock (RDOStore.Sync) RDOStore.Displayed.Add(this);
        }

        internal virtual RDOMail Copy()
        {
            RDOMail c = (RDOMail)MemberwiseClone();
            c.Props = new Dictionary<int, object>(Props);
            c.userProperties = new RDOUserPropertiesObject(c);
            c.Recipients = Recipients.Copy();
            c.Attachments = new RDOAttachments();
            c.EntryID = null;
            return c;
        }

        /// <summary>Recurrence of appointments and tasks, made on first GetRecurrencePattern.</summary>
        internal RDORecurrencePattern recurrence;

        public bool IsRecurring { get { return recurrence != null && Master == null; } }

        public RDORecurrencePattern GetRecurrencePattern()
        {
            if (recurrence == null) recurrence = new RDORecurrencePattern(this);
            return recurrence;
        }

        public void ClearRecurrencePattern()
        {
            recurrence = null;
        }

        internal virtual DateTime StartOf() { return CreationTime; }

        /// <summary>The "none" date of date fields; an unset date (default) is stored as this.</summary>
        public static readonly DateTime NoDate = new DateTime(4501, 1, 1);

        internal static DateTime Date(DateTime d) { return d == default(DateTime) ? NoDate : d; }
        internal virtual void Shift(DateTime start) { }
    }

    public class RDOContactItem : RDOMail
    {
        private string[] emails = new string[3];

        public RDOContactItem() { MessageClass = "IPM.Contact"; }

        public string Title { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        /// <summary>
        /// FullName is derived from FirstName and LastName and is read-only here; in Redemption it
        /// can be set.
        /// </summary>
        public string FullName { get { return ((FirstName ?? "") + " " + (LastName ?? "")).Trim(); } }
        public string JobTitle { get; set; }
        public string CompanyName { get; set; }
        public string BusinessTelephoneNumber { get; set; }
        public string BusinessFaxNumber { get; set; }
        public string HomeTelephoneNumber { get; set; }
        public string HomeFaxNumber { get; set; }
        public string MobileTelephoneNumber { get; set; }
        public string BusinessAddressStreet { get; set; }
        public string BusinessAddressPostalCode { get; set; }
        public string BusinessAddressCity { get; set; }
        public string BusinessAddressState { get; set; }
        public string BusinessAddressCountry { get; set; }
        public string HomeAddressStreet { get; set; }
        public string HomeAddressPostalCode { get; set; }
        public string HomeAddressCity { get; set; }
        public string HomeAddressState { get; set; }
        public string HomeAddressCountry { get; set; }
        public string OtherAddressStreet { get; set; }
        public string OtherAddressPostalCode { get; set; }
        public string OtherAddressCity { get; set; }
        public string OtherAddressState { get; set; }
        public string OtherAddressCountry { get; set; }
        public string BusinessHomePage { get; set; }
        private DateTime birthday = NoDate;
        public DateTime Birthday { get { return birthday; } set { birthday = Date(value); } }
        public rdoGender Gender { get; set; }
        public rdoMailingAddress SelectedMailingAddress { get; set; }
        public string Email1Address { get { return emails[0]; } set { SetEmail(0, value); } }
        public string Email2Address { get { return emails[1]; } set { SetEmail(1, value); } }
        public string Email3Address { get { return emails[2]; } set { SetEmail(2, value); } }
        public string Email1EntryID { get { return RDOStore.AddressEntryId(emails[0]); } }
        public string Email2EntryID { get { return RDOStore.AddressEntryId(emails[1]); } }
        public string Email3EntryID { get { return RDOStore.AddressEntryId(emails[2]); } }
        public string Email1AddressType { get; set; }
        public string Email2AddressType { get; set; }
        public string Email3AddressType { get; set; }

        private void SetEmail(int i, string value)
        {
            emails[i] = value;
            string type = string.IsNullOrEmpty(value) ? null : "SMTP";
            if (i == 0) Email1AddressType = type; else if (i == 1) Email2AddressType = type; else Email3AddressType = type;
        }

        internal override RDOMail Copy()
        {
            var c = (RDOContactItem)base.Copy();
            c.emails = (string[])emails.Clone();
            return c;
        }
    }

    public class RDOAppointmentItem : RDOMail
    {
        public RDOAppointmentItem() { MessageClass = "IPM.Appointment"; BusyStatus = rdoBusyStatus.olBusy; }

        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        /// <summary>
        /// Duration is read-only here, derived from Start and End in whole minutes; in Redemption
        /// it can be set.
        /// </summary>
        public int Duration { get { return (int)(End - Start).TotalMinutes; } }
        public bool AllDayEvent { get; set; }
        public string Location { get; set; }
        public rdoMeetingStatus MeetingStatus { get; set; }
        public rdoBusyStatus BusyStatus { get; set; }
        public bool ReminderSet { get; set; }
        public int ReminderMinutesBeforeStart { get; set; }
        public string Organizer { get { RDORecipient r = Recipients.list.FirstOrDefault(x => x.Type == 0); return r == null ? null : r.Name; } }

        internal override DateTime StartOf() { return Start; }

        internal override void Shift(DateTime start)
        {
            End = start + (End - Start);
            Start = start;
        }
    }

    public class RDOTaskItem : RDOMail
    {
        public RDOTaskItem() { MessageClass = "IPM.Task"; }

        private DateTime start = NoDate, due = NoDate, completed = NoDate, reminder = NoDate;
        public DateTime StartDate { get { return start; } set { start = Date(value); } }
        public DateTime DueDate { get { return due; } set { due = Date(value); } }
        public DateTime DateCompleted { get { return completed; } set { completed = Date(value); } }
        /// <summary>
        /// Complete is derived from Status and read-only here; in Redemption it can also be set.
        /// </summary>
        public bool Complete { get { return Status == rdoTaskStatus.olTaskComplete; } }
        public bool ReminderSet { get; set; }
        public DateTime ReminderTime { get { return reminder; } set { reminder = Date(value); } }
        public rdoTaskStatus Status { get; set; }
        public int PercentComplete { get; set; }

        internal override DateTime StartOf() { return StartDate != NoDate ? StartDate : DueDate; }

        internal override void Shift(DateTime start)
        {
            if (DueDate != NoDate) DueDate = start + (DueDate - StartOf());
            StartDate = start;
        }
    }

    public class RDORecipient
    {
        public string Name { get; set; }
        public string Address { get; set; }
        public string AddressType { get; set; }
        public int Type { get; set; }
        /// <summary>
        /// Returns Address as it stands, with no resolving of Exchange addresses to SMTP as
        /// Redemption does.
        /// </summary>
        public string SMTPAddress { get { return Address; } }
    }

    public class RDORecipients : IEnumerable
    {
        internal List<RDORecipient> list = new List<RDORecipient>();

        public int Count { get { return list.Count; } }

        public void Clear()
        {
            list.Clear();
        }

        public RDORecipient AddEx(string Address, string Name, string AddressType, int Type)
        {
            var r = new RDORecipient { Address = Address, Name = Name ?? Address, AddressType = AddressType, Type = Type };
            list.Add(r);
            return r;
        }

        public RDORecipient Add(string Name)
        {
            return AddEx(Name, Name, "SMTP", 1);
        }

        public RDORecipient Item(int index)
        {
            return list[index - 1];
        }

        public void Remove(int index)
        {
            list.RemoveAt(index - 1);
        }

        internal string Names(int type)
        {
            return string.Join("; ", list.Where(r => r.Type == type).Select(r => r.Name));
        }

        internal RDORecipients Copy()
        {
            return new RDORecipients { list = list.Select(r => new RDORecipient { Name = r.Name, Address = r.Address, AddressType = r.AddressType, Type = r.Type }).ToList() };
        }

        public IEnumerator GetEnumerator()
        {
            return list.ToList().GetEnumerator();
        }
    }

    public class RDOAttachment
    {
        public string FileName { get; set; }
        public string DisplayName { get; set; }
        public byte[] Data { get; set; }
        public int Size { get { return Data == null ? 0 : Data.Length; } }

        public void SaveAsFile(string Path)
        {
            File.WriteAllBytes(Path, Data ?? new byte[0]);
        }
    }

    public class RDOAttachments : IEnumerable
    {
        private readonly List<RDOAttachment> list = new List<RDOAttachment>();

        public int Count { get { return list.Count; } }

        /// <summary>Source is a file path (its content is copied) or the bytes of the attachment.</summary>
        public RDOAttachment Add(object Source, object Type = null, object Position = null, object DisplayName = null)
        {
            // Type and Position are ignored, and Source must be a file path or a byte array;
            // Redemption also attaches items such as messages.
            string path = Source as string;
            var a = new RDOAttachment
            {
                FileName = path != null ? Path.GetFileName(path) : DisplayName as string,
                Data = path != null ? File.ReadAllBytes(path) : Source as byte[]
            };
            a.DisplayName = DisplayName as string ?? a.FileName;
            list.Add(a);
            return a;
        }

        public RDOAttachment Item(int index)
        {
            return list[index - 1];
        }

        public IEnumerator GetEnumerator()
        {
            return list.ToList().GetEnumerator();
        }
    }

    public class RDOUserProperty
    {
        private readonly RDOMail item;

        internal RDOUserProperty(RDOMail item, string name, rdoUserPropertyType type)
        {
            this.item = item;
            Name = name;
            Type = type;
        }

        public string Name { get; private set; }
        public rdoUserPropertyType Type { get; private set; }

        public object Value
        {
            get { return RDOStore.GetTagValue(item, RDOStore.NamedId(Name, true)); }
            set { RDOStore.SetTagValue(item, RDOStore.NamedId(Name, true), value); }
        }
    }

    /// <summary>User properties are the item's named properties.</summary>
    public class RDOUserPropertiesObject : IRDOUserProperties
    {
        private readonly RDOMail item;
        private readonly List<RDOUserProperty> list = new List<RDOUserProperty>();

        public RDOUserPropertiesObject(RDOMail item)
        {
            this.item = item;
        }

        public RDOUserProperty Add(string Name, rdoUserPropertyType Type, object AddToFolderFields, object DisplayFormat)
        {
            RDOUserProperty p = list.FirstOrDefault(x => x.Name == Name);
            if (p == null) list.Add(p = new RDOUserProperty(item, Name, Type));
            return p;
        }

        public RDOUserProperty Find(string Name)
        {
            int tag = RDOStore.NamedId(Name, false);
            // A found property is always reported as olText, whatever type it was added with;
            // Redemption gives its stored type.
            return tag != 0 && item.Props.ContainsKey((tag >> 16) & 0xFFFF) ? Add(Name, rdoUserPropertyType.olText, null, null) : null;
        }

        public IEnumerator GetEnumerator()
        {
            return list.ToList().GetEnumerator();
        }
    }

    public class RDOException
    {
        public DateTime OriginalDate { get; internal set; }
        public bool Deleted { get; internal set; }
        public RDOMail Item { get; internal set; }
    }

    public class RDOExceptions : IEnumerable
    {
        private readonly List<RDOException> list;

        internal RDOExceptions(List<RDOException> list)
        {
            this.list = list.ToList();
        }

        public int Count { get { return list.Count; } }

        public RDOException Item(int index)
        {
            return list[index - 1];
        }

        public IEnumerator GetEnumerator()
        {
            return list.GetEnumerator();
        }
    }

    /// <summary>Recurrence of a master item; occurrences are numbered from 1 in date order.</summary>
    public class RDORecurrencePattern
    {
        private readonly RDOMail master;
        private readonly List<RDOException> exceptions = new List<RDOException>();

        internal RDORecurrencePattern(RDOMail master)
        {
            this.master = master;
            RecurrenceType = rdoRecurrenceType.olRecursWeekly;
            Interval = 1;
            PatternStartDate = master.StartOf().Date;
            DayOfWeekMask = 1 << (int)PatternStartDate.DayOfWeek;
        }

        public rdoRecurrenceType RecurrenceType { get; set; }
        public int Interval { get; set; }
        public int DayOfWeekMask { get; set; }
        public int DayOfMonth { get; set; }
        public int MonthOfYear { get; set; }
        public int Instance { get; set; }
        public DateTime PatternStartDate { get; set; }
        public DateTime PatternEndDate { get; set; }
        public bool NoEndDate { get; set; }
        public int Occurrences { get { return Dates().Count; } }
        public RDOExceptions Exceptions { get { return new RDOExceptions(exceptions); } }

        /// <summary>Start times of all occurrences, at most 999; the time of day is the master's.</summary>
        public List<DateTime> Dates()
        {
            var dates = new List<DateTime>();
            // A pattern with no end, or with an end before its start, stops after ten years, and
            // at most 999 dates are listed, so Occurrences is bounded; in Redemption a pattern
            // without end is unbounded.
            DateTime start = PatternStartDate.Date, end = NoEndDate || PatternEndDate < start ? start.AddYears(10) : PatternEndDate.Date;
            int step = Math.Max(1, Interval), mask = DayOfWeekMask != 0 ? DayOfWeekMask : 1 << (int)start.DayOfWeek;
            DateTime weekStart = start.AddDays(-(int)start.DayOfWeek);
            for (DateTime d = start; d <= end && dates.Count < 999; d = d.AddDays(1))
            {
                bool hit;
                int months = (d.Year - start.Year) * 12 + d.Month - start.Month;
                switch (RecurrenceType)
                {
                    case rdoRecurrenceType.olRecursDaily: hit = (d - start).Days % step == 0; break;
                    case rdoRecurrenceType.olRecursWeekly: hit = ((d - weekStart).Days / 7) % step == 0 && (mask & (1 << (int)d.DayOfWeek)) != 0; break;
                    case rdoRecurrenceType.olRecursMonthly: hit = months % step == 0 && d.Day == Math.Min(DayOfMonth > 0 ? DayOfMonth : start.Day, DateTime.DaysInMonth(d.Year, d.Month)); break;
                    case rdoRecurrenceType.olRecursYearly: hit = (d.Year - start.Year) % step == 0 && d.Month == (MonthOfYear > 0 ? MonthOfYear : start.Month) && d.Day == Math.Min(DayOfMonth > 0 ? DayOfMonth : start.Day, DateTime.DaysInMonth(d.Year, d.Month)); break;
                    case rdoRecurrenceType.olRecursMonthNth: hit = months % step == 0 && NthHit(d, mask); break;
                    default: hit = (d.Year - start.Year) % step == 0 && d.Month == (MonthOfYear > 0 ? MonthOfYear : start.Month) && NthHit(d, mask); break;
                }
                if (hit) dates.Add(d + master.StartOf().TimeOfDay);
            }
            return dates;
        }

        private bool NthHit(DateTime d, int mask)
        {
            if ((mask & (1 << (int)d.DayOfWeek)) == 0) return false;
            int n = (d.Day - 1) / 7 + 1;
            return Instance >= 5 || Instance <= 0 ? d.AddDays(7).Month != d.Month : n == Instance;
        }

        /// <summary>Occurrence by number (from 1) or by its start time or day; null if deleted or not found.</summary>
        public RDOMail GetOccurence(object IndexOrDate)
        {
            List<DateTime> dates = Dates();
            DateTime original;
            if (IndexOrDate is DateTime)
            {
                DateTime at = (DateTime)IndexOrDate;
                RDOException moved = exceptions.FirstOrDefault(e => !e.Deleted && e.Item.StartOf() == at);
                if (moved != null) return moved.Item;
                original = dates.Contains(at) ? at : dates.FirstOrDefault(d => d.Date == at.Date);
                if (original == default(DateTime)) return null;
            }
            else
            {
                int i = Convert.ToInt32(IndexOrDate);
                if (i < 1 || i > dates.Count) return null;
                original = dates[i - 1];
            }
            RDOException ex = exceptions.FirstOrDefault(e => e.OriginalDate == original);
            if (ex != null) return ex.Deleted ? null : ex.Item;
            RDOMail occurrence = master.Copy();
            occurrence.recurrence = null;
            occurrence.Master = master;
            occurrence.OriginalDate = original;
            occurrence.Shift(original);
            return occurrence;
        }

        internal void SetException(DateTime originalDate, bool deleted, RDOMail item)
        {
            lock (RDOStore.Sync)
            {
                exceptions.RemoveAll(e => e.OriginalDate == originalDate);
                exceptions.Add(new RDOException { OriginalDate = originalDate, Deleted = deleted, Item = item });
                exceptions.Sort((a, b) => a.OriginalDate.CompareTo(b.OriginalDate));
            }
        }
    }

    /// <summary>Rows of the items given to Item, restricted by Filter; columns are property tags.</summary>
    public class MAPITable
    {
        private int position;

        public MAPITable()
        {
            Filter = new TableFilter(this);
        }

        public TableFilter Filter { get; private set; }
        public object Columns { get; set; }
        public int RowCount { get { return Rows().Length; } }

        private object item;
        public object Item
        {
            get { return item; }
            set { item = value; position = 0; }
        }

        internal RDOMail[] AllRows()
        {
            RDOItems items = item is RDOFolder ? ((RDOFolder)item).Items : item as RDOItems;
            return items == null ? new RDOMail[0] : items.Snapshot();
        }

        internal RDOMail[] Rows()
        {
            return Filter.restricted ?? AllRows();
        }

        public void GoToFirst()
        {
            position = 0;
        }

        public object[] GetRow()
        {
            RDOMail[] all = Rows();
            if (position >= all.Length) return null;
            RDOMail m = all[position++];
            int[] tags = Columns as int[] ?? (Columns is object[] ? ((object[])Columns).Select(Convert.ToInt32).ToArray() : new[] { 0x0FFF0102 });
            return tags.Select(t => RDOStore.GetTagValue(m, t)).ToArray();
        }
    }

    public class TableFilter
    {
        private readonly MAPITable table;
        private Restriction root;
        internal RDOMail[] restricted;

        internal TableFilter(MAPITable table)
        {
            this.table = table;
        }

        public void Clear()
        {
            root = null;
            restricted = null;
        }

        public Restriction SetKind(RestrictionKind Kind)
        {
            return root = Restriction.Create(Kind);
        }

        public void Restrict()
        {
            restricted = table.AllRows().Where(m => root == null || root.Match(m)).ToArray();
            table.GoToFirst();
        }
    }

    public abstract class Restriction
    {
        public RestrictionKind Kind { get; private set; }

        internal static Restriction Create(RestrictionKind kind)
        {
            Restriction r;
            switch (kind)
            {
                case RestrictionKind.RES_AND: r = new RestrictionAnd(); break;
                case RestrictionKind.RES_OR: r = new RestrictionOr(); break;
                case RestrictionKind.RES_NOT: r = new RestrictionNot(); break;
                case RestrictionKind.RES_PROPERTY: r = new RestrictionProperty(); break;
                case RestrictionKind.RES_CONTENT: r = new RestrictionContent(); break;
                case RestrictionKind.RES_EXIST: r = new RestrictionExist(); break;
                // Any other kind, such as bitmask or size restrictions that Redemption supports,
                // throws NotSupportedException here.
                default: throw new NotSupportedException("Restriction " + kind);
            }
            r.Kind = kind;
            return r;
        }

        internal abstract bool Match(RDOMail m);
    }

    public class RestrictionAnd : Restriction
    {
        internal readonly List<Restriction> list = new List<Restriction>();

        public int Count { get { return list.Count; } }

        public Restriction Add(RestrictionKind Kind)
        {
            Restriction r = Create(Kind);
            list.Add(r);
            return r;
        }

        internal override bool Match(RDOMail m)
        {
            return list.All(r => r.Match(m));
        }
    }

    public class RestrictionOr : RestrictionAnd
    {
        internal override bool Match(RDOMail m)
        {
            return list.Any(r => r.Match(m));
        }
    }

    public class RestrictionNot : Restriction
    {
        private Restriction inner;

        public Restriction SetKind(RestrictionKind Kind)
        {
            return inner = Create(Kind);
        }

        internal override bool Match(RDOMail m)
        {
            return inner == null || !inner.Match(m);
        }
    }

    public class RestrictionProperty : Restriction
    {
        public int ulPropTag { get; set; }
        public PropsRelop relop { get; set; }
        public object lpProp { get; set; }

        internal override bool Match(RDOMail m)
        {
            object v = RDOStore.GetTagValue(m, ulPropTag);
            if (relop == PropsRelop.RELOP_RE) return v != null && Regex.IsMatch(Convert.ToString(v), Convert.ToString(lpProp));
            string[] ops = { "<", "<=", ">", ">=", "=", "<>" };
            if ((int)relop < 0 || (int)relop >= ops.Length) throw new NotSupportedException("Relop " + relop);
            return v != null && RDOStore.Test(RDOStore.Compare(v, lpProp), ops[(int)relop]);
        }
    }

    public class RestrictionContent : Restriction
    {
        public int ulPropTag { get; set; }
        public int ulFuzzyLevel { get; set; }
        public object lpProp { get; set; }

        internal override bool Match(RDOMail m)
        {
            // ulFuzzyLevel is ignored, so every content restriction is a case-insensitive
            // substring match, whereas MAPI honours full-string, prefix and case-sensitive levels.
            string v = Convert.ToString(RDOStore.GetTagValue(m, ulPropTag)), p = Convert.ToString(lpProp);
            return v != null && p != null && v.IndexOf(p, StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }

    public class RestrictionExist : Restriction
    {
        public int ulPropTag { get; set; }

        internal override bool Match(RDOMail m)
        {
            return RDOStore.GetTagValue(m, ulPropTag) != null;
        }
    }
}
