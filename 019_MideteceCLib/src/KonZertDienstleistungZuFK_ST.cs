/*
 * Loads and saves the assignments of one service to categories, statuses, control results and code
 * types, each held as its own table in DsDaten. GetDaten must run first: it fills the four tables
 * for a service key, prepares the code-type table for new rows and merges the metadata. The table
 * properties then read those tables by name, and Update writes all four in one transaction.
 * Metadata is kept in a static field shared by all instances of the class.
 */
using System;
using System.Data;
using ValnoVio.Shared;
using ValnoVio.eCInterfaces;
using Midetec.Core;

// ReSharper disable UnusedMember.Global - config or Tabellefunctions

namespace Midetec.eCLib
{
    /// <summary>
    /// Klasse zum Verwalten der Zuordnung von Kategorien, Status, Kontrollergebnissen und Code-Arten zur Dienstleistung per Pk der Dienstleistung
    /// </summary>
    public class KonZertDienstleistungZuFK_ST : eCDataLib, IDataLib
    {
        public const string _KonZertDienstleistungZuFK_ST = nameof(KonZertDienstleistungZuFK_ST);
        public const string _KonZertDienstleistungZuKategorie = "KonZertDienstleistungZuKategorie";
        public const string _KonZertDienstleistungZuStatus = "KonZertDienstleistungZuStatus";
        public const string _KonZertDienstleistungZuKontrollergebnis = "KonZertDienstleistungZuKontrollergebnis";
        public const string _KonZertDienstleistungZuCodeArt = "KonZertDienstleistungZuCodeArt";
        
        //Reading only once, because expiensive function
    private static DataSet _dsMeta;

    /// <summary>
    /// Because the backing field is static, the result of GetMetaDaten is shared across instances,
    /// and each call replaces it for all of them.
    /// </summary>
    protected override DataSet _DsMeta
    {
      get { return _dsMeta; }
      set { _dsMeta = value; }
    }
    

        public KonZertDienstleistungZuFK_ST()
        {

        }


        public override void GetMetaDaten()
        {
            // Builds five helper tables: ServiceUntilDate and CodeArt come through GetHilfsDaten,
            // and the other three through GetHilfsDatenLeer.
            DsMeta = new DataSet();
            var meta = DsMeta;
            meta.Tables.Add(GetHilfsDaten("ServiceUntilDate", StDeletedRow.Show));
            meta.Tables.Add(GetHilfsDaten("CodeArt", StDeletedRow.Show));
            meta.Tables.Add(GetHilfsDatenLeer("Farben", StDeletedRow.Show));
            meta.Tables.Add(GetHilfsDatenLeer("ZertStatus", StDeletedRow.Show));
            meta.Tables.Add(GetHilfsDatenLeer("DatumSetAktionen", StDeletedRow.Show));
    }

        /// <summary>
        /// Each property looks the table up by name on every access and yields null if GetDaten has
        /// not added that table yet.
        /// </summary>
        public DataTable Dt_KonZertDienstleistungZuKategorie => DsDaten.Tables[_KonZertDienstleistungZuKategorie];
        public DataTable Dt_KonZertDienstleistungZuStatus => DsDaten.Tables[_KonZertDienstleistungZuStatus];
        public DataTable Dt_KonZertDienstleistungZuKontrollergebnis => DsDaten.Tables[_KonZertDienstleistungZuKontrollergebnis];
        public DataTable Dt_KonZertDienstleistungZuCodeArt => DsDaten.Tables[_KonZertDienstleistungZuCodeArt];
        
        void IDataLib.GetDaten(string[] param)
        {
        }

        public void GetDaten(Guid pk_KDL)
        {
            
            // Category, status and control-result rows come from the same source and are told
            // apart by the second parameter after the service key, while each is stored under its
            // own table name in DsDaten.
            addDsTable(_KonZertDienstleistungZuFK_ST, _KonZertDienstleistungZuKategorie, true, new[] { pk_KDL.ToString(), "ZertKategorie" });

            addDsTable(_KonZertDienstleistungZuFK_ST, _KonZertDienstleistungZuStatus, true, new[] { pk_KDL.ToString(), "ZertStatus" });
            addDsTable(_KonZertDienstleistungZuFK_ST, _KonZertDienstleistungZuKontrollergebnis, true, new[] { pk_KDL.ToString(), "Kontrollergebnis" });

            // Code types use a separate source and access object so that new rows can be inserted:
            // RegisterAutoSetPK gives new rows a key, and the defaults below tie them to this
            // service and preset their flags, with ValidUntilEditable the only one defaulting to
            // true.
            var codeArtRows = addDsTable("KonZertDienstLeistungZuFK_ST_NewRows", _KonZertDienstleistungZuCodeArt, true, new[] { pk_KDL.ToString(), "CodeArt" });
            RegisterAutoSetPK(codeArtRows);
            codeArtRows.Columns["FK_KonZertDienstleistung"].DefaultValue = pk_KDL;
        
            codeArtRows.Columns["Orgin"].DefaultValue = false;
            codeArtRows.Columns["GueltigBisNichtErforderlich"].DefaultValue = false;
            codeArtRows.Columns["WebAbfragePublic"].DefaultValue = false;

                codeArtRows.Columns["Nicht_Zertifiziert"].DefaultValue = false;
                codeArtRows.Columns["IsPositiv"].DefaultValue = false;
                codeArtRows.Columns["ValidUntilEditable"].DefaultValue = true;
        
        // Metadata is merged only after all four tables exist.
        mergeMetadatenToDsDaten();
    }

    public void Update()
    {
            try
            {
                // Both access objects are obtained before the transaction starts; the first writes
                // the three tables loaded from the shared source, and the second writes the
                // code-type table.
                var DAL_KonZertDienstleistungZuFK_ST = getDataAccessObject(_KonZertDienstleistungZuFK_ST, true);
                var DAL_KonZertDienstLeistungZuFK_ST_NewRows = getDataAccessObject("KonZertDienstLeistungZuFK_ST_NewRows", true);
                
                BeginnTran();
                
                DAL_KonZertDienstleistungZuFK_ST.Update(Dt_KonZertDienstleistungZuKategorie);
                DAL_KonZertDienstleistungZuFK_ST.Update(Dt_KonZertDienstleistungZuStatus);
                DAL_KonZertDienstleistungZuFK_ST.Update(Dt_KonZertDienstleistungZuKontrollergebnis);
                DAL_KonZertDienstLeistungZuFK_ST_NewRows.Update(Dt_KonZertDienstleistungZuCodeArt);


            CommitTran();
        }
            catch
            {
            // A failure in any of the four writes rolls back all of them and rethrows the
            // exception.
            RollBackTran();
                throw;
            }

        }

    }
}
