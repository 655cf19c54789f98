/*
 * Supports order searches tied to an Abfrage. GetMetaDaten fills DsMeta with lookups, GetDaten
 * refreshes the AuftragSucheSupport result and the Auftragnehmer table in DsDaten, and
 * GetDatenAuftraegeZuAZAbfrage loads the orders attached to one Abfrage. Update writes the
 * attachment table and Auftragnehmer in one transaction, so GetDaten must have run first to create
 * both tables. UpdateAbfrageDaten runs the AuftraegeZuAZAbfrageAktualisieren query and returns the
 * AffectedRows value it reports.
 */
using IDataAccessLayerBase;
using ValnoVio.eCInterfaces;
using System;
using System.Data;

namespace Midetec.eCLib
{
    /// <summary>
    /// ------------------------------------------------------------------------
    /// Klasse: eCLib.AuftragSucheSupport
    /// </summary>
    /// <remarks>
    /// ------------------------------------------------------------------------
    /// DataSets contains tables:
    /// 
    /// 
    /// ------------------------------------------------------------------------
    /// </remarks> 
    public class AuftragSucheSupport : eCDataLib, IDataLib
    {
        #region Variablen
        /// <summary>
        /// Static, so every instance shares one metadata set.
        /// </summary>
        private static DataSet _dsMeta;
        #endregion Variablen

        #region Properties
        protected override DataSet _DsMeta { get => _dsMeta; set => _dsMeta = value; }
        #endregion Properties

        #region Constructors
        public AuftragSucheSupport()
            : base() { }
        #endregion Constructors

        #region Functions
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();

            DsMeta.Tables.Add(GetHilfsDaten("Auftragsstatus", true, eCDataLib.StDeletedRow.Show));
            DsMeta.Tables.Add(GetHilfsDaten("Verrechnungsstatus", true, eCDataLib.StDeletedRow.Show));

            //create a copy of the table an name it "hilVerrechnungsstatusChange" 
            DataTable dt = DsMeta.Tables["hilVerrechnungsstatus"].Copy();
            // The copy is renamed before it is added because a DataSet cannot hold two tables with
            // the same name. Copy also duplicates the rows, so edits to one table do not change
            // the other. The lookup must already have been added above as hilVerrechnungsstatus;
            // otherwise the indexer returns null and Copy throws.
            dt.TableName = "hilVerrechnungsstatusChange";
            DsMeta.Tables.Add(dt);

            DsMeta.Tables.Add(GetHilfsDaten("Prioritaet", true, eCDataLib.StDeletedRow.Show));
            DsMeta.Tables.Add(GetAlleAuftragsarten(true));
            DsMeta.Tables.Add(GetHilfsDaten("ArbeitszeitabfrageKategorie", true, eCDataLib.StDeletedRow.Show));
            DsMeta.Tables.Add(GetHilfsDaten("Verrechnungskategorie", true, eCDataLib.StDeletedRow.Show));
            DsMeta.Tables.Add(GetHilfsDaten("MidetecAbteilung", true, eCDataLib.StDeletedRow.Show));
            DataTable dtKt = new DataTable();
            // GetAlleKostentraeger is called with the name Kostentraeger, and its result is added
            // as returned.
            dtKt = GetAlleKostentraeger("Kostentraeger", true);
            DsMeta.Tables.Add(dtKt);
        }
        /// <summary>
        /// When the table exists, its rows are cleared and the new rows are merged into the same
        /// DataTable object; otherwise the fetched table is added.
        /// </summary>
        public void GetDatenAuftraegeZuAZAbfrage(string PK_AZAbfrage)
        {
            IDataAccessObject objAccess = getDataAccessObject("AuftraegeZuAZAbfrage");

            if (DsDaten.Tables.Contains("AuftraegeZuAZAbfrage"))
            {
                DsDaten.Tables["AuftraegeZuAZAbfrage"].Clear();
                DsDaten.Tables["AuftraegeZuAZAbfrage"].Merge(objAccess.GetDaten(new string[] { PK_AZAbfrage }));
            }
            else
                DsDaten.Tables.Add(objAccess.GetDaten(new string[] { PK_AZAbfrage }));
        }
        public void GetDaten(string[] param)
        {
            try
            {
                IDataAccessObject objAccess = getDataAccessObject("AuftragSucheSupport");

                // On the first call the search table is absent, so the attachment table is created
                // by loading it with a null key; later calls only clear the old search rows before
                // the merge.
                if (DsDaten.Tables.Contains("AuftragSucheSupport"))
                    DsDaten.Tables["AuftragSucheSupport"].Clear();
                else
                    GetDatenAuftraegeZuAZAbfrage(null);

                // Merging into DsDaten adds the search table on the first call and refills the
                // cleared table on later calls.
                DsDaten.Merge(objAccess.GetDaten(param));

                IDataAccessObject objAccessAN = getDataAccessObject("Auftragnehmer");

                // new string[1] is an array holding one null element, so Auftragnehmer is queried
                // with a null first parameter. That table is not cleared first, so Merge combines
                // the result with the rows already present, matching rows by primary key where one
                // is defined.
                DsDaten.Merge(objAccessAN.GetDaten(new string[1]));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Both writes share one transaction, with the attachments written first; both tables must
        /// exist in DsDaten, which GetDaten ensures.
        /// </summary>
        public void Update()
        {
            try
            {
                BeginnTran();

                IDataAccessObject objAccessAZA = getDataAccessObject("AuftraegeZuAZAbfrage",true);
                objAccessAZA.Update(DsDaten.Tables["AuftraegeZuAZAbfrage"]);


                IDataAccessObject objAccessAN = getDataAccessObject("Auftragnehmer", true);
                objAccessAN.Update(DsDaten.Tables["Auftragnehmer"]);

                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }
        /// <summary>
        /// Load all Auftraege to the actual Abfrage data
        /// </summary>
        /// <param name="PK_Abfrage"></param>
        /// <returns></returns>
        public int UpdateAbfrageDaten(string PK_Abfrage)
        {
            IDataAccessObject objAccessAuftraegeZAbfrageUpdat = getDataAccessObject("AuftraegeZuAZAbfrageAktualisieren");
            DataTable dt = objAccessAuftraegeZAbfrageUpdat.GetDaten(new string[] { PK_Abfrage });
            // Reads AffectedRows from the first result row. An empty result throws an
            // IndexOutOfRangeException, and a DBNull value makes Convert.ToInt32 throw an
            // InvalidCastException.
            return Convert.ToInt32(dt.Rows[0]["AffectedRows"]);
        }
        #endregion Functions
    }
}
