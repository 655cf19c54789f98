/*
 * Loads and saves versions of an audit project type together with their inspection bodies,
 * milestones and actions. Each version row has its own PK_AuditProjectType. ID_AuditProjectType is
 * shared by all versions of one type, and FK_AuditProjectTypeVorgaenger points to the version a
 * row was made from. Most members work on the first row of the AuditProjectType table, so GetDaten
 * or CreateNewAuditProject must run before them. NeueVersionErstellen and VersionFreigeben write
 * through Update and then load the result again.
 */
using System;
using System.Linq;
using System.Data;
using Midetec.Core;
using ValnoVio.eCInterfaces;
using DataAccessLayerBase;
using IDataAccessLayerBase;

namespace Midetec.eCLib.AuditProject
{
    /// <summary>
    /// Klassenbeschreibung für AuditProjectType Datenzugriff
    /// </summary>
    public class AuditProjectType : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        #region PrivateProperty
        /// <summary>
        /// Datenschema für AuditProjectType
        /// </summary>
        private static DataSet _dsMeta;

        /// <summary>
        /// Read from the first loaded row on each access rather than stored. With no rows the value
        /// is Guid.Empty. The table itself must already be in DsDaten, otherwise the indexer yields
        /// null and the access fails.
        /// </summary>
        public Guid PK_AuditProjectType
        {
            get
            {
                if (DsDaten.Tables["AuditProjectType"].Rows.Count > 0)
                    return new Guid(Convert.ToString(DsDaten.Tables["AuditProjectType"].Rows[0]["PK_AuditProjectType"]));
                else
                    return Guid.Empty;
            }
        }

        /// <summary>
        /// Konstanter bool für freigegeben
        /// </summary>
        public bool freigegeben
        {
            // True only when a row is loaded and its FreigegebenAm value is set.
            get
            {
                return (DsDaten.Tables["AuditProjectType"].Rows.Count > 0) && (DsDaten.Tables["AuditProjectType"].Rows[0]["FreigegebenAm"] != DBNull.Value);
            }
        }

        /// <summary>
        /// The static backing field means all instances share one lookup DataSet.
        /// </summary>
        protected override DataSet _DsMeta
        {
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
        /// <remarks>Datenanalyse, Formular-ID als Integer, DA-Methode zum Laden der Daten, Übergabeparameter und Bezeichnung des erzeugten DataSets als string[] im Aufruf</remarks>
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet dsMeta = DsMeta;

            try
            {
                #region Tabellen
                #region DropDowns

                dsMeta.Tables.Add(GetHilfsDatenLeer("AuditProjectStatus", StDeletedRow.Show));

                dsMeta.Tables.Add(GetHilfsDatenLeer("AuditProjectMilestoneCategory", StDeletedRow.Show));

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
        /// <param name="param">Daten für das Formular die über die GetDaten des IBuGojblayers geliefert werden</param>
        public void GetDaten(string[] param)
        {
            // The same parameter array is handed to all four loads, so every data access object
            // receives the same keys.
            addDsTable("AuditProjectType", param);
            RegisterAutoSetPK(addDsTable("AuditProjectTypeToInspectionBody", param));
            RegisterAutoSetPK(addDsTable("AuditProjectTypeToMilestones", param));
            addDsTable("AuditProjectTypeToAction", param);

            DsDaten.Tables["AuditProjectType"].Columns["Bezeichnung"].MaxLength = 255;

            DsDaten.Tables["AuditProjectTypeToInspectionBody"].Columns["FK_Kontrollstelle"].AllowDBNull = false;
            DsDaten.Tables["AuditProjectTypeToInspectionBody"].Columns["Comment"].MaxLength = 1000;

            DsDaten.Tables["AuditProjectTypeToMilestones"].Columns["Milestone"].AllowDBNull = false;
            DsDaten.Tables["AuditProjectTypeToMilestones"].Columns["Sort"].AllowDBNull = false;

            // New milestone rows start with FK_FinishProjectStatus 0 instead of DBNull.
            DsDaten.Tables["AuditProjectTypeToMilestones"].Columns["FK_FinishProjectStatus"].DefaultValue = 0;

            DsDaten.Tables["AuditProjectTypeToMilestones"].Columns["Milestone"].MaxLength = 255;
            DsDaten.Tables["AuditProjectTypeToMilestones"].Columns["Comment"].MaxLength = 1000;


            // SetDefaultValues reads Rows[0], so it runs only when a type row was found. With no
            // row, the child tables get no FK default.
            if (DsDaten.Tables["AuditProjectType"].Rows.Count > 0)
            {
                SetDefaultValues();

            }
        }

        /// <summary>
        /// Daten in die Datenbank zurückschreiben
        /// </summary>
        public void Update()
        {
            // The type row is written before the child tables whose rows carry its key in
            // FK_AuditProjectType. The actions table is written last, through
            // UpdateAuditProjectTypeToAction.
            IDataAccessObject dao = getDataAccessObject("AuditProjectType", true);
            dao.Update(DsDaten.Tables["AuditProjectType"]);

            IDataAccessObject dao2 = getDataAccessObject("AuditProjectTypeToInspectionBody", true);
            dao2.Update(DsDaten.Tables["AuditProjectTypeToInspectionBody"]);

            IDataAccessObject dao3 = getDataAccessObject("AuditProjectTypeToMilestones", true);
            dao3.Update(DsDaten.Tables["AuditProjectTypeToMilestones"]);


            UpdateAuditProjectTypeToAction();

        }
        #endregion

        #region PrivateMethods
        #endregion

        /// <summary>
        /// Loads the version dropdown only once per DsDaten, then filters its view to the current
        /// ID and Del = 0. The FK defaults make rows added later through NewRow point at the
        /// current version without the form having to set them.
        /// </summary>
        private void SetDefaultValues()
        {
            Guid ID_AuditProjectType = new Guid(Convert.ToString(DsDaten.Tables["AuditProjectType"].Rows[0]["ID_AuditProjectType"]));

            if (!DsDaten.Tables.Contains("hilAuditProjectTypeVersion"))
            {
                IDataAccessObject dao = getDataAccessObject("AuditProjectTypeVersion");
                DataTable dt = dao.GetDaten(new string[] { ID_AuditProjectType.ToString() });
                dt.TableName = "hilAuditProjectTypeVersion";
                DsDaten.Tables.Add(dt);
            }

            DsDaten.Tables["hilAuditProjectTypeVersion"].DefaultView.RowFilter = "ID_AuditProjectType = '" + ID_AuditProjectType + "' and Del = 0";

            DsDaten.Tables["AuditProjectTypeToMilestones"].Columns["FK_AuditProjectType"].DefaultValue = PK_AuditProjectType;
            DsDaten.Tables["AuditProjectTypeToInspectionBody"].Columns["FK_AuditProjectType"].DefaultValue = PK_AuditProjectType;
        }

        /// <summary>
        /// Adds the first version of a new type: the given key, a fresh ID that starts its own
        /// version chain, no predecessor and Version 1. The AuditProjectType table must already be
        /// in DsDaten, and SetDefaultValues reads its first row.
        /// </summary>
        public void CreateNewAuditProject(Guid PK_AuditProjectType)
        {
            DataRow dr = DsDaten.Tables["AuditProjectType"].NewRow();

            dr["PK_AuditProjectType"] = PK_AuditProjectType;
            dr["ID_AuditProjectType"] = Guid.NewGuid();
            dr["FK_AuditProjectTypeVorgaenger"] = DBNull.Value;
            dr["MilestoneEditable"] = false;
            dr["FixList"] = true;
            dr["Version"] = 1;

            DsDaten.Tables["AuditProjectType"].Rows.Add(dr);

            SetDefaultValues();
        }

        /// <summary>
        /// Neu laden
        /// </summary>
        public void Reload()
        {
            // Loads again using the key of the first row currently in the table.
            GetDaten(new string[] { PK_AuditProjectType.ToString() });
        }

        /// <summary>
        /// Sets the DoFreigeben flag on the first row. With the default argument the row is written
        /// and reloaded at once; passing false leaves the flag pending for a later Update.
        /// </summary>
        public void VersionFreigeben(bool saveAndReload = true)
        {
            DsDaten.Tables["AuditProjectType"].Rows[0]["DoFreigeben"] = true;

            if (saveAndReload)
            {
                Update();
                Reload();
            }
        }

        /// <summary>
        /// Creates a successor version: a new row with a new PK, the same ID and the old PK as
        /// predecessor. The row is written through Update, that version is loaded by its new key,
        /// and the version dropdown is refreshed so it lists the new entry.
        /// </summary>
        public void NeueVersionErstellen()
        {
            //Aktuelle ID's sichern
            Guid oldPK_AuditProjectType = new Guid(PK_AuditProjectType.ToString());
            object ID_AuditProjectType = DsDaten.Tables["AuditProjectType"].Rows[0]["ID_AuditProjectType"];

            //Neue daten erstellen
            DataRow dr = DsDaten.Tables["AuditProjectType"].NewRow();
            dr["PK_AuditProjectType"] = Guid.NewGuid();
            dr["ID_AuditProjectType"] = ID_AuditProjectType;
            dr["FK_AuditProjectTypeVorgaenger"] = oldPK_AuditProjectType;

            DsDaten.Tables["AuditProjectType"].Rows.Add(dr);

            Update();

            GetDaten(new string[] { dr["PK_AuditProjectType"].ToString() });
            RefreshVersionNrDropdown();

        }

        /// <summary>
        /// Clear followed by Merge makes the dropdown hold exactly the current query result. It
        /// expects the hilAuditProjectTypeVersion table that SetDefaultValues creates.
        /// </summary>
        public void RefreshVersionNrDropdown()
        {
            object ID_AuditProjectType = DsDaten.Tables["AuditProjectType"].Rows[0]["ID_AuditProjectType"];

            IDataAccessObject dao = getDataAccessObject("AuditProjectTypeVersion");
            DsDaten.Tables["hilAuditProjectTypeVersion"].Clear();
            DsDaten.Tables["hilAuditProjectTypeVersion"].Merge(dao.GetDaten(new string[] { ID_AuditProjectType.ToString() }));
        }

        public void GetDatenActions(Guid PK_AuditProjectType)
        {
            addDsTable("AuditProjectTypeToAction", new string[] { PK_AuditProjectType.ToString() });
        }

        /// <summary>
        /// Called from Update. GetDatenActions loads the same table again for a given type key.
        /// </summary>
        public void UpdateAuditProjectTypeToAction()
        {
            IDataAccessObject dao = getDataAccessObject("AuditProjectTypeToAction", true);
            dao.Update(DsDaten.Tables["AuditProjectTypeToAction"]);
        }


    }
}
