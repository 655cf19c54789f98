/*
 * Backs an Akt search. GetMetaDaten loads the location list into the shared static meta set as
 * "hilAktAlleStandorte". GetDaten replaces all rows of DsDaten with the search result, and
 * LoadHistory swaps in the history of one Akt. Update writes nothing.
 */
using ValnoVio.eCInterfaces;
using System;
using System.Data;

namespace Midetec.eCLib
{
    public class AktSuche : eCDataLib, IDataLib
    {
        private static DataSet _dsMeta;

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public AktSuche()
        {
        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();

            IDataAccessLayerBase.IDataAccessObject ds = getDataAccessObject("AktAlleStandorte");
            DataTable dt = ds.GetDaten();
            dt.TableName = "hil" + dt.TableName;

            InsertRowForNothingSelected(dt);
            DsMeta.Merge(dt);
        }

        public void GetDaten(string[] param)
        {
            DsDaten.Clear();

            //AktSuche
            IDataAccessLayerBase.IDataAccessObject ds = getDataAccessObject("AktSuche");
            DsDaten.Merge(ds.GetDaten(param));
            // After each search the history is queried for Guid.Empty; a caller passes a chosen
            // result's key to LoadHistory to see that Akt's history.
            LoadHistory(Guid.Empty);
        }

        public void Update()
        {
        }

        public void LoadHistory(Guid PK_AktSuche)
        {
            IDataAccessLayerBase.IDataAccessObject ds = getDataAccessObject("AktHistory");
            // Old history rows are cleared first, so the merge does not mix them with the new
            // ones.
            if (DsDaten.Tables.Contains("AktHistory"))
                DsDaten.Tables["AktHistory"].Clear();

            DsDaten.Merge(ds.GetDaten(new string[] { PK_AktSuche.ToString() }));
        }

        public int GetAktStandortArt(Guid PK_Standorte)
        {
            int retValue = -1;
            DataRow dr;

            // Find needs the table's primary key; an unknown key gives -1, here and in
            // GetAktStandortGruppe.
            dr = DsMeta.Tables["hilAktAlleStandorte"].Rows.Find(PK_Standorte);
            if (dr != null) retValue = (int)dr["FK_AktStandortArt"];

            return retValue;
        }

        public int GetAktStandortGruppe(Guid PK_Standorte)
        {
            int retValue = -1;
            DataRow dr;

            dr = DsMeta.Tables["hilAktAlleStandorte"].Rows.Find(PK_Standorte);
            if (dr != null) retValue = (int)dr["FK_Gruppe"];

            return retValue;
        }
    }
}
