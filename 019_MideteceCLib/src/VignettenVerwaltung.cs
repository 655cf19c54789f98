/*
 * Manages vignette orders after they have been entered. GetDaten loads the order list together
 * with the journal, and GetJournalEintraege swaps in the journal entries of one order. Buchen,
 * Stornieren and GedrucktUndVersand each pass the order, the ordering party and the current user
 * to a stored procedure, and GetExportDaten returns a procedure result for a print job. The
 * constructor reads the number of CSV export rows from a setting.
 */
using System;
using System.Data;
using BusinessLayerBase;
using DataAccessLayerBase;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
    public class VignettenVerwaltung : eCDataLib, IDataLib
    {
        private static DataSet _dsMeta;
        private int csvExportAnzahl;

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public int CSVExportAnzahl
        {
            get { return csvExportAnzahl; }
        }

        public VignettenVerwaltung()
        {
            string einstellungAnzahl = LoadEinstellung("Vignettenverwaltung.CSVExportZeilen");
            // A missing or non-numeric setting yields 0. For example, 500 gives 500 and x gives 0.
            if (string.IsNullOrEmpty(einstellungAnzahl) || !int.TryParse(einstellungAnzahl, out csvExportAnzahl))//exist and can convert
                csvExportAnzahl = 0;
            else
                csvExportAnzahl = int.Parse(einstellungAnzahl);

        }
        
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataTable dt = GetAlleKonZertSaisonen("KonZertSaisonen", true);
            DsMeta.Tables.Add(dt);
        }

        public void GetDaten(string[] param)
        {
            // Rows from earlier loads, journal rows included, are removed before both tables are
            // merged in.
            DsDaten.Clear();
            
            IDataAccessLayerBase.IDataAccessObject doVignettenVerwaltung = getDataAccessObject("VignettenVerwaltung");
            IDataAccessLayerBase.IDataAccessObject doVignettenVerwaltungJournal = getDataAccessObject("VignettenVerwaltungJournal");
            DsDaten.Merge(doVignettenVerwaltung.GetDaten(param));
            // The journal is requested with the empty Guid as key, and GetJournalEintraege later
            // replaces those rows with the entries of one order.
            DsDaten.Merge(doVignettenVerwaltungJournal.GetDaten(new string[]{Guid.Empty.ToString()}));
        }

        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject doVignettenBestellung = getDataAccessObject("VignettenVerwaltung", true);
            try
            {
                BeginnTran();

                // Only the order table is written; journal rows are not saved here.
                doVignettenBestellung.Update(DsDaten.Tables["VignettenVerwaltung"]);

                this.CommitTran();
            }
            catch (Exception ex)
            {
                this.RollBackTran();
                throw ex;
            }
        }

        public void GetJournalEintraege(string PK_VignettenBestellung)
        {
            DataSet ds = new DataSet();
            IDataAccessLayerBase.IDataAccessObject doVignettenBestellung = getDataAccessObject("VignettenVerwaltungJournal");
            ds.Tables.Add(doVignettenBestellung.GetDaten(PK_VignettenBestellung));
            // Old journal rows are cleared first, so after the merge the table holds only this
            // order's entries.
            if (DsDaten.Tables.Contains("VignettenVerwaltungJournal"))
                DsDaten.Tables["VignettenVerwaltungJournal"].Clear();
            DsDaten.Merge(ds);
        }

        public void Buchen(string PK_VignettenBestellung, string FK_Besteller, bool Sammelbuchung = false)
        {
            IDataAccessLayerBase.ProzedurParameterCollection parCol = new IDataAccessLayerBase.ProzedurParameterCollection();
            // new Guid throws FormatException if a key string is not a valid Guid, and the same
            // holds for User below.
            parCol.Add("@PK_VignettenBestellung", new Guid(PK_VignettenBestellung));
            parCol.Add("@FK_Besteller", new Guid(FK_Besteller));
            // @Update is fixed at 1, and Sammelbuchung is sent as 1 or 0.
            parCol.Add("@Update", 1);
            parCol.Add("@FK_User", new Guid(User));
            parCol.Add("@Sammelbuchung", Sammelbuchung ? 1 : 0);
            this.ExecuteProcedurNonQuery("eCert_VignettenAbschliessen@Upd", parCol);
        }

        public void Stornieren(string PK_VignettenBestellung, string FK_Besteller)
        {
            IDataAccessLayerBase.ProzedurParameterCollection parCol = new IDataAccessLayerBase.ProzedurParameterCollection();
            parCol.Add("@PK_VignettenBestellung", new Guid(PK_VignettenBestellung));
            parCol.Add("@FK_Besteller", new Guid(FK_Besteller));
            // Unlike Buchen, no @Update or @Sammelbuchung parameter is passed.
            parCol.Add("@FK_User", new Guid(User));
            this.ExecuteProcedurNonQuery("eCert_VignettenBestellungStornieren@Upd", parCol);
        }

        public void GedrucktUndVersand(string PK_VignettenBestellung, string FK_Besteller)
        {
            IDataAccessLayerBase.ProzedurParameterCollection parCol = new IDataAccessLayerBase.ProzedurParameterCollection();
            parCol.Add("@PK_VignettenBestellung", new Guid(PK_VignettenBestellung));
            parCol.Add("@FK_Besteller", new Guid(FK_Besteller));
            parCol.Add("@FK_User", new Guid(User));
            // Takes the same parameters as Stornieren but calls a different procedure.
            this.ExecuteProcedurNonQuery("eCert_VignettenBestellungStornierenGedrucktUndVersand@Upd", parCol);
        }

        public DataTable GetExportDaten(int printJobId)
        {
            IDataAccessLayerBase.ProzedurParameterCollection parCol = new IDataAccessLayerBase.ProzedurParameterCollection();
            // The print job id is the only parameter of the export procedure.
            parCol.Add("@PrintJobId", printJobId);
            return ExecuteProcedur("eCert_VignettenVerwaltung@Export", null, parCol, null, 1800);
        }
    }
}
