/*
 * Loads the control times of one collective order and the people accompanying its audit into
 * DsDaten, so GetDaten(Guid) must run before the table accessors or Update are used. The
 * control-time rows go through BL_KontrollZeitZuEinstiegsSeite: ReadKontrollZeit stores the table
 * and keeps the latest CalculationResult, and RecalculateWeb and WriteKontrollZeit hand work to
 * the same helper. The person list is stored as a copy with an extra leading checkbox column.
 * Update writes the control-time table back inside a transaction.
 */
using System;
using System.Data;
using BusinessLayerBase;
using ValnoVio.Shared.Kontrolle;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib.KontrollWorkFlow
{
    /// <summary>
    /// Kapselt den Bildschirm Kontrollzeit
    /// </summary>
    public class KontrollZeitZuEinstiegsSeite : eCDataLib, IDataLib
    {
        #region Konstanten
        public const string _KontrollZeitZuEinstiegsSeite = "KontrollZeitZuEinstiegsSeite";
        public const string _AuditplanAuditbegleitungPersonen = "AuditplanAuditbegleitungPersonen";
        public const string _AuditbegleitungPersonen = "AuditbegleitungPersonen";

        #endregion

        #region class fields

        /// <summary>
        /// Access to Calculation Stuff
        /// </summary>
        public BL_KontrollZeitZuEinstiegsSeite.CalulationResult CalculationResult { get; set; }

        /// <summary>
        /// Static, so every instance shares the same meta DataSet.
        /// </summary>
        private static System.Data.DataSet _dsMeta;

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public override void GetMetaDaten()
        {
            // The meta DataSet stays empty, so this screen has no lookup tables.
            DataSet ds = DsMeta = new DataSet();
        }

        #endregion
        #region Allgemeine Tabellenzugriffe

        /// <summary>
        /// Gibt die Tabelle der Kontrollzeiten zurück
        /// </summary>
        public DataTable DtKontrollZeitZuEinstiegsSeite
        {
            get
            {
                return DsDaten.Tables[_KontrollZeitZuEinstiegsSeite];
            }
        }

        /// <summary>
        /// Tabelle der Personen der Auditbegleitung
        /// </summary>
        public DataTable DtAuditplanAuditbegleitungPersonen
        {
            get
            {
                return DsDaten.Tables[_AuditplanAuditbegleitungPersonen];
            }
        }

        #region IDataLib

        void IDataLib.GetDaten(string[] param)
        {

        }



        #endregion

        public void GetDaten(Guid PK_KonzertSammelAuftrag)
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject(_KontrollZeitZuEinstiegsSeite, true);
            // The collective order key is the only query argument.
            DataTable dt = dao.GetDaten(PK_KonzertSammelAuftrag.ToString());
            // Control times are read before the persons, so CalculationResult is set once GetDaten
            // returns.
            ReadKontrollZeit(dt);
            DataTable dtA = GetAuditbegleitungPersonen(PK_KonzertSammelAuftrag);
            SetAuditPersonen(dtA);
        }

        public DataTable GetAuditbegleitungPersonen(Guid pkKza)
        {
            return addDsTable(_AuditbegleitungPersonen, _AuditplanAuditbegleitungPersonen, false, pkKza.ToString());
        }

        /// <summary>
        /// Übernimmt die Personen der Auditbegleitung als Kopie mit einer vorangestellten Auswahlspalte (Select)
        /// </summary>
        /// <param name="dt"></param>
        public void SetAuditPersonen(DataTable dt)
        {
            DataTable dtA = dt.Copy();
            DataColumn col = dtA.Columns.Add("Select", typeof(bool));
            // The copy leaves the caller's table unchanged. The new Select column is moved to
            // position 0, and existing rows hold DBNull in it, not false.
            col.SetOrdinal(0);
            addDsTable(dtA);
        }

        public BL_KontrollZeitZuEinstiegsSeite.CalulationResult ReadKontrollZeit(DataTable dt)
        {
            DataTable dtKZ = addDsTable(BL_KontrollZeitZuEinstiegsSeite.ReadKontrollZeit(dt));
            // The calculation runs on the stored table from addDsTable, not on the raw input dt.
            CalculationResult = BL_KontrollZeitZuEinstiegsSeite.Recalculate(dtKZ);

            // Registered after the recalculation, so new rows added later are covered by the
            // automatic key setting.
            RegisterAutoSetPK(dtKZ);
            return CalculationResult;
        }

        public void WriteKontrollZeit(DataTable dt)
        {
            // The stored table is the target and dt is the source.
            BL_KontrollZeitZuEinstiegsSeite.WriteKontrollZeit(DtKontrollZeitZuEinstiegsSeite, dt);
        }

        /// <summary>
        /// Berechnet die Kontrollzeiten der übergebenen Tabelle neu.
        /// </summary>
        /// <returns></returns>
        public BL_KontrollZeitZuEinstiegsSeite.CalulationResult RecalculateWeb(System.Data.DataTable dtKZ)
        {
            // Works on the caller's table, not the stored one, but still replaces the shared
            // CalculationResult.
            CalculationResult = BL_KontrollZeitZuEinstiegsSeite.Recalculate(dtKZ);
            return CalculationResult;
        }

        #endregion

        #region Update

        /// <summary>
        /// Sichert die Kontrollzeiten zum KonzertsammelAuftrag
        /// </summary>
        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject(_KontrollZeitZuEinstiegsSeite, true);
            try
            {
                // BeginnTran is inside the try, so a failure to start also reaches RollBackTran.
                // The bare throw keeps the original stack trace.
                BeginnTran();
                dao.Update(DtKontrollZeitZuEinstiegsSeite);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }

        #endregion
    }
}
