/*
 * Caches localization objects in a dictionary keyed by the lowercased name plus an optional mode
 * suffix, and loads missing ones from the database when the indexer first asks for them. A lookup
 * checks the exact key, calls Load when that key is absent, then retries with the fallback key
 * that drops the mode suffix. Load fetches rows through LocObjectStoreLoader and copies the
 * "<Default>" attribute's rights onto attributes marked DeriveRights. It then adds the result,
 * merging into an existing entry without overwriting that entry's attributes. Loading only happens
 * when LoadingEnabled is set or the app is a web app, and never in design mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IBusinessLayerBase;

namespace BusinessLayerBase
{
    /// <summary>
    ///Liste von lokalisierten Dokumenten
    ///</summary>
    internal class LocObjectStore : ILocObjectStore
    {
        /// <summary>
        /// Keys come from LocHelper.GetName, e.g. "artikel" or "artikel_edit", so names match
        /// regardless of case.
        /// </summary>
        private readonly Dictionary<string, ILocObject> _htObjects = new Dictionary<string, ILocObject>();

        public ILocObject[] All
        {
            get { return _htObjects.Values.ToArray(); }
        }

        public ILocObject this[string name]
        {
            get { return this[name, null]; }
        }

        public ILocObject this[string name, string mode]
        {
            get
            {
                // Checks only the exact key without fallback, so a missing "artikel_edit" is
                // loaded even when "artikel" is already cached.
                if (!Contains(name, mode))
                    Load(name, mode);

                var loc = TryGet(name, mode);

                if (loc == null)
                {
                    // This empty object is not stored, so the next access for the same key tries
                    // Load again and returns another fresh object.
                    loc = new LocObject {Root = this, Name = name, Mode = mode};
                }
                return loc;
            }
        }

        /// <summary>
        /// is false per default and must be switched on before loading is possible (web apps always load).
        /// e.g. (LoadingEnabled=true during initial login sequence will not load database which is not visible yet!)
        /// in that case use LoadingEnabled=false before that point and set it back to true when possible.
        /// </summary>
        public bool LoadingEnabled { get; set; }

        public void Clear()
        {
            _htObjects.Clear();
        }

        public bool Contains(string name)
        {
            return Contains(name, null);
        }

        public bool Contains(string name, string mode)
        {
            return TryGet(name, mode, false) != null;
        }

        public void Add(ILocObject obj)
        {
            var name = LocHelper.GetName(obj.Name, obj.Mode);

            if (_htObjects.ContainsKey(name))
            {
                var o = (LocObject)_htObjects[name];
                // When the key already exists, the incoming object's attributes are copied in only
                // where no attribute of that name exists yet.
                o.Merge(obj, false); // existierende Eintraege nicht ueberscheiben
            }
            else
                _htObjects.Add(name, obj);
        }

        public ILocObject AddClone(string source, string name)
        {
            return AddClone(this[source], name);
        }

        public ILocObject AddClone(ILocObject obj, string name)
        {
            // The copy keeps the source's Mode, so the clone is stored under the new name plus
            // that mode suffix.
            var newObj = obj.Copy(name);
            Add(newObj);
            return newObj;
        }

        internal void Load(string name, string mode)
        {
            string user;
            bool showOriginalTranslations = false;
            string lang = null;
            int fk_Client = -1;

            if (BusinessBaseObject.Ticket.User != null)
            {
                user = BusinessBaseObject.Ticket.User.PK_User ?? Guid.Empty.ToString();
                showOriginalTranslations = BusinessBaseObject.Ticket.User.ShowOriginalTranslations;
                lang = BusinessBaseObject.Ticket.User.SpracheUI;
                fk_Client = BusinessBaseObject.Ticket.User.FK_Client;
            }
            else
            {
                // Without a logged-in user, loading uses an empty GUID as the user, client -1, and
                // the ticket language or "EN-GB".
                user = Guid.Empty.ToString();
                lang = BusinessBaseObject.Ticket.TicketLanguage ?? "EN-GB";
            }

            Load(name, mode, lang, user, showOriginalTranslations, fk_Client);
        }

        internal void Load(string name, string mode, string lang, string user, bool showOriginalTranslations, int fk_Client)
        {
            if (IDataAccessLayerBase.ApplicationSettings.IsDesignMode  ||  (!LoadingEnabled && !IDataAccessLayerBase.ApplicationSettings.IsWebApp)) 
                return;

            if (name.StartsWith("lng"))     // bei KLOffice kommt der Name als lng???
                name = name.Substring(3);

            var obj = new LocObjectStoreLoader().Load(name, mode, lang, user, showOriginalTranslations, fk_Client);
            obj.Root = this;

            // Attributes flagged DeriveRights take Visible, Enabled and Required from the
            // "<Default>" row of the same object.
            var defaultLoc = obj.TryGet(LocObject.DEFAULTATTRIBUTENAME);
            if (defaultLoc != null)
            {
                foreach (var locAttr in obj.Cast<ILocAttribute>().Where(locAttr => locAttr.DeriveRights))
                {
                    locAttr.Visible = defaultLoc.Visible;
                    locAttr.Enabled = defaultLoc.Enabled;
                    locAttr.Required = defaultLoc.Required;
                }
            }

            Add(obj);
        }

        public ILocObject TryGet(string name)
        {
            return TryGet(name, null);
        }

        public ILocObject TryGet(string name, string mode)
        {
            return TryGet(name, mode, true);
        }

        public ILocObject TryGet(string name, string mode, bool fallback)
        {
            var locName = LocHelper.GetName(name, mode);

            if (_htObjects.ContainsKey(locName))
            {
                return _htObjects[locName];
            }
            if (fallback)
            {
                // e.g. "artikel_edit" falls back to "artikel"; a key without an underscore has no
                // fallback and yields null.
                locName = LocHelper.GetFallbackName(locName);
                if (locName == null)
                    return null;

                if (_htObjects.ContainsKey(locName))
                    return _htObjects[locName];
            }
            return null;
        }
    }
}
