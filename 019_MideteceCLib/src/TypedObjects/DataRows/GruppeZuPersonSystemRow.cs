/*
 * Wraps one DataRow holding the keys PK_GruppeZuPerson, FK_Person and FK_Gruppe plus a few flags.
 * Its columns are exposed as typed properties that read through FieldI and write through SetFieldI
 * by column name, and the row reference is the only state.
 */
using System;
using System.Data;
using Midetec.Core.Data;

namespace Midetec.eCLib.TypedObjects.DataRows
{
    public class GruppeZuPersonSystemRow
    {
        public DataRow Row { get; private set; }

        public GruppeZuPersonSystemRow(DataRow row)
        {
            Row = row;
        }

        public Guid PK_GruppeZuPerson
        {
            get { return Row.FieldI<Guid>("PK_GruppeZuPerson"); }
            set { Row.SetFieldI("PK_GruppeZuPerson", value); }
        }

        public Guid FK_Person
        {
            get { return Row.FieldI<Guid>("FK_Person"); }
            set { Row.SetFieldI("FK_Person", value); }
        }

        /// <summary>
        /// FK_Gruppe is an int key, unlike the Guid keys FK_Person and PK_GruppeZuPerson, so values
        /// from one kind cannot be assigned to the other.
        /// </summary>
        public int FK_Gruppe
        {
            get { return Row.FieldI<int>("FK_Gruppe"); }
            set { Row.SetFieldI("FK_Gruppe", value); }
        }

        public Guid? FK
        {
            get { return Row.FieldI<Guid?>("FK"); }
            set { Row.SetFieldI("FK", value); }
        }

        public bool SystemGruppe
        {
            get { return Row.FieldI<bool>("SystemGruppe"); }
            set { Row.SetFieldI("SystemGruppe", value); }
        }

        public DateTime? TimeStamp
        {
            get { return Row.FieldI<DateTime?>("TimeStamp"); }
            set { Row.SetFieldI("TimeStamp", value); }
        }
    }
}
