/*
 * Loads and saves the actions of an audit project type together with their assignment to
 * milestones. GetMetaDaten builds lookups for responsibilities, Fristart, ZeitEinheit and task
 * categories. GetDaten loads the two data tables with the same parameters, and Update writes them
 * back in the same order.
 */
using IDataAccessLayerBase;
using System;
using System.Data;
using ValnoVio.eCInterfaces;
using Midetec.Core;
using System.Data.SqlClient;

namespace Midetec.eCLib.AuditProject
{
    /// <summary>
    /// Klassenbeschreibung für AuditProjectTypeAction Datenzugriff
    /// </summary>
    public class AuditProjectTypeAction : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        #region PrivateProperty
        /// <summary>
        /// Datenschema für AuditProjectTypeAction
        /// </summary>
        private static DataSet _dsMeta;

        /// <summary>
        /// Datenschema für AuditProjectTypeAction
        /// </summary>
        protected override DataSet _DsMeta
        {
            // The static backing field means every instance shares one lookup DataSet.
            get
            {
                return _dsMeta;
            }
            set
            {
                _dsMeta = value;
            }
        }

        #endregion

        #region Constructor
        #endregion

        #region PublicMethods
        /// <summary>
        /// Metadaten für Formularanlage bereit stellen
        /// </summary>
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet dsMeta = DsMeta;

            try
            {
                #region Tabellen
                #region DropDowns
                IDataAccessObject dao = getDataAccessObject("VerantwortlichkeitenMitHauptVerantw");
                DataTable dt = dao.GetDaten();
                dt.TableName = "hilVerantwortlichkeit";
                // Adds a nothing-selected row to the responsibility list before it joins the
                // lookup set.
                InsertRowForNothingSelected(dt);
                dsMeta.Tables.Add(dt);

                dsMeta.Tables.Add(GetHilfsDatenLeer("Fristart", StDeletedRow.Show));
                DataTable dtZeitEinheit= GetHilfsDatenText("ZeitEinheit", true);
                // Making PK the primary key lets the time-unit table be searched with Rows.Find
                // and matched by key when it is merged.
                dtZeitEinheit.PrimaryKey = new DataColumn[] { dtZeitEinheit.Columns["PK"] };
                dsMeta.Tables.Add(dtZeitEinheit);
                dsMeta.Tables.Add(GetHilfsDatenLeer("AuditProjectTaskCategory", StDeletedRow.Show));
                #endregion
                #region Formularkopf
                #endregion
                #endregion
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Daten für eCert-Formular liefern
        /// </summary>
        /// <param name="param">
        /// Daten für das Formular die über die GetDaten des IBuGojblayers geliefert werden
        /// PK_AuditProjectType, PK_AuditProjectTypeToMilestones, PK_AuditProjectTypeToAction
        /// </param>
        public void GetDaten(string[] param)
        {
            // Both tables are loaded with the same parameter array, whose order is given in the
            // param description above.
            addDsTable("AuditProjectTypeToAction", param);
            addDsTable("AuditProjectTypeToActionToMilestone", param);
        }

        /// <summary>
        /// Daten in die Datenbank zurückschreiben
        /// </summary>
        public void Update()
        {
            //Aktuelle Zuweisung aktionen speichern
            IDataAccessObject dao = getDataAccessObject("AuditProjectTypeToAction", true);
            // Actions are written before their milestone assignments.
            dao.Update(DsDaten.Tables["AuditProjectTypeToAction"]);

            //Aktuelle Zuweisung der Action zu allen Millstones speichern
            IDataAccessObject dao2 = getDataAccessObject("AuditProjectTypeToActionToMilestone", true);
            dao2.Update(DsDaten.Tables["AuditProjectTypeToActionToMilestone"]);



        }
        #endregion

        /// <summary>
        /// The data access object receives the person key first and the responsibility key second,
        /// which is the reverse of this method's parameter order.
        /// </summary>
        public DataTable GetVerantwortlichen(Guid fk_verantwortlicheit, Guid fk_person)
        {
            IDataAccessObject dao = getDataAccessObject("Verantwortlichkeiten");
            return dao.GetDaten(new string[] { fk_person.ToString(), fk_verantwortlicheit.ToString() });
        }

        #region PrivateMethods
        #endregion
    }
}
