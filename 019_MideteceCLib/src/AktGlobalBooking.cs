/*
 * Supports booking several Akt entries in one step. GetMetaDaten stores the location list in the
 * shared static meta set twice: as "hilAktAlleStandorte" and as a copy named
 * "hilAktAlleStandorteSuche". GetDaten refreshes the search results and, once per DsDaten, adds an
 * empty "AktGlobalBookingBuchen" table with the same columns. AktBuchen books one Akt per call and
 * returns the new key instead of storing it, and Update writes nothing.
 */
using ValnoVio.eCInterfaces;
using System;
using System.Data;

namespace Midetec.eCLib
{
    public class AktGlobalBooking : eCDataLib, IDataLib
    {
        private static DataSet _dsMeta;

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public AktGlobalBooking()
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

            // The copy is taken after InsertRowForNothingSelected, so both tables hold that extra
            // row, and the second one is named "hilAktAlleStandorteSuche".
            dt = dt.Copy();
            dt.TableName = dt.TableName + "Suche";
            DsMeta.Merge(dt);
        }

        public void GetDaten(string[] param)
        {
            // Only the search table is cleared, so the rows in "AktGlobalBookingBuchen" survive a
            // new search.
            if (DsDaten.Tables.Contains("AktGlobalBookingSuche"))
                DsDaten.Tables["AktGlobalBookingSuche"].Clear();

            IDataAccessLayerBase.IDataAccessObject ds = getDataAccessObject("AktGlobalBookingSuche");
            DsDaten.Merge(ds.GetDaten(param));

            if (!DsDaten.Tables.Contains("AktGlobalBookingBuchen"))
            {
                // Clone copies columns and constraints but no rows.
                DataTable dt = DsDaten.Tables["AktGlobalBookingSuche"].Clone();
                dt.TableName = "AktGlobalBookingBuchen";
                DsDaten.Merge(dt);
            }
        }

        public void Update()
        {
        }

        public Guid AktBuchen(Guid PK_Apkt, Guid PK_AktStandorte, Guid FK_PersonStandortGruppe, string Bemerkung, DateTime BuchungsDatum)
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

            DataTable PK_AktZuAktStatdort = ExecuteProcedur("eCert_AktBuchen@Ins", prop);
            // Returns the key from the first row the procedure produces; an empty result throws
            // IndexOutOfRangeException.
            return (Guid)PK_AktZuAktStatdort.Rows[0]["PK_AktZuAktStandort"];
        }

        public int GetAktStandortArt(Guid PK_Standorte)
        {
            int retValue = -1;
            DataRow dr;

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
