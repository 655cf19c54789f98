/*
 * Describes one key/value list entry with an optional foreign-key match, a check state and display
 * flags. Key, Value and FKMatch are fixed at construction; the internal constructors all chain
 * down to the two-argument one, which sets IsChecked and Disabled to false and MatchCode to null.
 */
namespace WebApp.KnockoutControls
{
    public class NItem
    {
        private readonly string _key;
        private readonly string _val;
        private readonly string _fk;

        internal NItem(string key, string val)
        {
            IsChecked = false;
            Disabled = false;
            MatchCode = null;

            _key = key;
            _val = val;
        }
        internal NItem(string key, string val, string fkMatch): this(key,val)
        {
            _fk = fkMatch;
        }

        /// <summary>
        /// IsChecked has a private setter, so this constructor chain is the only way to create a
        /// checked item.
        /// </summary>
        internal NItem(string key, string val, bool isChecked) : this(key, val)
        {
            IsChecked = isChecked;
        }
        internal NItem(string key, string val, string fkMatch, bool isChecked) 
            : this(key,val,isChecked)
        {
            _fk = fkMatch;
        }

        internal NItem(string key, string val, string fkMatch, bool isChecked, string matchCode)
            : this(key,val,fkMatch,isChecked)
        {
            MatchCode = matchCode;
        }

        public string Key { get { return _key; } }

        public string Value { get { return _val; } }

        public string FKMatch { get { return _fk; } }

        public bool IsChecked{get; private set;}

        public string MatchCode { get; set; }

        public string Value2 { get; set; }

        internal string GroupText { get; set; }

        public bool Disabled { get; set; }
        public bool Deleted { get; set; }

        public bool Disallowed { get; set; }
    }
}
