/*
 * Holds one data context record as plain auto-properties: an enum value, two int keys, a Guid, a
 * name and six bool flags. It has no logic or validation, so unset members keep the CLR defaults
 * (0, Guid.Empty, null, false) and callers must fill every value they rely on.
 */
using System;
namespace Midetec.eCLib
{
    public class DatenKontext
    {
        public DatenKontextEnum DatenKontextValue
        {
            get;
            set;
        }

        public int FK_DatenKontext
        {
            get;
            set;
        }

        public int FK_ST
        {
            get;
            set;
        }

        public Guid FK_Objekt
        {
            get;
            set;
        }

        public String DatenKontextName
        {
            get;
            set;
        }

        public bool ReadOnly
        {
            get;
            set;
        }

        public bool Editable
        {
            get;
            set;
        }

        public bool Visible
        {
            get;
            set;
        }

        public bool Upload
        {
            get;
            set;
        }

        public bool OpenPerson
        {
            get;
            set;
        }

        public bool Delete
        {
            get;
            set;
        }
    }
}
