// The example's ticket: 001's Ticket loads its texts and rights from SQL Server, which the example
// has not. This one keeps the page data storage in a dictionary and hands out a localisation store
// that holds no texts, so each control keeps its own (default) text and stays visible and enabled.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security.Principal;
using IBusinessLayerBase;
using IBusinessLayerBase.Authentication;
using IDataAccessLayerBase;

namespace WebApp.Example
{
    /// <summary>
    /// Implements ITicket without a database. Members that would need one throw
    /// NotSupportedException. The identity is always "guest", IsInRole is false for any role, and
    /// isValid is always true.
    /// </summary>
    public class ExampleTicket : ITicket
    {
        const string NoDatabase = "The example has no database behind its ticket.";
        /// <summary>
        /// Backs the ticket's indexer. Keys use the default comparer, so they are case-sensitive.
        /// Reset empties it.
        /// </summary>
        readonly Dictionary<string, object> m_store = new Dictionary<string, object>();
        /// <summary>
        /// The same store instance is returned by LocObjectStoreWeb for the ticket's whole life.
        /// </summary>
        readonly ExampleLocStore m_loc = new ExampleLocStore();

        public ExampleTicket(string language)
        {
            // Both language properties carry the one value. ExamplePage creates a ticket in each
            // OnPreInit, so TicketID is new on every request.
            Sprache = TicketLanguage = language;
            TicketID = Guid.NewGuid().ToString();
            // The navigation table is stored once, at construction. Reset clears it together with
            // everything else in the store.
            this["PageZuContextDataTable"] = Navigation();
        }

        /// <summary>
        /// The navigation table (tblPageZuContext rows) as the business layer leaves it in the ticket: the example's one page.
        /// </summary>
        static DataTable Navigation()
        {
            var t = new DataTable("PageZuContext");
            foreach (var c in "PK_PageZuContext FK_PageZuContextParent FK_PageZuContextRedirect FK_Page HelpDocumentObject".Split(' ')) t.Columns.Add(c, typeof(Guid));
            foreach (var c in "Index_Eintrag NoLayout CountGruppe FK_FilemanagerForm FaktorReihung".Split(' ')) t.Columns.Add(c, typeof(int));
            foreach (var c in "IsMenu IsPopup IsAssistant existHelp restricted Visible Enabled SysGruppe CheckGruppe Nutriweb CheckHasData HasFeedbackData CreateAuthToken".Split(' ')) t.Columns.Add(c, typeof(bool));
            foreach (var c in "PageName MenuName Infotext MenuNameLocOriginal PageKey ExternalLink ExternalLinkIconClass".Split(' ')) t.Columns.Add(c, typeof(string));
            var r = t.NewRow();
            // Bool columns default to false and int columns to 0. Guid and string columns stay
            // DBNull unless set below.
            foreach (DataColumn c in t.Columns) if (c.DataType == typeof(bool)) r[c] = false; else if (c.DataType == typeof(int)) r[c] = 0;
            // Fixed keys give the single navigation row the same identity in every ticket.
            r["PK_PageZuContext"] = new Guid("6f1d2c3a-0b4e-4a7d-9c61-2e5f8a9b0c11"); r["FK_Page"] = new Guid("0c9e8d7b-6a5f-4e3d-8c2b-1a0f9e8d7c62");
            // The chained assignment sets IsMenu, Visible and Enabled all to true.
            r["PageName"] = "Example.aspx"; r["MenuName"] = "Example"; r["IsMenu"] = r["Visible"] = r["Enabled"] = true;
            t.Rows.Add(r);
            return t;
        }

        public object this[string key]
        {
            // A null or unknown key reads as null instead of throwing. Writing with a null key
            // still throws, since the dictionary rejects null keys.
            get { object value; return key != null && m_store.TryGetValue(key, out value) ? value : null; }
            set { m_store[key] = value; }
        }
        public ILocObjectStore LocObjectStoreWeb { get { return m_loc; } }
        public string TicketID { get; private set; }
        public IUser User { get { return null; } }
        public string Sprache { get; private set; }
        public string TicketLanguage { get; private set; }
        public bool PkContextOff { get; set; }
        public Guid PK_Context { get; set; }
        public bool Restricted { get; set; }
        public Guid RestrictedPage { get; set; }
        public string Mode { get; set; }
        public string IP { get { return "127.0.0.1"; } }
        public int DTSCounter { get; set; }
        public int ActiveDataStorage { get; set; }
        public ISystemEinstellungen SysEinstellungen { get { throw new NotSupportedException(NoDatabase); } }
        public void Log() { throw new NotSupportedException(NoDatabase); }
        public void UpdateLog() { throw new NotSupportedException(NoDatabase); }
        /// <summary>
        /// Clears both the value store and all localisation objects created so far.
        /// </summary>
        public void Reset() { m_store.Clear(); m_loc.Clear(); }
        public int Kill(string urlNutriWeb = null, string sessionId = null) { throw new NotSupportedException(NoDatabase); }
        public bool isValid() { return true; }
        public IIdentity Identity { get { return new GenericIdentity("guest"); } }
        public bool IsInRole(string role) { return false; }
    }

    /// <summary>
    /// A store of localisation objects kept in memory; an object asked for and not held is made empty and kept.
    /// </summary>
    public class ExampleLocStore : ILocObjectStore
    {
        /// <summary>
        /// Names compare case-insensitively, so "Example" and "EXAMPLE" reach the same object.
        /// </summary>
        readonly Dictionary<string, ILocObject> m_objects = new Dictionary<string, ILocObject>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// The mode is appended to the name: ("Page", null) gives "Page", and ("Page", "Edit")
        /// gives "Page_Edit".
        /// </summary>
        static string Key(string name, string mode) { return mode == null ? name : name + "_" + mode; }
        public ILocObject[] All { get { return m_objects.Values.ToArray(); } }
        public ILocObject this[string name] { get { return this[name, null]; } }
        public ILocObject this[string name, string mode]
        {
            // Never returns null. A missing object is created empty and stored, so a later
            // Contains for it is true.
            get { return TryGet(name, mode) ?? AddEmpty(name, mode); }
        }
        ILocObject AddEmpty(string name, string mode) { var obj = new ExampleLocObject { Name = name, Mode = mode }; Add(obj); return obj; }
        public void Clear() { m_objects.Clear(); }
        public bool Contains(string name) { return Contains(name, null); }
        public bool Contains(string name, string mode) { return m_objects.ContainsKey(Key(name, mode)); }
        /// <summary>
        /// Takes ownership of the object by pointing its Root at this store. An object with the
        /// same name and mode replaces the old one.
        /// </summary>
        public void Add(ILocObject obj) { obj.Root = this; m_objects[Key(obj.Name, obj.Mode)] = obj; }
        /// <summary>
        /// Goes through the indexer, so a missing source is first created empty and then cloned.
        /// </summary>
        public ILocObject AddClone(string source, string name) { return AddClone(this[source], name); }
        public ILocObject AddClone(ILocObject obj, string name) { var copy = obj.Copy(name); Add(copy); return copy; }
        public ILocObject TryGet(string name) { return TryGet(name, null); }
        public ILocObject TryGet(string name, string mode) { return TryGet(name, mode, true); }
        public ILocObject TryGet(string name, string mode, bool fallback)
        {
            ILocObject obj;
            // Looks up name plus mode first, then, with fallback, the name alone. For example,
            // ("Page", "Edit") with only "Page" stored returns the "Page" object.
            if (m_objects.TryGetValue(Key(name, mode), out obj) || (fallback && m_objects.TryGetValue(name, out obj)))
                return obj;
            return null;
        }
        public bool LoadingEnabled { get; set; }
    }

    /// <summary>
    /// The texts of one page, by control name; a text not held is the default the caller gives, or the name.
    /// </summary>
    public class ExampleLocObject : ILocObject
    {
        /// <summary>
        /// Names compare case-insensitively. Create throws, so attributes only arrive through Add
        /// and Merge.
        /// </summary>
        readonly Dictionary<string, ILocAttribute> m_attributes = new Dictionary<string, ILocAttribute>(StringComparer.OrdinalIgnoreCase);

        public string Name { get; set; }
        public string Mode { get; set; }
        public ILocObjectStore Root { get; set; }
        public ILocAttribute[] All { get { return m_attributes.Values.ToArray(); } }
        public ILocAttribute this[string name] { get { return Get(name); } }
        /// <summary>
        /// Unlike TryGet, this throws KeyNotFoundException for a name not held. On an object the
        /// store created empty, that is any name.
        /// </summary>
        public ILocAttribute Get(string name)
        {
            var attr = TryGet(name);
            if (attr == null)
                throw new KeyNotFoundException(name);
            return attr;
        }
        public ILocAttribute TryGet(string name) { ILocAttribute attr; return m_attributes.TryGetValue(name, out attr) ? attr : null; }
        public ILocAttribute Create(string name, string text, bool visible, bool enabled) { throw new NotSupportedException("The example holds no texts."); }
        public string GetText(string name) { return GetText(name, name); }
        /// <summary>
        /// Missing attributes and empty texts both fall back. GetText(name) uses the name itself as
        /// the default, so "txtName" yields "txtName".
        /// </summary>
        public string GetText(string name, string defaultValue) { var attr = TryGet(name); return attr == null || string.IsNullOrEmpty(attr.Text) ? defaultValue : attr.Text; }
        public string GetToolTip(string name) { return GetToolTip(name, null); }
        /// <summary>
        /// Tooltips fall back to null when no default is given.
        /// </summary>
        public string GetToolTip(string name, string defaultValue) { var attr = TryGet(name); return attr == null || string.IsNullOrEmpty(attr.ToolTip) ? defaultValue : attr.ToolTip; }
        public ILocObject Copy() { return Copy(Name); }
        /// <summary>
        /// The copy keeps Mode and Root and shares the same attribute instances, because Merge adds
        /// the references as given.
        /// </summary>
        public ILocObject Copy(string name) { var copy = new ExampleLocObject { Name = name, Mode = Mode, Root = Root }; copy.Merge(this); return copy; }
        public void Add(ILocAttribute attribute) { m_attributes[attribute.Name] = attribute; }
        public void Merge(ILocObject obj) { Merge(obj, true); }
        public void Merge(ILocObject obj, bool OverwriteWhenExists)
        {
            // With overwriting, later attributes replace same-named ones. Without it, existing
            // ones are kept.
            foreach (var attr in obj.All)
                if (OverwriteWhenExists || !Contains(attr.Name))
                    Add(attr);
        }
        /// <summary>
        /// The flag is inverted: ignoreExisting true keeps existing attributes, and false lets the
        /// translation overwrite them.
        /// </summary>
        public void MergeTranslation(ILocObject obj, bool ignoreExisting = false) { Merge(obj, !ignoreExisting); }
        public bool Contains(string name) { return m_attributes.ContainsKey(name); }
        public IEnumerator GetEnumerator() { return m_attributes.Values.GetEnumerator(); }
    }
}
