using System;
using System.Collections;
using System.Linq;
using IBusinessLayerBase;
using Midetec.Core.Diagnostics;

namespace BusinessLayerBase
{
    // - Eine Lokalisierung für ein Objekt besteht aus der Übersetzung der Bezeichnungen aller seiner Attribute
    //   und der zugehörigen Tooltips.
    // - Lokalisierungsobjekte können Standardmethoden vorhalten, diese werden von
    //   mehreren Objekte genutzt. Standardmethoden sind unter dem Namen "StandardMethoden" zu finden.
    //    Wird die für ein Objekte benötigte Lokalisierung nicht bereit stehen, wird versucht
    //    die Bezeichnung im Objekt "StandardMethoden" zu finden.
    // - Besondere Attributtexte können auch nur beschreibende Texte enthalten.
    //   Diese sind nicht mit LabelAttribut belegt und werden nicht automatisch gesetzt.

    internal class LocObject : ILocObject, IEnumerable
    {
        public const string DEFAULTOBJECTNAME = "StandardMethoden";
        public const string DEFAULTATTRIBUTENAME = "<Default>";

        /// <summary>
        /// Keys are lower-cased attribute names, so lookups are case-insensitive.
        /// </summary>
        private readonly Hashtable _htAttributes = new Hashtable();

        internal LocObject()
        {
        }

        public ILocObjectStore Root { get; set; }
        public string Name { get; set; }
        public string Mode { get; set; }

        public ILocAttribute[] All
        {
            get { return _htAttributes.Values.Cast<ILocAttribute>().ToArray(); }
        }

        public ILocAttribute Create(string name, string text, bool visible, bool enabled)
        {
            return new LocAttribute {Name = name, Text = text, Visible = visible, Enabled = enabled};
        }

        ///<summary>
        /// Get localization text with name 'name'.
        /// if missing use defaults from 'StandardMethoden' and &lt;Default&gt;
        /// returns new locattribute with all values set to name
        ///</summary>
        public ILocAttribute Get(string name)
        {
            var attr = TryGet(name);
            if (attr == null)
            {
                var attrFromStandardMethoden = Root[DEFAULTOBJECTNAME].TryGet(name);
                var attrDefault = TryGet(DEFAULTATTRIBUTENAME);

                return new LocAttribute
                           {
                               Name = name,
                               Text = attrFromStandardMethoden != null ? attrFromStandardMethoden.Text : name,
                               ToolTip = attrFromStandardMethoden != null ? attrFromStandardMethoden.ToolTip : name,
                               Visible = (attrDefault == null || attrDefault.Visible),
                               Enabled = (attrDefault == null || attrDefault.Enabled),
                               Required = (attrDefault != null && attrDefault.Required),
                               AlphaNumSort = false
                           };
            }
            return attr;
        }

        ///<summary>
        /// Get localization text with name 'name'.
        /// if missing return null
        ///</summary>
        public ILocAttribute TryGet(string name)
        {
            // Contains also succeeds when only "StandardMethoden" holds the name, so the second
            // lookup below can get the shared attribute.
            if (!Contains(name))
                return null;

            if (_htAttributes.ContainsKey(name.ToLower()))
                return (ILocAttribute)_htAttributes[name.ToLower()];
            var attr = Root[DEFAULTOBJECTNAME][name];
            // This marks the shared instance held by "StandardMethoden" itself, so the flag then
            // shows for every page that reads it.
            if (attr != null)
                attr.FromStandardMethoden = true;

            return attr;
        }

        public string GetText(string name)
        {
            return GetText(name, "");
        }

        public string GetText(string name, string defaultValue)
        {
            var attr = TryGet(name);
            return attr != null ? attr.Text : defaultValue;
        }

        public string GetToolTip(string name)
        {
            return GetToolTip(name, "");
        }

        public string GetToolTip(string name, string defaultValue)
        {
            var attr = TryGet(name);
            return attr != null ? attr.ToolTip : defaultValue;
        }

        public ILocAttribute this[string name]
        {
            get { return Get(name); }
        }

        /// <summary>
        /// Copies this ILocObject to a new one with identical Name, Root and Mode.
        /// </summary>
        public ILocObject Copy()
        {
            return Copy(Name);
        }

        /// <summary>
        /// Copies this ILocObject to a new one with identical Root and Mode but a custom name.
        /// </summary>
        /// <param name="name">Name der neuen Kopie.</param>
        public ILocObject Copy(string name)
        {
            ILocObject newObj = new LocObject {Name = name, Mode = Mode, Root = Root};

            // Attributes are copied so that changes to the copy do not reach this object.
            foreach (ILocAttribute attr in this)
            {
                newObj.Add(attr.Copy());
            }

            return newObj;
        }

        /// <summary>
        /// overwrites own attributes
        /// </summary>
        /// <param name="obj"></param>
        public void Merge(ILocObject obj)
        {
            Merge(obj, true);
        }

        /// <summary>
        /// With OverwriteWhenExists false, an attribute already present is kept and the incoming
        /// one is skipped.
        /// </summary>
        public void Merge(ILocObject obj, bool OverwriteWhenExists)
        {
            if (RuntimeTracing.IsEnabled)
                RuntimeTracing.TraceMergeLoc("Merge", obj.Name, Name, "OverwriteWhenExists = " + OverwriteWhenExists);

            Console.WriteLine("-- LocObjectStore.cs: Merge() from " + obj.Name + "; OverwriteWhenExists = " + OverwriteWhenExists + " --");
            foreach (ILocAttribute attr in obj)
            {
                if (_htAttributes.ContainsKey(attr.Name.ToLower()))
                {
                    if (!OverwriteWhenExists)
                        continue;
                    _htAttributes.Remove(attr.Name.ToLower());
                }
                Add(attr.Copy()); // Kopieren ist noetig, sonst aendert man den Orginal Attribut!
            }
        }

        public void MergeTranslation(ILocObject obj, bool ignoreExisting = false)
        {
            if (RuntimeTracing.IsEnabled)
                RuntimeTracing.TraceMergeLoc("MergeTranslation", obj.Name, Name, "ignoreExisting = " + ignoreExisting);

            Console.WriteLine("-- LocObjectStore.cs: MergeTranslation from " + obj.Name + " to " + Name + " --");
            foreach (ILocAttribute attr in obj)
            {
                if (_htAttributes.ContainsKey(attr.Name.ToLower()))
                {
                    // With ignoreExisting set, only attributes not marked LocEntered take the new
                    // text; otherwise every existing one does.
                    if (!ignoreExisting || !((LocAttribute)_htAttributes[attr.Name.ToLower()]).LocEntered)
                        ((ILocAttribute)_htAttributes[attr.Name.ToLower()]).CopyText(attr);
                }
                else
                    Add(attr.Copy()); // Kopieren ist noetig, sonst aendert man den Orginal Attribut!
            }
        }

        public bool Contains(string name)
        {
            if (name == null)
                return false;

            if (_htAttributes.ContainsKey(name.ToLower()))
                return true;

            // The "StandardMethoden" object itself does not look in itself again; this keeps
            // lookups from recursing and keeps the indexer load from looping.
            if (Root != null && LocHelper.GetName(Name, null) != DEFAULTOBJECTNAME.ToLower() && // default must be loaded once without fallback
                Root[DEFAULTOBJECTNAME].Contains(name))
                return true;

            return false;
        }

        public void Add(ILocAttribute attribute)
        {
            // The first attribute for a name wins; later duplicates are silently ignored.
            if (!_htAttributes.ContainsKey(attribute.Name.ToLower()))
                _htAttributes.Add(attribute.Name.ToLower(), attribute);
        }

        public IEnumerator GetEnumerator()
        {
            return _htAttributes.Values.GetEnumerator();
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
