/*
 * Handles one Akt record together with its location history and its booking. GetMetaDaten loads
 * all locations from "AktAlleStandorte" into the shared static meta set as "hilAktAlleStandorte",
 * and the two lookup methods search that table by key. GetDaten reloads the Akt rows and then,
 * through LoadHistory, the history of the first Akt row. AktBuchen runs the booking procedure and
 * writes the returned key into that same first row, so GetDaten must have loaded at least one row
 * before it is called.
 */
using ValnoVio.eCInterfaces;
using System;
using System.Data;

namespace Midetec.eCLib
{
    public class Akt : eCDataLib, IDataLib
    {
        private static DataSet _dsMeta;

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public Akt()
        {
        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();

            IDataAccessLayerBase.IDataAccessObject ds = getDataAccessObject("AktAlleStandorte");
            DataTable dt = ds.GetDaten();
            // The "hil" prefix gives the name "hilAktAlleStandorte", which GetAktStandortArt and
            // GetAktStandortGruppe look up.
            dt.TableName = "hil" + dt.TableName;

            InsertRowForNothingSelected(dt);
            DsMeta.Merge(dt);
        }

        public void GetDaten(string[] param)
        {
            DsDaten.Clear();

            IDataAccessLayerBase.IDataAccessObject ds = getDataAccessObject("Akt");
            DsDaten.Merge(ds.GetDaten(param));

            // When the query returns no Akt row, the history is loaded for Guid.Empty instead of a
            // row's key.
            Guid PK_AktSuche = Guid.Empty;
            if (DsDaten.Tables["Akt"].Rows.Count > 0)
                PK_AktSuche = (Guid)DsDaten.Tables["Akt"].Rows[0]["PK_Akt"];

            LoadHistory(PK_AktSuche);
        }

        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject akt = getDataAccessObject("Akt", true);
            try
            {
                BeginnTran();
                akt.Update(DsDaten.Tables["Akt"]);

                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }

        public void LoadHistory(Guid PK_Akt)
        {
            IDataAccessLayerBase.IDataAccessObject ds = getDataAccessObject("AktHistory");
            // Old history rows are removed first, so the merge does not add the new rows to those
            // of a previously shown Akt.
            if (DsDaten.Tables.Contains("AktHistory"))
                DsDaten.Tables["AktHistory"].Clear();

            DsDaten.Merge(ds.GetDaten(new string[] { PK_Akt.ToString() }));
        }

        public void AktBuchen(Guid PK_Apkt, Guid PK_AktStandorte, Guid FK_PersonStandortGruppe, string Bemerkung, DateTime BuchungsDatum)
        {
            IDataAccessLayerBase.ProzedurParameterCollection prop = new IDataAccessLayerBase.ProzedurParameterCollection();
            prop.Add("@PK_Akt", PK_Apkt);
            prop.Add("@FK_AktStandorte", PK_AktStandorte);
            prop.Add("@FK_PersonStandortGruppe", FK_PersonStandortGruppe);
            prop.Add("@Bemerkung", Bemerkung);
            prop.Add("@FK_AktZuAktStandort", Guid.Empty);
            prop.Add("@BuchungsDatum", BuchungsDatum);
            prop.Add("@TimeStamp", DateTime.Now);
            prop.Add("@FK_User", User);

            // Throws IndexOutOfRangeException if the procedure returns no row or if DsDaten holds
            // no Akt row.
            DataTable PK_AktZuAktStatdort = ExecuteProcedur("eCert_AktBuchen@Ins", prop);
            DsDaten.Tables["Akt"].Rows[0]["FK_AktZuAktStandort"] = PK_AktZuAktStatdort.Rows[0]["PK_AktZuAktStandort"];
            // The assignment changes the first Akt row, so the new key is in the Akt table that
            // the next Update passes to the data access object.
            DsDaten.Tables["Akt"].Rows[0].EndEdit();
        }

        public int GetAktStandortArt(Guid PK_Standorte)
        {
            int retValue = -1;
            DataRow dr;

            // Rows.Find needs a primary key on the table and returns null for an unknown key,
            // which gives -1; a DBNull value in the column fails the int cast.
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
