/*
 * Typed DataTable that creates five columns in its constructor and makes every row a PersonRow:
 * the overrides of GetRowType and NewRowFromBuilder make NewRow return PersonRow, so GetNewRow and
 * the indexer can cast safely. A row from GetNewRow stays detached until it is passed to Add.
 */
using System;
using System.Data;

namespace Midetec.eCLib.TypedObjects.DataTables
{
    public class PersonTable : DataTable
    {
        /// <summary>
        /// Casts whatever row sits at idx; an index outside Rows throws from the Rows collection.
        /// </summary>
        public PersonRow this[int idx]
        {
            get { return (PersonRow)Rows[idx]; }
        }

        public PersonTable()
        {
            Columns.Add(new DataColumn("PK_Person", typeof(Guid)));
            Columns.Add(new DataColumn("Anrede", typeof(string)));
            Columns.Add(new DataColumn("Anrede2", typeof(string)));
            Columns.Add(new DataColumn("Vorname", typeof(string)));
            Columns.Add(new DataColumn("Nachname", typeof(string)));
        }

        public void Add(PersonRow row)
        {
            Rows.Add(row);
        }

        public void Remove(PersonRow row)
        {
            Rows.Remove(row);
        }

        public PersonRow GetNewRow()
        {
            var row = (PersonRow)NewRow();
            return row;
        }

        protected override Type GetRowType()
        {
            return typeof(PersonRow);
        }

        protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
        {
            return new PersonRow(builder);
        }
    }
}
