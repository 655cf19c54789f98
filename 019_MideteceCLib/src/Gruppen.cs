/*
 * Loads the Gruppe tree with its GruppeArt lookup and GruppeZuGruppe links into DsDaten, and fills
 * two more tables on demand: a GruppeZuGesamt set kept apart from DsDaten, and the UnboundGruppe
 * table added to DsDaten. Relations join GruppeArt to Gruppen by PK_ST and Gruppen to
 * GruppeZuGruppe by PK_Gruppe.
 */
using System;
using System.Data;
using BusinessLayerBase;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
    /// <summary>
    /// Klasse Gruppen
    /// </summary>
    public class Gruppen : eCDataLib, IDataLib
    {

        private static DataSet _dsMeta;
        /// <summary>
        /// A per-instance set, filled only by GetGruppeZuGesamt and exposed through
        /// DsGruppeZuGesamt.
        /// </summary>
        private DataSet _dsGruppeZuGesamt = new DataSet();

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }


        public Gruppen()
        {
        }

        public DataSet DsGruppeZuGesamt
        {
            get { return this._dsGruppeZuGesamt; }
        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet ds;
            ds = DsMeta;
        }

        public void GetDaten(string[] param)
        {
            var ds = new DataSet();

            try
            {
                ds.Tables.Add(GetHilfsDaten("GruppeArt", StDeletedRow.Show));
                // The lookup table is renamed so the ArtZuGruppe relation below can find it by the
                // name GruppeArt.
                ds.Tables[0].TableName = "GruppeArt";

                IDataAccessLayerBase.IDataAccessObject iData;
                iData = this.getDataAccessObject("GruppenTree");
                DataTable dt = iData.GetDaten(param);
                dt.TableName = "Gruppen";
                ds.Tables.Add(dt);

                IDataAccessLayerBase.IDataAccessObject iData2;
                iData2 = this.getDataAccessObject("GruppeZuGruppe");
                // Called with "-1" rather than the caller's param.
                ds.Tables.Add(iData2.GetDaten(new string[] { "-1" }));

                // This relation creates constraints, so every Gruppen.FK_ST must exist in
                // GruppeArt.PK_ST. The next one passes false and allows GruppeZuGruppe rows
                // without a matching Gruppe.
                ds.Relations.Add("ArtZuGruppe", ds.Tables["GruppeArt"].Columns["PK_ST"], ds.Tables["Gruppen"].Columns["FK_ST"]);
                ds.Relations.Add("GruppeZuGruppe", ds.Tables["Gruppen"].Columns["PK_Gruppe"], ds.Tables["GruppeZuGruppe"].Columns["FK_Gruppe"], false);

                this.DsDaten.Clear();
                this.DsDaten.Merge(ds);
                this.DsDaten.Merge(DsMetaDaten);

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        public void GetGruppeZuGesamt(string[] param)
        {
            var ds = new DataSet();

            try
            {
                IDataAccessLayerBase.IDataAccessObject iData;
                iData = this.getDataAccessObject("GruppeZuGesamt");
                ds.Tables.Add(iData.GetDaten(param));

                // Earlier results are cleared, so each call shows only the latest query.
                _dsGruppeZuGesamt.Clear();
                _dsGruppeZuGesamt.Merge(ds);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void GetUnboundGruppen()
        {
            var ds = new DataSet();
            try
            {
                // The old table is removed instead of cleared, so Merge adds the fresh table whole
                // and no earlier rows remain.
                if (DsDaten.Tables.Contains("UnboundGruppe")) DsDaten.Tables.Remove("UnboundGruppe");
                IDataAccessLayerBase.IDataAccessObject iData;
                iData = this.getDataAccessObject("UnboundGruppe");
                ds.Tables.Add(iData.GetDaten(new string[0]));
                DsDaten.Merge(ds);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Update()
        {
            try
            {
            }
            catch (Exception ex)
            {
                this.RollBackTran();
                throw ex;
            }
        }
    }
}
