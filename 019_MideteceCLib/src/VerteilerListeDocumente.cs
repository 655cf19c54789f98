/*
 * Loads and saves the documents of a distribution list, with lookup tables for file categories,
 * languages and printer settings. Rows are fetched into a new DataSet and merged into the cleared
 * DsDaten. Update writes the single table inside a transaction.
 */
using System;
using System.Data;
using IDataAccessLayerBase;
using DataAccessLayerBase;
using ValnoVio.eCInterfaces;


namespace Midetec.eCLib
{
    public class VerteilerListeDocumente : eCDataLib, IDataLib
    {
        /// <summary>
        /// Static, so all instances share one metadata DataSet.
        /// </summary>
        private static DataSet _dsMeta = null;
        protected override DataSet _DsMeta
        {
            get
            {
                return _dsMeta;
            }

            set
            {
                _dsMeta = value;
            }
        }

        public VerteilerListeDocumente()
        {
        }
        /// <summary>
        /// liest die Metadaten
        /// </summary>
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet ds = DsMeta;
            try
            {
                ds.Tables.Add(GetHilfsDaten("SystemFileKategorien", StDeletedRow.Show));
                InsertRowForNothingSelected(ds.Tables["hilSystemFileKategorien"]);

                ds.Tables.Add(this.GetSprache("Sprache"));
                // A placeholder with key 0 and "---" texts goes in at position 0 and is accepted,
                // so it is the first choice and not a new row.
                DataRow dr = ds.Tables["hilSprache"].NewRow();
                dr["PK_Land"] = 0;
                dr["Sprache"] = "---";
                dr["Bezeichnung"] = "---";
                ds.Tables["hilSprache"].Rows.InsertAt(dr, 0);
                ds.Tables["hilSprache"].AcceptChanges();

                Document d = new Document();
                // Printer settings come from a new Document object's metadata. Copy gives this set
                // its own table, because one DataTable cannot belong to two data sets.
                DataTable dt = d.DsMetaDaten.Tables["hilPrinterSettings"].Copy();
                InsertRowForNothingSelected(dt);

                ds.Tables.Add(dt);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Datentabelle holen
        /// </summary>
        /// <param name="param">Suchparameter</param>
        public void GetDaten(string[] param)
        {
            DataSet ds = new DataSet();
            try
            {
                IDataAccessLayerBase.IDataAccessObject dalVerteilerListeDocumente = getDataAccessObject("VerteilerListeDocumente");
                ds.Tables.Add(dalVerteilerListeDocumente.GetDaten(param));
                // Rows from the previous search are cleared before the new result is merged in.
                DsDaten.Clear();
                DsDaten.Merge(ds);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Update()
        {
            IDataAccessObject dalVerteilerListeDocumente = getDataAccessObject("VerteilerListeDocumente", true);
            try
            {
                // The table is written inside one transaction; failure rolls back and rethrows.
                this.BeginnTran();
                dalVerteilerListeDocumente.Update(this.DsDaten.Tables["VerteilerListeDocumente"]);
                this.CommitTran();
            }
            catch (Exception ex)
            {
                this.RollBackTran();
                throw ex;
            }
        }
    }
}
