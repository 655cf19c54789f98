/*
 * Serves two report screens, web access and terms-of-use acceptance, from one class; the
 * constructor's type picks which output-type value list is loaded. GetMetaDaten fills lookup
 * tables into a metadata DataSet held in a static field, so every instance of this class shares
 * it. GetDaten adds the type's value list and report rows to that shared set and prepares the
 * working tables. Suchen refills the search result table and therefore needs GetDaten to have
 * added it first. GetSQL and GetRelevantForToolbar then read the report rows by output-type key.
 */
using System;
using System.Collections.Generic;
using System.Data;
using IDataAccessLayerBase;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
    public class AuswertungWebZugang : eCDataLib, IDataLib
    {
        /// <summary>
        /// Static, so every instance of this class reads and writes one metadata DataSet, whichever
        /// report type it was built for.
        /// </summary>
        private static System.Data.DataSet _dsMeta;
        /// <summary>
        /// Name of the output-type value list, fixed once in the constructor from the report type.
        /// </summary>
        private readonly string AusgabeartWerteliste;

        protected override System.Data.DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public enum AuswertungWebZugangType
        {
            WebAccess
            , TermsOfuse
        }

        public AuswertungWebZugangType _auswertungWebZugangType { get; private set; }

        public AuswertungWebZugang(AuswertungWebZugangType type)
        {
            _auswertungWebZugangType = type;
            // Only TermsOfuse selects the terms-of-use list; every other value, which today means
            // WebAccess, falls through to the web-access list.
            if (type == AuswertungWebZugangType.TermsOfuse)
            {
                AusgabeartWerteliste = "AuswertungTermsOfUseAusgabeart";
            }
            else
            {
                AusgabeartWerteliste = "AuswertungWebZugangAusgabeart";
            }
        }

        public override void GetMetaDaten()
        {
            // Replaces the shared metadata set, so lookup tables added earlier by GetDaten for
            // either report type are dropped.
            DsMeta = new DataSet();
            DataSet DsAll = DsMeta;

            try
            {
                DsAll.Tables.Add(GetHilfsDaten("ConformationState", StDeletedRow.Show));
                DsAll.Tables.Add(GetHilfsDaten("ConformationStatus", true, StDeletedRow.Show));
                DsAll.Tables.Add(GetHilfsDaten("TermsOfUseAcceptanceStatus", true, StDeletedRow.Hide));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void GetDaten(string[] param)
        {
            try
            {
                // Because the metadata set is shared, the value list is added only once, and each
                // report type's list can sit beside the other's.
                if (!DsMeta.Tables.Contains("hil" + AusgabeartWerteliste))
                    DsMeta.Tables.Add(GetHilfsDaten(AusgabeartWerteliste, StDeletedRow.Show));

                // Auswertungen
                IDataAccessObject daoAuswertungen = getDataAccessObject("Auswertungen");
                // A second instance finds the Auswertungen table already present, so its rows are
                // merged in rather than added a second time under the same name.
                if (DsMeta.Tables.Contains("Auswertungen"))
                    DsMeta.Tables["Auswertungen"].Merge(daoAuswertungen.GetDaten(new[] { AusgabeartWerteliste }));
                else
                    DsMeta.Tables.Add(daoAuswertungen.GetDaten(new[] { AusgabeartWerteliste }));

                // AuswertungWebZugangModule
                IDataAccessObject daoAuswertungWebZugangModule = getDataAccessObject("AuswertungWebZugangModule");
                DsDaten.Merge(daoAuswertungWebZugangModule.GetDaten());

                // AuswertungWebZugangSuche
                DsDaten.Tables.Add("AuswertungWebZugangSuche");

                // A working copy of the ConformationState lookup, so the Checked column added next
                // does not alter the metadata table.
                DataTable dtCS = new DataTable("ConformationState");
                dtCS.Merge(DsMetaDaten.Tables["hilConformationState"]);
                InsertCheckedColumn(dtCS, "Checked");
                DsDaten.Tables.Add(dtCS);

                DataTable doc = addDsTable("TermsOfUseDocument");
                InsertCheckedColumn(doc, "Checked");
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Update()
        {
        }

        /// <summary>
        /// Precondition: GetDaten must have run, because the result table is cloned before its
        /// existence is checked.
        /// </summary>
        public void Suchen(ProzedurParameterCollection SQL, int clientID)
        {
            if (!SQL.Contains("@Sprache"))
                SQL.Add("@Sprache", Midetec.eCLib.User.Sprache);

            SQL.Add("@FK_User", Midetec.eCLib.User.PK_Person);
            SQL.Add("@FK_Client", clientID);

            string tableName = "AuswertungWebZugangSuche";
            DataTable dt = ExecuteProcedur("eCert_AuswertungWebZugangSuche@Sel", tableName, SQL, null, 300);
            DataTable dtCh = DsDaten.Tables[tableName].Clone();

            // Drops columns left over from an earlier result that the new result lacks; Merge
            // below then adds any new columns, so the table's shape follows the latest procedure
            // output.
            foreach (DataColumn dc in dtCh.Columns)
            {
                if (!dt.Columns.Contains(dc.Caption))
                    DsDaten.Tables[tableName].Columns.Remove(dc.Caption);
            }

            if (DsDaten.Tables.Contains(tableName))
                DsDaten.Tables[tableName].Clear();

            DsDaten.Merge(dt);
        }


        /// <summary>
        /// Returns the SQL of the first report row whose FK_ST equals fk_art, or null when the
        /// reports table is missing or has no match; fk_art is placed into the filter expression
        /// unquoted.
        /// </summary>
        public string GetSQL(string fk_art)
        {
            if (DsMeta.Tables.Contains("Auswertungen"))
            {

                DataRow[] drs1 = DsMeta.Tables["Auswertungen"].Select("FK_ST = " + fk_art);
                if (drs1.Length != 0)
                    return drs1[0]["SQL"].ToString();
                else
                    return null;
            }
            else
                return null;
        }


        /// <summary>
        /// Same lookup as GetSQL but returns the RelevantForToolbar column as text.
        /// </summary>
        public string GetRelevantForToolbar(string fk_art)
        {

            if (DsMeta.Tables.Contains("Auswertungen"))
            {

                DataRow[] drs1 = DsMeta.Tables["Auswertungen"].Select("FK_ST = " + fk_art);
                if (drs1.Length != 0)
                    return drs1[0]["RelevantForToolbar"].ToString();
                else
                    return null;
            }
            else
                return null;
        }
    }
}
