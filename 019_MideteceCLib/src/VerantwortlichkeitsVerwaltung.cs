/*
 * Builds lookup metadata for responsibility kinds and employees, each added twice, as a plain
 * table and a "Replace" copy. It also loads the "VerantwortlichkeitsVerwaltung" table and saves it
 * back in a transaction. GetDaten empties any loaded table of that name before merging in the new
 * result, so repeated calls replace rows instead of piling them up.
 */
using System;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;
using System.Data;
using System.Linq;

namespace Midetec.eCLib
{
	//VERNTWORTLICHKEITEN
    public class VerantwortlichkeitsVerwaltung : Midetec.eCLib.eCDataLib, IDataLib
	{
        private static DataSet _dsMeta = null;
        protected override DataSet _DsMeta { get { return _dsMeta; } set { _dsMeta = value; } }
      
        #region IDataLib Member

        public VerantwortlichkeitsVerwaltung() { }
   
        public override void GetMetaDaten()
		{
            DataSet dsMetaDaten = (DsMeta = new DataSet());

            #region Verantwortlichkeiten-Lookup-Tabelle

            IDataAccessObject daFraud = getDataAccessObject("Get_AlleVerantwortlichkeiten");
            daFraud.Sprache = Sprache;
            daFraud.User = this.User;
            // The kinds query always gets an empty string here, whether or not this is a web app.
            DataTable dt = daFraud.GetDaten(new string[] { "" });
            dt.TableName = "hilVerantwortlichkeitenArt";
            dsMetaDaten.Tables.Add(dt);

            // Copy duplicates the schema and rows into a separate table, so both can sit in one
            // DataSet under different names.
            DataTable dt2 = dt.Copy();
            dt2.TableName = "hilVerantwortlichkeitenArtReplace";
            dsMetaDaten.Tables.Add(dt2);
            #endregion

            #region Mitarbeiter-Lookup-Tabelle
            // Two employee tables are added under different names; a DataSet cannot hold two
            // tables with the same name.
            dsMetaDaten.Tables.Add(GetMitarbeiter("Mitarbeiter"));
            dsMetaDaten.Tables.Add(GetMitarbeiter("MitarbeiterReplace"));
            #endregion
		}

        public void GetDaten(string[] param) 
        {
            DataSet ds = new DataSet();

            IDataAccessObject da = getDataAccessObject("VerantwortlichkeitsVerwaltung");
            // The result is first put into a separate DataSet, because Merge matches tables by
            // name.
            ds.Tables.Add(da.GetDaten(param));

            // Clear removes the rows without marking them deleted, so a later Update will not
            // delete them in the database.
            if (DsDaten.Tables.Contains("VerantwortlichkeitsVerwaltung"))
                DsDaten.Tables["VerantwortlichkeitsVerwaltung"].Clear();

            DsDaten.Merge(ds);
        }

        public void Update()
        {
            //Update DaTab:VerantwortlichkeitsVerwaltung
            IDataAccessObject da = getDataAccessObject("VerantwortlichkeitsVerwaltung", true);
            try
            {
                base.BeginnTran();

                da.Update(DsDaten.Tables["VerantwortlichkeitsVerwaltung"]);

                base.CommitTran();
            }
            catch
            {
                // Rolls back, then rethrows the exception unchanged.
                base.RollBackTran();
                throw;
            }
        }

        #endregion
    }
}
