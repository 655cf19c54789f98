/*
 * Edits Saatgut records. GetMetaDaten fills the static meta set with the Einheit, Saatgutstatus
 * and Kulturkategorie lookups, the KonZertSaison table, the current-season Kultur table and the
 * Sorte table. GetDaten loads the records and merges these lookups into DsDaten, and Update writes
 * the records in one transaction.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;


namespace Midetec.eCLib
{
    public class Saatgut : eCDataLib, IDataLib
    {
        private static DataSet _dsMeta;

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }
        public Saatgut()
        {
        }

        public override void GetMetaDaten()
        {
            DataSet ds;

            DsMeta = new DataSet();
            ds = DsMeta;
            ds.Tables.Add(GetHilfsDaten("Einheit", eCDataLib.StDeletedRow.Show));
            ds.Tables.Add(GetHilfsDaten("Saatgutstatus", eCDataLib.StDeletedRow.Show));
            ds.Tables.Add(GetHilfsDaten("Kulturkategorie", eCDataLib.StDeletedRow.Show));

            ds.Tables.Add(GetKonZertSaison("KonZertSaison"));
            ds.Tables.Add(GetAlleKulturen("Kultur", Midetec.eCLib.User.KonzertSaison.Aktuell));
            // The Kultur table is looked up as hilKultur. Making PK_Kulturstamm its primary key
            // lets rows be found by key and lets merges match rows; setting it throws if the
            // column holds duplicates or nulls.
            DataColumn pKey = ds.Tables["hilKultur"].Columns["PK_Kulturstamm"];
            DataColumn[] pKeys = { pKey };
            ds.Tables["hilKultur"].PrimaryKey = pKeys;
            ds.Tables.Add(GetAlleSaatgutSorten("Sorte"));
        }

        public void GetDaten(string[] param)
        {
            DataSet ds = new DataSet();


            IDataAccessObject saatgutDAO;
            saatgutDAO = getDataAccessObject("Saatgut");

            ds.Tables.Add(saatgutDAO.GetDaten(param));

            DsDaten.Clear();
            DsDaten.Merge(ds);
			// The meta tables are merged after the records, so the records table comes before them
			// in DsDaten.
			DsDaten.Merge(DsMetaDaten);
        }

        public void Update()
        {
            IDataAccessObject saatgutDAO;
            saatgutDAO = getDataAccessObject("Saatgut", true);

            try
            {
                BeginnTran();

                // Tables[0] is taken by position, so the Saatgut table must remain the first table
                // in DsDaten.
                saatgutDAO.Update(DsDaten.Tables[0]);

                CommitTran();
            }
            catch (Exception err)
            {
                RollBackTran();
                throw err;
            }
        }
    }
}
