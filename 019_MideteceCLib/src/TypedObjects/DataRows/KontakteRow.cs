/*
 * Wraps one DataRow of contact data as typed properties that read through FieldI and write through
 * SetFieldI by column name, keeping no values of its own beyond the row reference. SetKontaktart
 * is the one helper beyond plain column access: it turns an enum value into the int stored in
 * FK_ST.
 */
using System;
using System.Data;
using Midetec.Core.Data;

namespace Midetec.eCLib.TypedObjects.DataRows
{
    public class KontakteRow
    {
        public DataRow Row { get; private set; }

        public KontakteRow(DataRow row)
        {
            Row = row;
        }

        public Guid PK_Kontakt
        {
            get { return Row.FieldI<Guid>("PK_Kontakt"); }
            set { Row.SetFieldI("PK_Kontakt", value); }
        }

        public Guid FK_Person
        {
            get { return Row.FieldI<Guid>("FK_Person"); }
            set { Row.SetFieldI("FK_Person", value); }
        }

        public int FK_ST
        {
            get { return Row.FieldI<int>("FK_ST"); }
            set { Row.SetFieldI("FK_ST", value); }
        }

        public string Kontakte
        {
            get { return Row.FieldI<string>("Kontakte"); }
            set { Row.SetFieldI("Kontakte", value); }
        }

        public string Anmerkung
        {
            get { return Row.FieldI<string>("Anmerkung"); }
            set { Row.SetFieldI("Anmerkung", value); }
        }

        public bool Standard
        {
            get { return Row.FieldI<bool>("Standard"); }
            set { Row.SetFieldI("Standard", value); }
        }

        public DateTime? TimeStamp
        {
            get { return Row.FieldI<DateTime?>("TimeStamp"); }
            set { Row.SetFieldI("TimeStamp", value); }
        }

        /// <summary>
        /// FK_User and FK_UserAnl are read as nullable Guids, unlike FK_Person, which is read as a
        /// plain Guid.
        /// </summary>
        public Guid? FK_User
        {
            get { return Row.FieldI<Guid?>("FK_User"); }
            set { Row.SetFieldI("FK_User", value); }
        }

        public Guid? FK_UserAnl
        {
            get { return Row.FieldI<Guid?>("FK_UserAnl"); }
            set { Row.SetFieldI("FK_UserAnl", value); }
        }

        public bool Public
        {
            get { return Row.FieldI<bool>("Public"); }
            set { Row.SetFieldI("Public", value); }
        }

        /// <summary>
        /// Casts the enum to its underlying int and writes it through the FK_ST setter, so the
        /// enum's numeric values must equal the codes stored in that column. An undefined enum
        /// value is cast and written all the same, because nothing here checks it.
        /// </summary>
        public void SetKontaktart(Kontakte.Kontaktart art)
        {
            FK_ST = (int)art;
        }
    }
}
