/*
 * Keyed options for a copy: person ids, a flag to skip persons, object ids to copy, and two
 * integer settings.
 */
using System;
using System.Collections.Generic;

namespace ValnoVio.DocumentManagerBase
{
    public class CopyItem:KeyItem
    {
        public CopyItem(Guid key)
            : base(key)
        {

        }

        public Guid CopyPerson{get;set;}

        public Guid CopyPerson2{get;set;}
        
        public bool DoNotCopyPersons{get;set;}
        
        /// <summary>
        /// Starts as an empty list so callers can add to it without creating one, though the setter
        /// accepts a replacement, including null.
        /// </summary>
        private List<Guid> copyObjects = new List<Guid>();

        public List<Guid> CopyObjects
        {
            get { return copyObjects; }
            set { copyObjects = value; }
        }

        private int copySystemfileart;

        public int CopySystemfileart
        {
            get { return copySystemfileart; }
            set { copySystemfileart = value; }
        }

        public int CopyFilemanagerFormKey { get; set; }

    }
}
