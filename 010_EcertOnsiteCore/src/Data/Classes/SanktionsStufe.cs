/*
 * Wraps a sanction-level row that is either a SanktionsStufe row itself or a row that references
 * one through FK_SanktionsStufe. ID, Punkte, Reihung, Modell and IDSanktionsStufenModell read from
 * the row that was passed in. Stufe and IDSanktionsstufe read from the resolved level row.
 * ToString returns Stufe, which is the text shown in lists.
 */
using System;
using System.Data;
using ValnoVio.Shared;

namespace Ecert.Onsite.Core.Data.Classes
{
    public class SanktionsStufe : DataRowContainer
    {
        private DataRow m_rowSanktionsStufe;

        public SanktionsStufe(DataRow row) : base(row) 
        {
            // The row is dereferenced here, so it must not be null. Without the FK column, the row
            // is treated as the level row itself.
            if (!row.Table.Columns.Contains("FK_SanktionsStufe"))
            {
                m_rowSanktionsStufe = row;
                return;
            }

            // Resolved once at construction through the SanktionsStufe table's primary key, so
            // later changes to FK_SanktionsStufe are not picked up.
            m_rowSanktionsStufe = row.Table.DataSet.Tables["SanktionsStufe"].Rows.Find(row["FK_SanktionsStufe"]);
        }

        public Guid ID
        {
            get { return GetValue<Guid>("PK_SanktionsStufe", Guid.Empty); }
        }

        public int Punkte
        {
            get { return GetValue<int>("Punkte", 0); }
        }

        public int Reihung
        {
            get { return GetValue<int>("Reihung", 0); }
        }

        public string Stufe
        {
            get { return GetValue<string>(m_rowSanktionsStufe ,"Stufe", ""); }
        }

        public string Modell
        {
            get { return GetValue<string>(Row, "SanktionsStufenModell", ""); }
        }

        public Guid IDSanktionsstufe
        {
            get { return GetValue<Guid>(m_rowSanktionsStufe, "PK_Sanktionsstufe", Guid.Empty); }
        }

        public Guid IDSanktionsStufenModell
        {
            get { return GetValue<Guid>(Row, "FK_SanktionsStufenModell", Guid.Empty); }
        }

        public override string ToString()
        {
            return Stufe;
        }
    }
}
