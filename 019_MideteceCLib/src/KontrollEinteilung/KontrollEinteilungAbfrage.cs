using System;
using System.Linq;
using System.Data;

using DataAccessLayerBase;
using IDataAccessLayerBase;
using ValnoVio.eCInterfaces;
using Midetec.ActiveDirectoryAccess;

namespace Midetec.eCLib.KontrollEinteilung
{
    public class KontrollEinteilungAbfrage : eCDataLib, IDataLib
    {
        /// <summary>
        /// All instances of this class share this one metadata set, because the field is static.
        /// </summary>
        private static DataSet _dsMeta = null;

        protected override DataSet _DsMeta
        {
            get { return KontrollEinteilungAbfrage._dsMeta; }
            set { KontrollEinteilungAbfrage._dsMeta = value; }
        }

        public KontrollEinteilungAbfrage()
        {

        }

        public override void GetMetaDaten()
        {
            this.DsMeta = new DataSet();
            DataSet mdr = this.DsMeta;
            
        }

        public DataTable Items
        {
            get { return this.DsDaten.Tables["KontrollEinteilungAbfrage"]; }
        }

        /// <summary>
        /// Verifies if a query with the given <paramref name="name"/> exists for <paramref name="owner"/>.
        /// </summary>
        /// <param name="name">Query name to verify.</param>
        /// <param name="owner">Owner name of the query.</param>
        /// <returns>true, if a query with the given <paramref name="name"/> exists for <paramref name="owner"/>.</returns>
        public bool GetQueryExists(string name, string owner)
        {
            // This reloads the full query list of the owner into Items first, so the name check
            // runs against current data and not against whatever was last loaded.
            this.GetSuche(null, owner);
            // Single quotes are doubled so that a name like O'Brien stays a literal in the filter
            // expression; a null name is treated as an empty name.
            DataRow[] rows = Items.Select(string.Format("Name = '{0}'", (name ?? string.Empty).Replace("'", "''")));
            return rows.Length != 0;
        }

        public void GetDaten(string[] param)
        {

        }

        public void GetItem(string pk)
        {
            this.addDsTable("KontrollEinteilungAbfrage", "KontrollEinteilungAbfrageSpeichern", true, false, null, pk, null);
        }

        public void GetSuche(string filterName, string owner)
        {
            this.addDsTable("KontrollEinteilungAbfrage", "KontrollEinteilungAbfrage", true, false, filterName, null, owner);
        }

        public void SaveQuery(Guid PK_KontrollEinteilungAbfrage, DataRow[] rows)
        {
            IDataAccessObject dao = this.getDataAccessObject("KontrollEinteilungAbfrage", true);

            try
            {
                // Bulk Insert mit den neuen Werten
                DataTable dt = this.CreateBulkInsertTable();

                foreach(DataRow row in rows)
                {
                    // Each row must carry a non-null Guid in PK_KonzertSammelauftrag, or the cast
                    // throws before the clear below has run, and the saved items stay as they were.
                    this.AddItemToQuery(dt, PK_KontrollEinteilungAbfrage, ((Guid)row["PK_KonzertSammelauftrag"]));
                }

                // Clearing comes before the insert so that saving the same query twice replaces
                // its items and does not pile up duplicates.
                this.ExecuteProcedur(
                "eCert_KontrollEinteilungAbfrage@Clear",
                new ProzedurParameter("@PK_KontrollEinteilungAbfrage", PK_KontrollEinteilungAbfrage));

                // The table's column names must match the KontrollEinteilungAbfrageItem target,
                // because they are built to line up with it one by one.
                this.BulkInsert(dt, "KontrollEinteilungAbfrageItem", false);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public void Update()
        {
            try
            {
                IDataAccessObject dao = this.getDataAccessObject("KontrollEinteilungAbfrage", true);
                this.BeginnTran();

                // In Name für das Upate an den Work-Server steht DsDaten.Tables["KontrollEinteilungAbfrageSpeichern"],
                // Wenn neu ein Name für das speichern reingeschrieben wird soll dieser in DsDaten.Tables["KontrollEinteilungAbfrageSpeichern"] stehen,
                // Wenn der NAme geändert wird, stehen die Änderungen auf DsDaten.Tables["KontrollEinteilungAbfrage"],
                // Original sollte DsDaten.Tables["KontrollEinteilungAbfrage"] sein, da durch das MergeDt() mit dsMetadaten
                // überschrieben wird. Diese Überschteibung darf aber nur bei den Tabellen der Metadaten statt finden.
                if (this.DsDaten.Tables.Contains("KontrollEinteilungAbfrageSpeichern"))
                    dao.Update(this.DsDaten.Tables["KontrollEinteilungAbfrageSpeichern"]);
                else
                    dao.Update(this.DsDaten.Tables["KontrollEinteilungAbfrage"]);


                this.CommitTran();
            }
            catch
            {
                // Any failure in the update undoes the transaction and passes the original
                // exception on, keeping the stack trace.
                this.RollBackTran();
                throw;
            }
        }

        /// <summary>
        /// Adds a KEQueryItem to given <paramref name="dt">DataTable</paramref>.
        /// </summary>
        /// <param name="dt">DataTable to add item to.</param>
        /// <param name="FK_Parent">PK of the parent KEQuery object.</param>
        /// <param name="FK_Objekt">PK of the object.</param>
        private void AddItemToQuery(DataTable dt, Guid FK_Parent, Guid FK_Objekt)
        {
            DataRow row = dt.NewRow();
            // Every item gets a fresh key, so saving the same object twice produces two rows.
            row["PK_KontrollEinteilungAbfrageItem"] = Guid.NewGuid();
            row["FK_KontrollEinteilungAbfrage"] = FK_Parent;
            row["FK_Objekt"] = FK_Objekt;
            row["FK_User"] = Midetec.eCLib.User.PK_Person;
            row["FK_UserAnl"] = Midetec.eCLib.User.PK_Person;
            // Both timestamps come from two separate DateTime.Now calls and can differ slightly.
            row["TimeStamp"] = DateTime.Now;
            row["TimeStampAnl"] = DateTime.Now;
            row["Del"] = false;
            dt.Rows.Add(row);
        }

        /// <summary>
        /// Creates new <see cref="DataTable"/> with all requried columns for <b>KEQueryItem</b> for bulk inserting.
        /// </summary>
        /// <returns>New <see cref="DataTable"/> object.</returns>
        private DataTable CreateBulkInsertTable()
        {
            DataTable dt = new DataTable();

            dt.Columns.Add("PK_KontrollEinteilungAbfrageItem", typeof(Guid));
            dt.Columns.Add("FK_KontrollEinteilungAbfrage", typeof(Guid));
            dt.Columns.Add("FK_Objekt", typeof(Guid));
            dt.Columns.Add("FK_User", typeof(Guid));
            dt.Columns.Add("FK_UserAnl", typeof(Guid));
            dt.Columns.Add("TimeStamp", typeof(DateTime));
            dt.Columns.Add("TimeStampAnl", typeof(DateTime));
            dt.Columns.Add("Del", typeof(bool));

            return dt;
        }

    }
}
