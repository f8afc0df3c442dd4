// Stand-in for the Redemption library: the one in-memory message store of the process, its property tags and the filter evaluator.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Redemption
{
    /// <summary>
    /// Folders, items and named properties shared by every session and application of the process.
    /// Recorded state (displayed items, saved files, logons) is public for tests.
    /// </summary>
    public static class RDOStore
    {
        public static readonly object Sync = new object();
        public static readonly RDOFolder Root;
        public static readonly Dictionary<int, RDOFolder> DefaultFolders = new Dictionary<int, RDOFolder>();
        public static readonly Dictionary<string, RDOMail> Messages = new Dictionary<string, RDOMail>();
        public static readonly Dictionary<string, RDOAddressEntry> AddressEntries = new Dictionary<string, RDOAddressEntry>();
        public static readonly List<object> Displayed = new List<object>();
        public static readonly List<string> SavedFiles = new List<string>();
        public static int Logons, SendAndReceives;
        public static string CurrentUserAddress = "user@localhost";
        private static readonly Dictionary<string, int> namedIds = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

        static RDOStore()
        {
            Root = new RDOFolder("Mailbox", 0, null);
            Add(6, "Inbox", 0, Root); Add(5, "Sent Items", 0, Root); Add(16, "Drafts", 0, Root); Add(4, "Outbox", 0, Root);
            Add(3, "Deleted Items", 0, Root); Add(9, "Calendar", 1, Root); Add(10, "Contacts", 2, Root); Add(13, "Tasks", 3, Root);
            Add(11, "Journal", 4, Root); Add(12, "Notes", 5, Root); Add(23, "Junk E-mail", 0, Root); Add(25, "RSS Feeds", 6, Root);
            Add(28, "To-Do List", 3, Root); Add(29, "Managed Folders", 0, Root); Add(30, "Suggested Contacts", 2, Root);
            RDOFolder sync = Add(20, "Sync Issues", 0, Root);
            Add(19, "Conflicts", 0, sync); Add(21, "Local Failures", 0, sync); Add(22, "Server Failures", 0, sync);
            Add(18, "All Public Folders", 0, new RDOFolder("Public Folders", 0, null));
            // Unlike Redemption, which opens a real MAPI mailbox, this stub starts with empty
            // folders. It fills only the Inbox, and only from the files of the folder named by
            // VENTA_INBOX when that variable is set.
            Deliver(Environment.GetEnvironmentVariable("VENTA_INBOX"));
        }

        /// <summary>
        /// Puts each file of the folder into the Inbox as an unread mail, read from the text form that
        /// RDOMail.SaveAs writes (Subject, From, To, CC and Date lines, a blank line, the body).
        /// </summary>
        private static void Deliver(string folder)
        {
            if (string.IsNullOrEmpty(folder)) return;
            foreach (string file in Directory.GetFiles(folder).OrderBy(f => f, StringComparer.Ordinal))
            {
                string[] parts = File.ReadAllText(file).Replace("\r\n", "\n").Split(new[] { "\n\n" }, 2, StringSplitOptions.None);
                Dictionary<string, string> headers = parts[0].Split('\n').Where(l => l.Contains(":"))
                    .ToDictionary(l => l.Substring(0, l.IndexOf(':')), l => l.Substring(l.IndexOf(':') + 1).Trim(), StringComparer.OrdinalIgnoreCase);
                Func<string, string> header = name => headers.ContainsKey(name) ? headers[name] : "";
                RDOMail mail = GetDefaultFolder(6).Items.Add();
                mail.Subject = header("Subject");
                mail.SenderEmailAddress = mail.SenderName = header("From");
                foreach (string to in header("To").Split(';').Where(a => a.Trim().Length > 0)) mail.Recipients.AddEx(to.Trim(), null, "SMTP", 1);
                foreach (string cc in header("CC").Split(';').Where(a => a.Trim().Length > 0)) mail.Recipients.AddEx(cc.Trim(), null, "SMTP", 2);
                mail.SentOn = mail.ReceivedTime = DateTime.Parse(header("Date"), CultureInfo.InvariantCulture);
                mail.Sent = mail.UnRead = true;
                mail.Body = parts.Length > 1 ? parts[1] : "";
                mail.Save();
            }
        }

        private static RDOFolder Add(int id, string name, int type, RDOFolder parent)
        {
            return DefaultFolders[id] = parent.Folders.Add(name, type);
        }

        public static string NewId()
        {
            return "00000000" + Guid.NewGuid().ToString("N").ToUpperInvariant();
        }

        public static RDOFolder GetDefaultFolder(int id)
        {
            RDOFolder folder;
            if (!DefaultFolders.TryGetValue(id, out folder))
                throw new ArgumentException("No default folder " + id);
            return folder;
        }

        public static RDOMail GetMessage(string entryId)
        {
            RDOMail item = null;
            lock (Sync)
                if (entryId != null) Messages.TryGetValue(entryId, out item);
            return item;
        }

        public static RDOFolder GetFolder(string entryId)
        {
            return AllFolders(Root).Concat(DefaultFolders.Values).FirstOrDefault(f => f.EntryID == entryId);
        }

        public static IEnumerable<RDOFolder> AllFolders(RDOFolder folder)
        {
            yield return folder;
            foreach (RDOFolder child in folder.Folders)
                foreach (RDOFolder f in AllFolders(child))
                    yield return f;
        }

        /// <summary>Property tag (PT_UNICODE) of a named property; 0 if unknown and not to be created.</summary>
        public static int NamedId(string name, bool create)
        {
            lock (Sync)
            {
                int id;
                if (!namedIds.TryGetValue(name, out id))
                {
                    if (!create) return 0;
                    // Named properties get ids from 0x8500 upward in order of first use, shared by
                    // the whole process and without a property set GUID. In MAPI, the store itself
                    // maps a GUID and name to an id.
                    namedIds[name] = id = 0x8500 + namedIds.Count;
                }
                // The tag always carries type PT_UNICODE (0x001F), whatever type the caller needs,
                // while a MAPI tag carries the type asked for.
                return (id << 16) | 0x001F;
            }
        }

        public static string AddressEntryId(string address)
        {
            if (string.IsNullOrEmpty(address)) return null;
            string id = "AE" + BitConverter.ToString(Encoding.UTF8.GetBytes(address.ToLowerInvariant())).Replace("-", "");
            lock (Sync)
                if (!AddressEntries.ContainsKey(id))
                    AddressEntries[id] = new RDOAddressEntry { EntryID = id, Name = address, Address = address, SMTPAddress = address, Type = "SMTP" };
            return id;
        }

        /// <summary>Value of a property tag on an item or folder; null when not set.</summary>
        public static object GetTagValue(object obj, int tag)
        {
            // Only the id half of the tag is read and the type half is ignored, so tags that
            // differ only in type give the same value here, unlike MAPI, where the type is part of
            // the tag.
            int id = (tag >> 16) & 0xFFFF;
            RDOFolder folder = obj as RDOFolder;
            if (folder != null)
                return folder.Props.ContainsKey(id) ? folder.Props[id] : id == 0x10F4 ? (object)false : id == 0x3001 ? folder.Name : null;
            RDOMail m = obj as RDOMail;
            if (m == null) return null;
            if (m.Props.ContainsKey(id)) return m.Props[id];
            switch (id)
            {
                case 0x0E06: return m.ReceivedTime;
                case 0x0039: return m.SentOn;
                case 0x0E69: return !m.UnRead;
                case 0x0037: return m.Subject;
                case 0x1000: return m.Body;
                case 0x0FFF: return m.EntryID == null ? null : HexToBytes(m.EntryID);
                case 0x0C1F: case 0x5D01: return m.SenderEmailAddress;
                case 0x0C1A: return m.SenderName;
                case 0x001A: return m.MessageClass;
                case 0x0017: return m.Importance;
                case 0x0036: return m.Sensitivity;
                case 0x3007: return m.CreationTime;
                case 0x3008: return m.LastModificationTime;
            }
            if (id == ((NamedId("JxoSMTPSenderAddress", true) >> 16) & 0xFFFF)) return m.SenderEmailAddress;
            return null;
        }

        public static void SetTagValue(object obj, int tag, object value)
        {
            int id = (tag >> 16) & 0xFFFF;
            // Setting a tag only stores it in Props. GetTagValue then returns the new value, but
            // the item's own properties such as Subject keep their old values. In Redemption, a
            // property written by tag and the same property read by name are one value.
            if (obj is RDOFolder) ((RDOFolder)obj).Props[id] = value;
            else if (obj is RDOMail) ((RDOMail)obj).Props[id] = value;
            else throw new ArgumentException("Not a MAPI object");
        }

        /// <summary>Value of a property named in a filter: a public property of the item, else a named property.</summary>
        public static object GetNamedValue(RDOMail item, string name)
        {
            var p = item.GetType().GetProperty(name, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.IgnoreCase);
            if (p != null && p.GetIndexParameters().Length == 0) return p.GetValue(item, null);
            int tag = NamedId(name, false);
            if (tag == 0) throw new ArgumentException("Unknown property in filter: " + name);
            return GetTagValue(item, tag);
        }

        public static byte[] HexToBytes(string hex)
        {
            byte[] b = new byte[hex.Length / 2];
            for (int i = 0; i < b.Length; i++) b[i] = Convert.ToByte(hex.Substring(2 * i, 2), 16);
            return b;
        }

        /// <summary>Compares an item value with a filter or restriction value; null if they cannot be compared.</summary>
        public static int? Compare(object a, object b)
        {
            try
            {
                if (a is Enum) a = Convert.ToInt64(a);
                if (b is Enum) b = Convert.ToInt64(b);
                if (a is DateTime)
                    return ((DateTime)a).CompareTo(b is DateTime ? (DateTime)b : ParseDate(Convert.ToString(b, CultureInfo.InvariantCulture)));
                if (a is bool)
                    return ((bool)a).CompareTo(b is bool ? (bool)b : ParseBool(Convert.ToString(b, CultureInfo.InvariantCulture)));
                if (a is byte[]) a = BitConverter.ToString((byte[])a).Replace("-", "");
                if (b is byte[]) b = BitConverter.ToString((byte[])b).Replace("-", "");
                if (a != null && !(a is string) && a is IConvertible)
                    return Convert.ToDouble(a, CultureInfo.InvariantCulture).CompareTo(b is bool ? ((bool)b ? 1.0 : 0.0) : Convert.ToDouble(b, CultureInfo.InvariantCulture));
                return string.Compare(Convert.ToString(a, CultureInfo.InvariantCulture) ?? "", Convert.ToString(b, CultureInfo.InvariantCulture) ?? "", StringComparison.OrdinalIgnoreCase);
            }
            catch (FormatException) { return null; }
            catch (InvalidCastException) { return null; }
        }

        public static bool Test(int? c, string op)
        {
            if (c == null) return op == "<>";
            switch (op)
            {
                case "=": return c == 0;
                case "<>": return c != 0;
                case "<": return c < 0;
                case ">": return c > 0;
                case "<=": return c <= 0;
                case ">=": return c >= 0;
            }
            throw new ArgumentException("Unknown operator " + op);
        }

        private static DateTime ParseDate(string s)
        {
            DateTime d;
            string[] formats = { "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd HH:mm", "yyyy-MM-dd", "yyyy-MM-ddTHH:mm:ss", "dd.MM.yyyy HH:mm:ss", "dd.MM.yyyy HH:mm", "dd.MM.yyyy", "MM/dd/yyyy hh:mm tt", "MM/dd/yyyy HH:mm", "MM/dd/yyyy" };
            if (DateTime.TryParseExact(s.Trim(), formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out d)) return d;
            return DateTime.Parse(s, CultureInfo.InvariantCulture);
        }

        private static bool ParseBool(string s)
        {
            s = s.Trim().ToLowerInvariant();
            if (s == "true" || s == "1" || s == "-1" || s == "yes") return true;
            if (s == "false" || s == "0" || s == "no") return false;
            throw new FormatException(s);
        }
    }

    /// <summary>
    /// Filter text of Items.Find: [Prop] op value terms (op = &lt;&gt; &lt; &gt; &lt;= &gt;=, value 'text', number,
    /// True/False), joined by AND, OR, NOT and brackets.
    /// </summary>
    public class RDOFilter
    {
        private readonly List<string> tokens = new List<string>();
        private int pos;
        private readonly RDOMail item;

        private RDOFilter(List<string> tokens, RDOMail item)
        {
            this.tokens = tokens;
            this.item = item;
        }

        public static List<string> Tokenize(string text)
        {
            var list = new List<string>();
            var rx = new Regex(@"\s*(\[[^\]]*\]|'(?:[^']|'')*'|""(?:[^""]|"""")*""|<>|<=|>=|=|<|>|\(|\)|[^\s\[\]'""()<>=]+)");
            int i = 0;
            text = text ?? "";
            while (i < text.Length)
            {
                Match m = rx.Match(text, i);
                if (!m.Success || m.Index != i)
                {
                    if (text.Substring(i).Trim().Length == 0) break;
                    throw new ArgumentException("Cannot read filter at: " + text.Substring(i));
                }
                list.Add(m.Groups[1].Value);
                i += m.Length;
            }
            return list;
        }

        public static bool Matches(List<string> tokens, RDOMail item)
        {
            if (tokens.Count == 0) return true;
            var f = new RDOFilter(tokens, item);
            bool r = f.Or();
            if (f.pos != tokens.Count) throw new ArgumentException("Unexpected text in filter: " + tokens[f.pos]);
            return r;
        }

        private string Peek()
        {
            return pos < tokens.Count ? tokens[pos] : null;
        }

        private string Next()
        {
            if (pos >= tokens.Count) throw new ArgumentException("Filter ends too early");
            return tokens[pos++];
        }

        private bool IsWord(string word)
        {
            return string.Equals(Peek(), word, StringComparison.OrdinalIgnoreCase);
        }

        private bool Or()
        {
            bool r = And();
            while (IsWord("OR")) { pos++; r = And() | r; }
            return r;
        }

        private bool And()
        {
            bool r = Not();
            while (IsWord("AND")) { pos++; r = Not() & r; }
            return r;
        }

        private bool Not()
        {
            if (IsWord("NOT")) { pos++; return !Not(); }
            if (Peek() == "(")
            {
                pos++;
                bool r = Or();
                if (Next() != ")") throw new ArgumentException("Missing ) in filter");
                return r;
            }
            return Term();
        }

        private bool Term()
        {
            string prop = Next();
            if (!prop.StartsWith("[")) throw new ArgumentException("Property expected in filter: " + prop);
            string op = Next().ToUpperInvariant();
            object value = Literal(Next());
            object actual = RDOStore.GetNamedValue(item, prop.Substring(1, prop.Length - 2));
            if (op == "LIKE")
            {
                string pattern = "^" + Regex.Escape(Convert.ToString(value)).Replace("%", ".*").Replace("_", ".") + "$";
                return Regex.IsMatch(Convert.ToString(actual) ?? "", pattern, RegexOptions.IgnoreCase | RegexOptions.Singleline);
            }
            // As in a MAPI restriction, an item without the property matches no comparison on it.
            return actual != null && RDOStore.Test(RDOStore.Compare(actual, value), op);
        }

        private static object Literal(string t)
        {
            if (t.StartsWith("'")) return t.Substring(1, t.Length - 2).Replace("''", "'");
            if (t.StartsWith("\"")) return t.Substring(1, t.Length - 2).Replace("\"\"", "\"");
            if (t.Equals("True", StringComparison.OrdinalIgnoreCase)) return true;
            if (t.Equals("False", StringComparison.OrdinalIgnoreCase)) return false;
            return t;
        }
    }
}
