/*
 * Creates and saves inspection orders for customers. SucheKunden and SucheKontrollore each load a
 * search result into their own DataSet and mirror it into DsDaten. ErstelleKontrollauftraege then
 * creates a collective order for each found customer and a single order for each season and type,
 * so SucheKunden must run first and the two order tables must already be in DsDaten, for instance
 * through SucheKontrollauftraege. Update writes both order tables in one transaction.
 */
using System;
using System.Data;
using BusinessLayerBase;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
    public class KonZertAuftragsvergabe : eCDataLib, IDataLib
    {
        #region Felder

        /// <summary>
        /// Static, so the metadata is shared by all instances; the constructor merges it into
        /// DsDaten.
        /// </summary>
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        private DataSet dsFilterKunden = new DataSet();
        private DataSet dsFilterKontrollore = new DataSet();
        private DataSet dsKontrollauftrage = new DataSet();
        #endregion

        #region Constructor
        public KonZertAuftragsvergabe()
        {
            // The lookup tables are in DsDaten from the start, before any search runs.
            DsDaten.Merge(DsMetaDaten);
        }

        #endregion

        #region Methods

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();

            DataSet dsMetaTmp = DsMeta;
            // Loads the lookup tables for number types, services, control types, groups,
            // languages, seasons, countries, federal states and the special field; any failure is
            // passed on.
            try
            {
                dsMetaTmp.Tables.Add(GetAlleNummernArten("NummernArten", true));
                dsMetaTmp.Tables.Add(GetAlleKonZertDienstleistungen("KonZertDienstleistungen", true));
                dsMetaTmp.Tables.Add(GetAlleKontrollArten("KontrollArten", true));
                dsMetaTmp.Tables.Add(GetAlleGruppen("Gruppen"));
                dsMetaTmp.Tables.Add(GetAlleSprachen("Sprachen", true));
                dsMetaTmp.Tables.Add(GetAlleKonZertSaisonen("KonZertSaisonen", true));
                dsMetaTmp.Tables.Add(GetLaenderLandname("Laender", true));
                dsMetaTmp.Tables.Add(GetBundeslaender("Bundeslaender", true));
                dsMetaTmp.Tables.Add(GetHilfsDaten("Spezialgebiet", true, StDeletedRow.Show));
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        public void GetDaten(string[] param)
        {
        }
        public void Update()
        {
            // Saving means writing the collective and single orders.
            UpdateKontrollauftrage();
        }
        public DataSet DSFilterKunden
        {
            get { return dsFilterKunden; }
            set { dsFilterKunden = value; }
        }
        public DataSet DSFilterKontrollore
        {
            get { return dsFilterKontrollore; }
            set { dsFilterKontrollore = value; }
        }

        /// <summary>
        /// Hier werden nur bereits exestierende Kontrollaufträge abgelegt
        /// </summary>
        private DataSet DSKontrollauftrage
        {
            get { return dsKontrollauftrage; }
            set { dsKontrollauftrage = value; }
        }
        public void SucheKunden(string[] filter)
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("KundenSuche");
            dao.Sprache = this.Sprache;
            dao.User = this.User;
            // Clear only removes rows, so the KundenSuche table is added on the first search and
            // merged into on later ones.
            DSFilterKunden.Clear();
            if (!DSFilterKunden.Tables.Contains("KundenSuche"))
                DSFilterKunden.Tables.Add(dao.GetDaten(filter));
            else
                DSFilterKunden.Merge(dao.GetDaten(filter));
            // The copy in DsDaten is emptied before merging, so it shows only the latest search
            // result.
            if (DsDaten.Tables.Contains("KundenSuche"))
                DsDaten.Tables["KundenSuche"].Clear();
            DsDaten.Merge(DSFilterKunden);
        }
        public void SucheKontrollore(string[] filter)
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("KontrolloreSuche");
            dao.Sprache = this.Sprache;
            dao.User = this.User;
            // Same pattern as SucheKunden: the previous inspector result is discarded and DsDaten
            // keeps only the latest one.
            DSFilterKontrollore.Clear();
            if (!DSFilterKontrollore.Tables.Contains("KontrolloreSuche"))
                DSFilterKontrollore.Tables.Add(dao.GetDaten(filter));
            else
                DSFilterKontrollore.Merge(dao.GetDaten(filter));
            if (DsDaten.Tables.Contains("KontrolloreSuche"))
                DsDaten.Tables["KontrolloreSuche"].Clear();
            DsDaten.Merge(DSFilterKontrollore);
        }
        public void ErstelleKontrollauftraege(string[] param)
        {
            string kzaSammel = "KonZertSammelauftrag";
            string kzaEinzel = "KonZertAuftrag";
            
            // Expected order of param: season key, type key, status number, target date; season
            // and type must be valid Guid strings.
            string fkKonzertSaison = param[0];
            string fkKonzertArt = param[1];
            string fkStatus = param[2];
            DateTime sollDatum = Convert.ToDateTime(param[3]);
            
            DataView dvKZA = new DataView(DsDaten.Tables[kzaSammel]);
            DataView dvKZEinz = new DataView(DsDaten.Tables[kzaEinzel]);
            foreach (DataRow row in DSFilterKunden.Tables["KundenSuche"].Rows)
            {
                // An existing collective order is reused when one exists for the customer with the
                // same target date.
                string kzaFilter = "FK_Kunde = '" + row["PK_Kunde"].ToString() + "' and SollDatum = " + ConvertToDate(sollDatum);
                dvKZA.RowFilter = kzaFilter;
                DataRowView newRow = null;
                if (dvKZA.Count < 1)
                {
                    // A new collective order takes name and address from the search row and starts
                    // with no inspector and no remark.
                    newRow = dvKZA.AddNew();
                    newRow["PK_KonZertSammelauftrag"] = System.Guid.NewGuid();
                    newRow["FK_Kunde"] = row["PK_Kunde"];
                    newRow["Name"] = row["Name"];
                    newRow["Adresse"] = row["Adresse"];
                    newRow["FK_Status"] = Convert.ToInt32(fkStatus);
                    newRow["SollDatum"] = Convert.ToDateTime(sollDatum);
                    newRow["FK_Kontrollor"] = DBNull.Value;
                    newRow["Anmerkung"] = DBNull.Value;
                }
                else
                {
                    newRow = dvKZA[0];
                }
                string einzelFilter = "FK_KonZertSammelauftrag = '" + newRow["PK_KonZertSammelauftrag"].ToString()
                    + "' and FK_KonZertSaison = '" + fkKonzertSaison + "' and FK_KonZertArt = '" + fkKonzertArt + "'";
                // At most one single order is created per collective order, season and type.
                dvKZEinz.RowFilter = einzelFilter;
                if (dvKZEinz.Count == 0)
                {
                    DataRowView einzelRow = dvKZEinz.AddNew();
                    einzelRow["PK_KonZertAuftrag"] = System.Guid.NewGuid();
                    einzelRow["FK_KonZertSammelauftrag"] = newRow["PK_KonZertSammelauftrag"];
                    einzelRow["FK_KonZertSaison"] = new Guid(fkKonzertSaison);
                    einzelRow["FK_KonZertArt"] = new Guid(fkKonzertArt);
                    // A new collective order is committed here, together with its single order.
                    // This branch always runs for a new collective order, because no single order
                    // can refer to its new key yet.
                    newRow.EndEdit();
                    einzelRow.EndEdit();
                }
            }
        }

        private string ConvertToDate(DateTime dt)
        {
            // Builds a RowFilter date literal with the month first, then the day, then the year,
            // and no time of day, so the filter only matches target dates stored without a time.
            return "#" + dt.Month + "/" + dt.Day + "/" + dt.Year + "#";
        }

        public void SucheKontrollauftraege(string[] filter)
        {
            string kzaSammel = "KonZertSammelauftrag";
            IDataAccessLayerBase.IDataAccessObject daoSammel = getDataAccessObject("KonZertSammelauftragSuche");
            daoSammel.Sprache = this.Sprache;
            daoSammel.User = this.User;
            string kzaEinzel = "KonZertAuftrag";
            IDataAccessLayerBase.IDataAccessObject daoEinzel = getDataAccessObject(kzaEinzel);
            daoEinzel.Sprache = this.Sprache;
            daoEinzel.User = this.User;
            // Both searches use the same filter; the previous result of the private DataSet is
            // cleared first.
            DSKontrollauftrage.Clear();
            if (!DSKontrollauftrage.Tables.Contains(kzaSammel))
                DSKontrollauftrage.Tables.Add(daoSammel.GetDaten(filter));
            else
                DSKontrollauftrage.Merge(daoSammel.GetDaten(filter));
            if (!DSKontrollauftrage.Tables.Contains(kzaEinzel))
                DSKontrollauftrage.Tables.Add(daoEinzel.GetDaten(filter));
            else
                DSKontrollauftrage.Merge(daoEinzel.GetDaten(filter));
            // The copies in DsDaten are emptied before merging, so only the found orders remain.
            if (DsDaten.Tables.Contains(kzaEinzel))
                DsDaten.Tables[kzaEinzel].Clear();
            if (DsDaten.Tables.Contains(kzaSammel))
                DsDaten.Tables[kzaSammel].Clear();
            DsDaten.Merge(DSKontrollauftrage);
            // The relations to status, control types and seasons are created once, on the first
            // search that finds DsDaten without relations; the hilKonZertStatus, hilKontrollArten
            // and hilKonZertSaisonen tables must then exist in DsDaten.
            if (DsDaten.Relations.Count == 0)
            {
                DsDaten.Relations.Add("KonZertStatusKonZertAuftrag", DsDaten.Tables["hilKonZertStatus"].Columns["PK_ST"], DsDaten.Tables[kzaSammel].Columns["FK_Status"]);
                DsDaten.Relations.Add("KontrollArtenKonZertAuftrag", DsDaten.Tables["hilKontrollArten"].Columns["PK_KontrollArten"], DsDaten.Tables[kzaEinzel].Columns["FK_KonZertArt"]);
                DsDaten.Relations.Add("KonZertSaisonenKonZertAuftrag", DsDaten.Tables["hilKonZertSaisonen"].Columns["PK_KonZertSaison"], DsDaten.Tables[kzaEinzel].Columns["FK_KonZertSaison"]);
            }
        }
        public void ZuweisungKontrolloreZuKontrollauftraege()
        { 
        }
        public void MarkiereKontrollauftraegeAlsVergeben()
        { 
        }
        public void UpdateKontrollauftrage()
        {
            string kzaSammel = "KonZertSammelauftrag";
            string kzaEinzel = "KonZertAuftrag"; 
            try
            {
                IDataAccessLayerBase.IDataAccessObject daoSammel = getDataAccessObject(kzaSammel);
                IDataAccessLayerBase.IDataAccessObject daoEinzel = getDataAccessObject(kzaEinzel);
                this.BeginnTran();
                // Collective orders are written before single orders, which refer to them through
                // FK_KonZertSammelauftrag; both are rolled back together on failure.
                daoSammel.Update(DsDaten.Tables[kzaSammel]);
                daoEinzel.Update(DsDaten.Tables[kzaEinzel]);
                this.CommitTran();
            }
            catch (Exception e)
            {
                this.RollBackTran();
                throw e;
            }
        }
        #endregion
    }
}
