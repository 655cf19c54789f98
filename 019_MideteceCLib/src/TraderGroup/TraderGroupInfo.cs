/*
 * Carries the grouping flags and master/child ids read by TraderGroup.GetDaten, the table and
 * origin keys that callers set for the update procedures, and a child list that TraderGroupObject
 * fills in.
 */
using System;
using System.Collections.Generic;

namespace Midetec.eCLib.TraderGroup
{
    public class TraderGroupInfo
    {
        public bool IsParent { get; set; }
        public bool IsChild { get; set; }
        public bool ReadOnly { get; set; }
        /// <summary>
        /// Nullable because the query can return no master. TraderGroupObject calls .Value on it
        /// for parent entries.
        /// </summary>
        public Guid? PK_PersonMaster { get; set; }
        public Guid? PK_PersonChild { get; set; }
        public string NameMaster { get; set; }


        public string Tablename { get; set; }
        public Guid PK_Origin { get; set; }
        public List<Guid> PK_Origins { get; set; }
        public string AdditionalTablename { get; set; }
        public Guid Additional_PK_Origin { get; set; }


        /// <summary>
        /// Stays null until TraderGroupObject loads children; for parent entries in a list load, it
        /// is set to the child list.
        /// </summary>
        public List<Tuple<Guid, string>> Childs { get; set; }
    }
}
